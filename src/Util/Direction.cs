/*
 * Unit grid offsets with y growing north, matching World's row index; Directions starts with None,
 * so index 0 means staying put.
 */
using UnityEngine;

namespace Lore.Util
{
	public static class Direction
	{
		public static readonly Vector2Int None = new Vector2Int(0, 0);
		public static readonly Vector2Int North = new Vector2Int(0, 1);
		public static readonly Vector2Int East = new Vector2Int(1, 0);
		public static readonly Vector2Int South = new Vector2Int(0, -1);
		public static readonly Vector2Int West = new Vector2Int(-1, 0);

		public static readonly Vector2Int[] Directions = new Vector2Int[] { None, North, East, South, West };
	}
}
