/*
 * A monster whose stats come from a ScriptedMob. Each TakeTurn either chases the player along
 * World.CreatePath or wanders to a random free neighbour. It chases when the player is within a
 * square of Sight tiles and a sight ray hits any Cell. Moving into the player becomes an Attack,
 * and World.Map holds 1 for the tile the mob stands on. Die removes the mob from World.Mobs and
 * frees its tile.
 */
using System.Collections.Generic;

using Lore.ScriptableObjects;
using Lore.Util;
using UnityEngine;

namespace Lore.Mono
{
    public class Mob : MonoBehaviour
    {
        public ScriptedMob Script;

        public Vector2Int Position { get; set; }
        public float Health { get; set; }
        SpriteRenderer sr;

        void Start()
        {
            sr = gameObject.AddComponent<SpriteRenderer>();
            Health = Script.MaxHealth;
            Refresh();
        }

        public void TakeTurn()
        {
            var p = Player.Instance.Position;
            // Clamp returns p unchanged only when p lies inside the range, so this tests a square
            // of side 2 * Sight + 1. With the mob at (10, 10) and Sight 4, a player at (13, 7)
            // passes and one at (15, 10) does not.
            if (Mathf.Clamp(p.x, Position.x - Script.Sight, Position.x + Script.Sight) == p.x &&
                Mathf.Clamp(p.y, Position.y - Script.Sight, Position.y + Script.Sight) == p.y)
            {
                var sightFilter = new ContactFilter2D();
                sightFilter.layerMask = 1 << LayerMask.NameToLayer("Cell");
                sightFilter.minDepth = 0;
                sightFilter.maxDepth = 0;
                // Only objects on the Cell layer at depth 0 are hit, and triggers count, so open
                // tiles are found as well as walls.
                sightFilter.useTriggers = true;

                // Room for (int)Sight * 2 hits; further hits along the ray are dropped.
                var results = new RaycastHit2D[(int)Script.Sight * 2];
                Physics2D.Raycast(transform.position, (Player.Instance.transform.position - transform.position).normalized, sightFilter, results, Script.Sight * World.Scale);

                // A player inside the square with no hit in results leaves the mob standing still
                // this turn; wandering happens only when the player is outside the square.
                if (results[0].transform != null)
                {
                    var path = World.CreatePath(Position.x, Position.y, Player.Instance.Position.x, Player.Instance.Position.y);
                    // path[1] is the first step after the mob's own cell; with no way to the player
                    // the path is empty and the mob waits.
                    if (path.Count > 1)
                        Move(path[1] - Position);
                    return;
                }
            }
            else
            {
                // Try to move randomly
                var directions = new List<Vector2Int>();
                foreach (var dir in Direction.Directions)
                {
                    var cell = World.GetCell(Position + dir);
                    if (cell != null &&
                        !cell.Solid &&
                        !Player.IsAt(Position + dir) &&
                        !World.MobIsAt(Position + dir))
                    {
                        directions.Add(dir);
                    }
                }

                // Picks uniformly among the free neighbours; with none, the mob stays put.
                if (directions.Count > 0)
                    Move(directions[Random.Range(0, directions.Count)]);
            }

            Refresh();
        }

        void Move(Vector2Int dir)
        {
            var cell = World.GetCell(Position + dir);
            // A blocked step never moves the mob; it attacks only when the player is the blocker.
            if (cell.Solid || World.Occupied(Position + dir))
            {
                if (Player.IsAt(Position + dir))
                    Attack();
                return;
            }

            World.Map[Position.y][Position.x] = cell.Solid || World.Occupied(cell) ? 1 : 0;
            Position += dir;
            World.Map[Position.y][Position.x] = 1;
        }

        void Attack()
        {
            // Hit or miss
            if (Random.Range(0, 20) + 1 + Script.HitBonus < Player.Instance.ArmorClass)
            {
                Log.Add($"{Script.name} attacks and misses!");
                return;
            }

            // Damage is DamageMultiplier rolls of a DamageDie-sided die plus DamageBonus; 2 rolls
            // of 6 plus 1 gives 3 to 13.
            int total = 0;
            for (int i = 0; i < Script.DamageMultiplier; i++)
                total += Random.Range(0, Script.DamageDie) + 1;
            total += Script.DamageBonus;

            Player.Instance.Health -= total;
            Log.Add($"{Script.name} deals {total} damage!");

            if (Player.Instance.Health <= 0)
            {
                Player.Instance.Die();
                Log.Add($"You have been slain by {Script.name}!");
            }
        }

        public void Die()
        {
            World.Mobs.Remove(this);
            World.Map[Position.y][Position.x] = 0;
            Destroy(gameObject);
        }

        public void Refresh()
        {
            transform.position = new Vector3(Position.x * World.Scale, Position.y * World.Scale, transform.position.z);
            sr.sortingOrder = (World.Height - Position.y) * 100 + 20;
            sr.enabled = true;

            if (Player.IsAt(Position))
                sr.enabled = false;

            if (!World.GetCell(Position).Visible)
            {
                sr.enabled = false;
                World.GetCell(Position).GetComponent<SpriteRenderer>().enabled = true;
            }

            sr.color = Script.Color;
            sr.sprite = Assets.Sprites[$"font_{(int)Script.Character}"];
        }
    }
}
