/*
 * The player character. Update reads E for use and WASD or Space for steps, repeating while a key
 * is held, and keeps the camera centred. Each step updates World.Map, fires OnLeave and OnEnter on
 * interactables and raises PlayerMoved; stepping into a mob attacks it instead. Refresh recomputes
 * the field of view by raycasting toward every tile in a square of radius Sight, marking tiles
 * visible and explored, and ExploredCells drives the progress percentage. World events place the
 * player at the map centre before generation and count explorable tiles after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lore.Interfaces;
using Lore.ScriptableObjects;
using Lore.Util;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Lore.Mono
{
    public class Player : MonoBehaviour, IFighter
    {
        // Mechanics
        public int ArmorClass { get; set; }
        public int DamageMultiplier { get; set; }
        public int DamageDie { get; set; }
        public int DamageBonus { get; set; }
        public int MaxHealth { get; set; }
        public float Health { get; set; }
        public int HitBonus { get; set; }
        public int Level { get; set; }

        // Visuals
        public char Character { get; set; }
        public Color Color { get; set; }

        /// <summary>
        /// delays holds the time each key was last pressed; periods holds the earliest time that
        /// key may repeat again.
        /// </summary>
        private Dictionary<KeyCode, float> delays = new Dictionary<KeyCode, float>();
        private Dictionary<KeyCode, float> periods = new Dictionary<KeyCode, float>();
        public float repeatDelay = 0.25f;
        public float repeatPeriod = 0.05f;
        public float Sight { get; set; }

        public Vector2Int Position { get; set; }

        public Text ProgressText;
        public Text LevelText;

        int explorableCells;
        int exploredCells;
        public int ExploredCells
        {
            get { return exploredCells; }
            set
            {
                // Shows the truncated share of explorable tiles explored: 37 of 120 gives 30.8,
                // shown as "30%". The text changes only when the value does.
                if (exploredCells != value)
                    ProgressText.text = ((int)((100f * value) / explorableCells)).ToString() + "%";
                exploredCells = value;
            }
        }

        SpriteRenderer sr;
        float cameraSize;

        public static Action PlayerMoved;

        bool dead;

        public static Player Instance;
        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            Character = '@';
            Color = new Color(0, 1, 0);

            // Starting stats: d20 + 8 to hit, 1d12 + 3 damage (4 to 15), 48 health, sight radius
            // 5.
            ArmorClass = 17;
            DamageMultiplier = 1;
            DamageDie = 12;
            DamageBonus = 3;
            MaxHealth = 48;
            Health = MaxHealth;
            HitBonus = 8;
            Level = 1;
            Sight = 5;
            cameraSize = Camera.main.orthographicSize;

            sr = GetComponent<SpriteRenderer>();
            if (sr == null)
                sr = gameObject.AddComponent<SpriteRenderer>();

            sr.sprite = Assets.Sprites[$"font_{(int)Character}"];
            sr.color = Color;

            // Handlers are attached only here in Start, so a generation event raised before Start
            // is not seen by the player.
            World.OnWorldPreGenerated += OnWorldPreGenerated;
            World.OnWorldGenerated += OnWorldGenerated;
        }

        void OnWorldPreGenerated()
        {
            // The player starts at the map centre, for example (40, 20) on an 80 by 40 map, with
            // its sprite scale and the camera's orthographic size multiplied by World.Scale.
            Position = new Vector2Int(World.Width / 2, World.Height / 2);
            transform.position = new Vector3(Position.x * World.Scale, Position.y * World.Scale, transform.position.z);
            transform.localScale = new Vector3(World.Scale, World.Scale, 1);

            Camera.main.orthographicSize = cameraSize * World.Scale;

            LevelText.text = $"Level {World.Level}";
        }

        void OnWorldGenerated()
        {
            // Sets the backing field, so ProgressText is not rewritten here; the starting tile
            // counts as the first one explored.
            exploredCells = 1;
            // Only non-solid tiles count toward 100%.
            explorableCells = (from c in World.Cells where !c.Solid select c).Count();

            World.GetCell(Position).Character = (char)24;

            Refresh();
        }

        void Update()
        {
            // No input is read while paused or after death.
            if (Manager.Paused || dead)
                return;

            TryUse();
            TryMove(KeyCode.S, Direction.South);
            TryMove(KeyCode.W, Direction.North);
            TryMove(KeyCode.A, Direction.West);
            TryMove(KeyCode.D, Direction.East);
            // Space steps by Direction.None, which waits in place but still runs Move, so
            // PlayerMoved fires.
            TryMove(KeyCode.Space, Direction.None);

            Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
        }

        bool TryUse()
        {
            if (!Input.GetKeyDown(KeyCode.E))
                return false;

            var interactable = World.GetInteractable(Position);
            if (interactable == null)
                return false;

            interactable.OnInteract();

            return true;
        }

        bool TryMove(KeyCode key, Vector2Int dir)
        {
            // A fresh press moves at once and restarts the hold timer.
            if (Input.GetKeyDown(key))
            {
                Move(dir);
                delays[key] = Time.time;
                return true;
            }

            if (!delays.ContainsKey(key))
                delays[key] = Time.time;
            if (!periods.ContainsKey(key))
                periods[key] = 0f;

            // A held key repeats only once repeatDelay has passed since the press, then at most
            // every repeatPeriod. A key pressed at 1.00 s repeats at 1.25 s, 1.30 s and so on, at
            // most once per frame.
            if (Input.GetKey(key) &&
                delays[key] + repeatDelay <= Time.time &&
                periods[key] <= Time.time)
            {
                Move(dir);
                periods[key] = Time.time + repeatPeriod;
                return true;
            }

            return false;
        }

        void Move(Vector2Int dir)
        {
            var cell = World.GetCell(Position + dir);
            // A blocked step never moves; it attacks if a mob is there. For Direction.None the
            // player's own occupied tile also fails this test, but the inner check lets the wait
            // go through.
            if (cell.Solid || World.Occupied(Position + dir))
            {
                if (dir != Direction.None)
                {
                    var mob = World.GetMob(Position + dir);
                    if (mob != null)
                        Attack(mob);
                    return;
                }
            }

            var interactable = World.GetInteractable(Position);
            // Waiting in place fires neither OnLeave nor OnEnter.
            if (interactable != null && dir != Direction.None)
                interactable.OnLeave();

            World.Map[Position.y][Position.x] = cell.Solid || World.Occupied(cell) ? 1 : 0;
            Position += dir;
            World.Map[Position.y][Position.x] = 1;
            Refresh();

            interactable = World.GetInteractable(Position);
            if (interactable != null && dir != Direction.None)
                interactable.OnEnter();

            if (PlayerMoved != null)
                PlayerMoved();
        }

        void Attack(Mob mob)
        {
            // Hit or miss
            if (Random.Range(0, 20) + 1 + HitBonus < mob.Script.ArmorClass)
            {
                Log.Add($"You attack {mob.Script.name} and miss!");
                return;
            }

            int total = 0;
            for (int i = 0; i < DamageMultiplier; i++)
                total += Random.Range(0, DamageDie) + 1;
            total += DamageBonus;

            mob.Health -= total;
            Log.Add($"You deal {total} damage to {mob.Script.name}!");

            // A mob at or below zero health is removed through Mob.Die before the message is
            // logged.
            if (mob.Health <= 0)
            {
                mob.Die();
                Log.Add($"You have slain {mob.Script.name}!");
            }
        }

        public void Die()
        {
            dead = true;
            // Greys the sprite; with dead set, Update ignores all further input.
            Color = new Color(.25f, .25f, .25f);
            Refresh();
        }

        void Refresh()
        {
            transform.position = new Vector3(Position.x * World.Scale, Position.y * World.Scale, transform.position.z);
            Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
            sr.sortingOrder = (World.Height - Position.y) * 100 + 30;
            sr.color = Color;

            // Reveal circle
            foreach (var c in World.Cells.Where(c => c.Visible))
                c.Visible = false;
            // The scan covers a square, not a circle. With Sight 5 at (20, 20) it visits x and y
            // from 15 to 25, 121 tiles in all, and casts a ray toward each one except the player's
            // own.
            for (int y = Mathf.CeilToInt(Position.y - Sight); y <= Mathf.FloorToInt(Position.y + Sight); y++)
            {
                for (int x = Mathf.CeilToInt(Position.x - Sight); x <= Mathf.FloorToInt(Position.x + Sight); x++)
                {
                    var cell = World.GetCell(x, y);
                    if (x < 0 || y < 0 || x >= World.Width || y >= World.Height)
                        continue;
                    if (cell == null)
                        continue;

                    if (x == Position.x && y == Position.y)
                    {
                        // The player's own tile is explored directly and marked Dirty so it
                        // redraws.
                        if (!cell.Explored && !cell.Solid)
                            ExploredCells++;

                        cell.Explored = true;
                        cell.Dirty = true;
                        continue;
                    }

                    var sightFilter = new ContactFilter2D();
                    sightFilter.layerMask = 1 << LayerMask.NameToLayer("Cell");
                    sightFilter.minDepth = 0;
                    sightFilter.maxDepth = 0;
                    sightFilter.useTriggers = true;

                    // Each ray records up to (int)Sight * 2 hits, 10 for Sight 5, ordered by
                    // distance.
                    var results = new RaycastHit2D[(int)Sight * 2];
                    Physics2D.Raycast(transform.position, (cell.transform.position - transform.position).normalized, sightFilter, results, Sight * World.Scale);

                    // Tiles along the ray become explored and visible up to and including the
                    // first solid one, so walls show but nothing behind them does; each newly
                    // explored open tile raises ExploredCells.
                    foreach (var result in results)
                    {
                        if (result.collider == null)
                            continue;

                        var resCell = result.collider.gameObject.GetComponent<Cell>();
                        if (!resCell.Explored && !resCell.Solid)
                            ExploredCells++;

                        resCell.Explored = true;
                        resCell.Visible = true;
                        if (resCell.Solid)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the whole position as a Vector2; a Vector2Int argument converts implicitly.
        /// </summary>
        public static bool IsAt(Vector2 pos) => pos == (Vector2)Instance.Position;
        public static bool IsAt(int x, int y) => IsAt(new Vector2Int(x, y));
    }
}
