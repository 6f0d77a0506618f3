/*
 * A* search over a grid indexed [y][x], 1 blocked and 0 open, stepping in the four directions.
 * result holds the shortest path, start first and end last, or nothing when the end cannot be
 * reached.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Lore.Util
{
	public class Astar
	{
		public List<Vector2Int> result = new List<Vector2Int>();

		public Astar(int[][] map, int[] start, int[] end)
		{
			var from = new Vector2Int(start[0], start[1]);
			var to = new Vector2Int(end[0], end[1]);

			var open = new List<Vector2Int>() { from };
			var cost = new Dictionary<Vector2Int, int>() { { from, 0 } };
			var cameFrom = new Dictionary<Vector2Int, Vector2Int>();

			while (open.Count > 0)
			{
				// Expands the open cell with the lowest cost so far plus its Manhattan distance to
				// the end, which never overestimates on a four-way grid.
				var current = open[0];
				foreach (var cell in open)
				{
					if (cost[cell] + Distance(cell, to) < cost[current] + Distance(current, to))
						current = cell;
				}

				if (current == to)
				{
					for (; current != from; current = cameFrom[current])
						result.Insert(0, current);
					result.Insert(0, from);
					return;
				}

				open.Remove(current);

				foreach (var dir in Direction.Directions)
				{
					var next = current + dir;
					if (next.y < 0 || next.y >= map.Length || next.x < 0 || next.x >= map[next.y].Length || map[next.y][next.x] != 0)
						continue;

					// Direction.None is skipped here too, as a cell never improves on its own cost.
					if (cost.ContainsKey(next) && cost[next] <= cost[current] + 1)
						continue;

					cost[next] = cost[current] + 1;
					cameFrom[next] = current;
					if (!open.Contains(next))
						open.Add(next);
				}
			}
		}

		private static int Distance(Vector2Int a, Vector2Int b)
		{
			return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
		}
	}
}
