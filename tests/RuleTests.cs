/*
 * Checks map and loot rules through their public results: Astar on a small grid with and without a
 * gap in a wall, World.CreatePath on a map whose path ends are walls, the open cells a DrunkWalk
 * leaves, and the spread of RarityHelper.GetRandomRarity draws. Each test builds its own input,
 * except that CreatePath reads the shared World.Map.
 */
using System.Collections.Generic;
using System.Linq;

using Lore.Mono;
using Lore.Util;
using UnityEngine;
using Xunit;

namespace Lore.Tests
{
    public class RuleTests
    {
        [Fact]
        public void AstarGoesTheShortestWayRoundAWallAndFindsNothingWhenWalledOff()
        {
            // Cells are map[y][x] with 1 as a wall, so row 1 walls off x 0 and 1 and leaves only x
            // 2 open, forcing the seven-cell detour.
            var map = new[] { new[] { 0, 0, 0 }, new[] { 1, 1, 0 }, new[] { 0, 0, 0 } };
            var path = new Astar(map, new[] { 0, 0 }, new[] { 0, 2 }).result;
            Assert.Equal(new[] { V(0, 0), V(1, 0), V(2, 0), V(2, 1), V(2, 2), V(1, 2), V(0, 2) }, path);

            // Closing the last gap makes row 1 solid, so no path exists.
            map[1][2] = 1;
            Assert.Empty(new Astar(map, new[] { 0, 0 }, new[] { 0, 2 }).result);
        }

        [Fact]
        public void CreatePathOpensItsEndsAndLeavesTheMapAsItWas()
        {
            // Both ends are walls here, yet the path passes through them.
            World.Map = new[] { new[] { 1, 0 }, new[] { 1, 1 } };

            var path = World.CreatePath(0, 0, 1, 1);

            Assert.Equal(new[] { V(0, 0), V(1, 0), V(1, 1) }, path);
            Assert.Equal(new[] { new[] { 1, 0 }, new[] { 1, 1 } }, World.Map);
        }

        [Fact]
        public void DrunkWalkOpensHalfTheGridReachableFromTheCentreInsideASolidRing()
        {
            var walk = new DrunkWalk(60, 40, 1000000).Walk();
            var open = new HashSet<Vector2Int>();
            for (int y = 0; y < 40; y++)
            {
                for (int x = 0; x < 60; x++)
                {
                    if (!walk.GetCell(x, y).Solid)
                        open.Add(V(x, y));
                }
            }

            // The grid has 60 by 40 = 2400 cells, and exactly half must be open.
            Assert.Equal(1200, open.Count);
            Assert.DoesNotContain(open, c => c.x == 0 || c.y == 0 || c.x == 59 || c.y == 39);

            // A breadth-first flood from the centre over Direction.Directions must reach every
            // open cell.
            var reached = new HashSet<Vector2Int> { V(30, 20) };
            var frontier = new Queue<Vector2Int>(reached);
            while (frontier.Count > 0)
            {
                var cell = frontier.Dequeue();
                foreach (var next in Direction.Directions.Select(d => cell + d).Where(open.Contains))
                {
                    if (reached.Add(next))
                        frontier.Enqueue(next);
                }
            }
            Assert.Equal(open.Count, reached.Count);
        }

        [Fact]
        public void RarityIsPickedByItsWeightAndNeverNone()
        {
            const int draws = 40000;
            var counts = Enumerable.Range(0, draws).Select(_ => RarityHelper.GetRandomRarity()).GroupBy(r => r).ToDictionary(g => g.Key, g => g.Count());

            Assert.False(counts.ContainsKey(Rarity.None));
            // Each count must fall within 20 percent of draws times the rarity's integer value
            // over 1561.
            foreach (var rarity in new[] { Rarity.Legendary, Rarity.Epic, Rarity.Rare, Rarity.Common })
                Assert.InRange(counts[rarity], draws * (int)rarity / 1561 * 0.8, draws * (int)rarity / 1561 * 1.2);
        }

        static Vector2Int V(int x, int y) => new Vector2Int(x, y);
    }
}
