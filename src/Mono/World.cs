/*
 * Builds and runs each dungeon level. Generate resets the static lists, carves a random-walk
 * layout into one GameObject per tile, places a staircase, items and mobs on distinct free tiles,
 * then snapshots a 0/1 grid for pathfinding, firing the three static events between these stages.
 * After every player move, TakeTurns lets mobs act and redraws whatever is dirty. All state is
 * static, so the lookups always describe the most recent level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Lore.Interfaces;
using Lore.ScriptableObjects;
using Lore.Util;

namespace Lore.Mono
{
	public class World : MonoBehaviour
	{
		/// <summary>
		/// Fired in order during Generate: before any cells exist, after the cells are built but
		/// before anything is placed, and after the path grid is built.
		/// </summary>
		public static Action OnWorldPreGenerated, OnWorldGenerated, OnWorldPostGenerated;

		public static int Width { get; private set; }
		public static int Height { get; private set; }
		public static float Scale { get; private set; }
		/// <summary>
		/// Incremented at the start of every Generate call, including a rebuild with the P key.
		/// </summary>
		public static int Level = 0;

		[HideInInspector]
		public static Cell[] Cells;
		[HideInInspector]
		public static List<Mob> Mobs;
		[HideInInspector]
		public static List<Item> Items;
		[HideInInspector]
		public static List<Interactable> Interactables;
		[HideInInspector]
		public static int[][] Map;

		[SerializeField]
		private int minWidth, maxWidth, minHeight, maxHeight, scale;
		[SerializeField]
		private Color color;
		public static World Instance;

		private void Awake()
		{
			Instance = this;
		}

		private void Start()
		{
			// Every player move triggers one round of TakeTurns.
			Player.PlayerMoved += TakeTurns;

			Generate(scale);
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.P))
			{
				Generate(Width, Height, Scale);
			}
		}

		private void TakeTurns()
		{
			// Mobs act first so that items, interactables and tiles redraw against their new
			// positions; null entries are skipped.
			foreach (var mob in Mobs)
			{
				mob?.TakeTurn();

				mob?.Refresh();
			}

			foreach (var item in Items)
			{
				item?.Refresh();
			}

			foreach (var interactable in Interactables)
			{
				interactable?.Refresh();
			}

			// Tiles come last, and only dirty ones redraw, so each change made during the round is
			// shown once.
			foreach (var cell in Cells.Where(c => c.Dirty))
			{
				cell.Refresh();
			}
		}

		public void Generate(int width, int height, float scale)
		{
			Level++;

			// Destroy is deferred to the end of the frame, so the old children still exist while
			// the new level is built beside them.
			foreach (Transform child in transform)
			{
				Destroy(child.gameObject);
			}

			Width = width;
			Height = height;
			Scale = scale;

			// Row-major flat array: tile (x, y) sits at y * Width + x, e.g. (3, 2) on a 40-wide
			// level is index 83.
			Cells = new Cell[Height * Width];
			Mobs = new List<Mob>();
			Items = new List<Item>();
			Interactables = new List<Interactable>();

			if (OnWorldPreGenerated != null)
				OnWorldPreGenerated.Invoke();

			// Generate world!	
			MakeCells();

			if (OnWorldGenerated != null)
				OnWorldGenerated.Invoke();

			// The staircase goes first, then items, then mobs; each placement checks Taken, so
			// later ones avoid tiles already used.
			MakeInteractables();
			MakeItems();
			MakeMobs();

			// Built after placement so that mob and player tiles count as blocked.
			CreateMap();

			if (OnWorldPostGenerated != null)
				OnWorldPostGenerated.Invoke();


			// Refresh!
			foreach (var cell in Cells.Where(c => c.Dirty))
			{
				cell.Refresh();
			}
		}

		public void Generate(int width, int height)
		{
			Generate(width, height, 1.0f);
		}

		public void Generate(float scale)
		{
			// Random.Range with ints excludes its upper bound, so the +1 makes maxWidth and
			// maxHeight reachable.
			Generate(UnityEngine.Random.Range(minWidth, maxWidth + 1), UnityEngine.Random.Range(minHeight, maxHeight + 1), scale);
		}

		public void Generate()
		{
			Generate(1.0f);
		}

		private void MakeCells()
		{
			var drunkWalk = new DrunkWalk(Width, Height, 1000000).Walk();

			for (int i = 0; i < Height; i++)
			{
				for (int j = 0; j < Width; j++)
				{
					var obj = new GameObject(string.Format("Cell[{0}]", i * Width + j));
					obj.transform.SetParent(transform);
					obj.transform.localPosition = new Vector2(j * Scale, i * Scale);
					obj.transform.localScale = new Vector3(Scale, Scale, 1f);
					obj.layer = LayerMask.NameToLayer("Cell");

					obj.AddComponent<BoxCollider2D>();

					var renderer = obj.AddComponent<SpriteRenderer>();
					// Rows nearer y = 0 get higher sorting orders and draw in front, e.g. row 0 of
					// a 30-high level gets 3000 and row 29 gets 100.
					renderer.sortingOrder = (Height - i) * 100;

					var cell = obj.AddComponent<Cell>();

					cell.Character = drunkWalk.GetCell(j, i).Solid ? 'Ü' : 'ú';
					cell.Color = color;
					cell.Solid = drunkWalk.GetCell(j, i).Solid;

					cell.Position = new Vector2Int(j, i);

					cell.Refresh();

					Cells[i * Width + j] = cell;
				}
			}
		}

		private void MakeInteractables()
		{
			MakeInteractable<Staircase>();
		}

		private void MakeInteractable<T>() where T : Interactable
		{
			// Shuffles all free, untaken tiles by random keys and takes the first; when none is
			// left the result is null and nothing is placed.
			var cell = Cells.Where(c => !c.Solid && !Taken(c)).OrderBy(n => UnityEngine.Random.value).FirstOrDefault();
			if (cell == null)
				return;

			var obj = new GameObject(typeof(T).ToString());
			obj.transform.SetParent(transform);
			obj.transform.localPosition = new Vector2(cell.Position.x * Scale, cell.Position.y * Scale);
			obj.transform.localScale = new Vector3(Scale, Scale, 1f);

			var interactable = obj.AddComponent<T>();
			interactable.Position = cell.Position;
			
			Interactables.Add(interactable);
		}

		private void MakeItems()
		{
			for (int i = 0; i < Assets.Items.Count; i++)
			{
				var cell = Cells.Where(c => !c.Solid && !Taken(c)).OrderBy(n => UnityEngine.Random.value).FirstOrDefault();
				if (cell == null)
					break;

				var obj = new GameObject(string.Format("Item[{0}]", i));
				obj.transform.SetParent(transform);
				obj.transform.localPosition = new Vector2(cell.Position.x * Scale, cell.Position.y * Scale);
				obj.transform.localScale = new Vector3(Scale, Scale, 1f);

				var item = obj.AddComponent<Item>();

				var items = Assets.Items.Values.ToList();

				item.Script = items[UnityEngine.Random.Range(0, items.Count)];
				item.Position = cell.Position;

				Items.Add(item);
			}
		}

		private void MakeMobs()
		{
			// One mob per 150 tiles, rounded down: a 60 by 40 level gets 16, and a level with
			// fewer than 150 tiles gets none.
			int mobCount = Height * Width / 150;

			for (int i = 0; i < mobCount; i++)
			{
				var cell = Cells.Where(c => !c.Solid && !Taken(c)).OrderBy(n => UnityEngine.Random.value).FirstOrDefault();
				if (cell == null)
					break;

				var obj = new GameObject(string.Format("Mob[{0}]", i));
				obj.transform.SetParent(transform);
				obj.transform.localPosition = new Vector2(cell.Position.x * Scale, cell.Position.y * Scale);
				obj.transform.localScale = new Vector3(Scale, Scale, 1f);

				var mob = obj.AddComponent<Mob>();

				var mobs = Assets.Mobs.Values.ToList();

				mob.Script = mobs[UnityEngine.Random.Range(0, mobs.Count)];
				mob.Position = cell.Position;

				Mobs.Add(mob);
			}
		}

		public static Cell GetCell(int i)
		{
			return i >= 0 && i < Width * Height ? Cells[i] : null;
		}

		/// <summary>
		/// Only the flat index is range-checked, so an out-of-row x wraps, e.g. (-1, 1) gives index
		/// Width - 1, the end of row 0.
		/// </summary>
		public static Cell GetCell(int x, int y)
		{
			return GetCell(y * Width + x);
		}

		public static Cell GetCell(Vector2Int pos)
		{
			return GetCell(pos.y * Width + pos.x);
		}

		public static Interactable GetInteractable(Vector2Int pos)
		{
			return Interactables.FirstOrDefault(o => o != null && o.Position == pos);
		}

		public static bool InteractableIsAt(Vector2Int pos)
		{
			return Interactables.Any(o => o != null && o.Position == pos);
		}

		public static Item GetItem(Vector2Int pos)
		{
			return Items.FirstOrDefault(o => o != null && o.Position == pos);
		}

		public static bool ItemIsAt(Vector2Int pos)
		{
			return Items.Any(o => o != null && o.Position == pos);
		}

		public static Mob GetMob(Vector2Int pos)
		{
			return Mobs.FirstOrDefault(o => o != null && o.Position == pos);
		}

		public static bool MobIsAt(Vector2Int pos)
		{
			return Mobs.Any(o => o != null && o.Position == pos);
		}

		public static bool Occupied(Cell cell)
		{
			return Player.IsAt(cell.Position) || MobIsAt(cell.Position);
		}

		public static bool Occupied(Vector2Int pos)
		{
			return Occupied(GetCell(pos));
		}

		/// <summary>
		/// Adds items and interactables to Occupied's player and mob check; placement uses Taken,
		/// while the path grid uses Occupied.
		/// </summary>
		public static bool Taken(Cell cell)
		{
			return Player.IsAt(cell.Position) || MobIsAt(cell.Position) || ItemIsAt(cell.Position) || InteractableIsAt(cell.Position);
		}

		public static bool Taken(Vector2Int pos)
		{
			return Taken(GetCell(pos));
		}

		private static void CreateMap()
		{
			// Indexed [y][x]; 1 means a solid or occupied tile and 0 a passable one. It is only
			// rebuilt in Generate, so it holds positions from generation time.
			Map = new int[Height][];
			for (int i = 0; i < Map.Length; i++)
			{
				Map[i] = new int[Width];
				for (int j = 0; j < Map[i].Length; j++)
				{
					var cell = World.GetCell(j, i);
					Map[i][j] = (cell.Solid || World.Occupied(cell)) ? 1 : 0;
				}
			}
		}

		public static List<Vector2Int> CreatePath(int startX, int startY, int endX, int endY)
		{
			// Rows are copied so that clearing the endpoints leaves the shared Map unchanged; the
			// start and end always count as passable, even when they are occupied or solid.
			var map = Map.Select(r => r.ToArray()).ToArray();

			map[startY][startX] = 0;
			map[endY][endX] = 0;

			var astar = new Astar(map, new int[] { startX, startY }, new int[] { endX, endY });
			return astar.result;
		}
	}
}
