using System;
using System.Linq;
using System.Text.RegularExpressions;

using Lore.Example;
using Lore.Mono;
using Lore.Util;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lore.Tests
{
    /// <summary>
    /// Each test starts a game as the start does and plays it with keys through the frames.
    /// </summary>
    public class GameTests
    {
        readonly Player player;
        /// <summary>
        /// The player's cell after the first frame; Carve and most of the expected positions count
        /// from it.
        /// </summary>
        readonly Vector2Int start;

        public GameTests()
        {
            Game.New();
            player = Player.Instance;
            start = player.Position;
        }

        [Fact]
        public void StartingAGameBuildsLevelOne()
        {
            // Resources gives 256 sprites per png, so exactly one glyph sheet is expected.
            Assert.True(Assets.Items.Count >= 2 && Assets.Mobs.Count >= 2);
            Assert.Equal(256, Assets.Sprites.Count);
            Assert.InRange(World.Width, 40, 60);
            Assert.InRange(World.Height, 30, 40);
            // Integer division, so a 45 x 33 level expects the player at (22, 16).
            Assert.Equal(new Vector2Int(World.Width / 2, World.Height / 2), start);
            Assert.Equal((char)24, World.GetCell(start).Character);
            Assert.IsType<Staircase>(Assert.Single(World.Interactables));
            Assert.Equal(Assets.Items.Count, World.Items.Count);
            Assert.All(World.Items, item => Assert.False(World.GetCell(item.Position).Solid));
            // One mob per 150 cells, rounded down: a 45 x 33 level has 1485 cells and expects 9
            // mobs.
            Assert.Equal(World.Width * World.Height / 150, World.Mobs.Count);
            Assert.Contains(World.Cells, c => c.Visible && c.Explored);
            Assert.Equal("Level 1", player.LevelText.text);
            Assert.Matches(@"^\d+%$", player.ProgressText.text);
            Assert.Equal("PLAY", Manager.Instance.PauseText.text);
            Assert.Contains("@", Engine.Screen());
        }

        [Fact]
        public void WalkingMovesOneCellAWallBlocksAndEveryTurnMovesTheMobs()
        {
            var mob = KeepOneMob();
            // Orders open cells by Chebyshev distance from the start and takes the farthest, so
            // the mob begins as far from the player as the level allows.
            mob.Position = World.Cells.Where(c => !c.Solid).OrderBy(c => Math.Max(Math.Abs(c.Position.x - start.x), Math.Abs(c.Position.y - start.y))).Last().Position;
            Carve(6);
            // With this cell walled, the second "a" below must be refused.
            World.GetCell(start + Direction.West).Solid = true;
            var explored = player.ExploredCells;

            // A blocked move costs no turn, so the mob stays still; a space passes a turn, so the
            // mob moves.
            Turn("d", start + Direction.East, mob, true);
            Assert.True(player.ExploredCells > explored);
            Turn("a", start, mob, true);
            Turn("a", start, mob, false);
            Turn(" ", start, mob, true);
        }

        [Fact]
        public void HoldingAKeyRepeatsTheMoveAfterTheDelay()
        {
            KeepOneMob().Die();
            Carve(12);

            // Engine.Frame is called directly because Game.Play would add a keyless frame and
            // release the key. This first frame has D going down after Game.New's keyless frame,
            // and it moves one cell.
            Engine.Frame(KeyCode.D);
            for (int i = 0; i < 4; i++)
                Engine.Frame(KeyCode.D);
            Assert.Equal(start.x + 1, player.Position.x);

            // Frames six to eight of the hold each move one more cell. With 0.05 s frames, the
            // repeat starts after 0.2 s and by 0.25 s of holding, then fires every frame.
            for (int i = 0; i < 3; i++)
                Engine.Frame(KeyCode.D);
            Assert.Equal(start.x + 4, player.Position.x);
        }

        [Fact]
        public void BumpingAMobAttacksItAndASlainMobLeaves()
        {
            var mob = KeepOneMob();
            mob.Position = Carve(1);
            // The mob's cell is marked 1 in World.Map. The end of the test expects it back at 0
            // once the mob is slain.
            World.Map[mob.Position.y][mob.Position.x] = 1;

            mob.Script.ArmorClass = 100;
            Game.Play("d");
            Assert.Equal($"You attack {mob.Script.name} and miss!", Log.Get().Last());
            Assert.Contains(mob, World.Mobs);

            // The mob has health of its own, though its template is shared.
            mob.Script.ArmorClass = 0;
            (player.DamageDie, player.DamageBonus) = (1, mob.Script.MaxHealth - 2);
            // A die of 1 always rolls 1, so the hit deals MaxHealth - 1. For MaxHealth 10, the
            // bonus is 8 and the hit deals 9, leaving the mob alive on 1 health.
            Game.Play("d");
            Assert.Equal($"You deal {mob.Script.MaxHealth - 1} damage to {mob.Script.name}!", Log.Get().Last());
            Assert.Contains(mob, World.Mobs);

            (player.DamageDie, player.DamageBonus) = (12, 3);
            Game.Play("d");
            // The damage line is the one before the slain message, and a d12 + 3 hit deals 4 to
            // 15.
            var damage = int.Parse(Regex.Match(Log.Get()[^2], $@"^You deal (\d+) damage to {mob.Script.name}!$").Groups[1].Value);
            Assert.InRange(damage, 1 + player.DamageBonus, player.DamageDie + player.DamageBonus);
            Assert.Equal($"You have slain {mob.Script.name}!", Log.Get().Last());
            Assert.Empty(World.Mobs);
            Assert.Equal(0, World.Map[mob.Position.y][mob.Position.x]);
            // The killing bump leaves the player where it stood.
            Assert.Equal(start, player.Position);
        }

        [Fact]
        public void AMobInSightChasesAttacksAndSlaysThePlayer()
        {
            // Only the first two mobs are kept.
            foreach (var other in World.Mobs.Skip(2).ToList())
                other.Die();
            // The first mob is shut in, with no way to the player, and waits.
            var shutIn = World.Mobs[0];
            shutIn.Position = start + new Vector2Int(0, 3);
            // Every neighbour in Direction.Directions is marked 1, so Astar finds no way out for
            // this mob.
            foreach (var dir in Direction.Directions)
                World.Map[shutIn.Position.y + dir.y][shutIn.Position.x + dir.x] = 1;
            var mob = World.Mobs[1];
            // Carve(2) opens two cells east of the start, and next is the one beside the player.
            // The mob starts one cell beyond it, so its first turn brings it adjacent.
            var next = Carve(2) + Direction.West;
            World.Map[next.y][next.x] = 0;
            mob.Position = next + Direction.East;
            // An armor class of 100 makes the mob's first attack miss.
            player.ArmorClass = 100;

            Game.Play(" ");
            Assert.Equal(next, mob.Position);
            Assert.Equal(start + new Vector2Int(0, 3), shutIn.Position);
            Game.Play(" ");
            Assert.Equal($"{mob.Script.name} attacks and misses!", Log.Get().Last());

            player.ArmorClass = 0;
            player.Health = 1;
            Game.Play(" ");
            Assert.Matches($@"^{mob.Script.name} deals \d+ damage!$", Log.Get()[^2]);
            Assert.Equal($"You have been slain by {mob.Script.name}!", Log.Get().Last());
            // The player's sprite is expected to be greyed to a quarter brightness on death.
            Assert.Equal(new Color(.25f, .25f, .25f), player.GetComponent<SpriteRenderer>().color);

            // After death, a move key leaves the player where it fell.
            Game.Play("a");
            Assert.Equal(start, player.Position);
        }

        [Fact]
        public void UsingTheStairsBuildsTheNextLevelAndUsingAnythingElseDoesNothing()
        {
            var cells = World.Cells;
            Game.Play("e");
            // Assert.Same shows that pressing "e" away from the stairs kept the same level object.
            Assert.Same(cells, World.Cells);

            player.Position = World.Interactables[0].Position;
            Game.Play("e");
            Assert.NotSame(cells, World.Cells);
            Assert.Equal("Level 2", player.LevelText.text);
        }

        [Fact]
        public void PRebuildsTheLevelAtTheSameSize()
        {
            var (cells, width, height) = (World.Cells, World.Width, World.Height);
            Game.Play("p");
            Assert.NotSame(cells, World.Cells);
            Assert.Equal((width, height), (World.Width, World.Height));
            // Rebuilding with p still counts up the level.
            Assert.Equal("Level 2", player.LevelText.text);

            // At another scale, the tiles and the camera follow that scale alone.
            World.Instance.Generate(2f);
            Game.Play("p");
            Assert.All(World.Instance.transform.Cast<Transform>(), t => Assert.Equal(new Vector3(2, 2, 1), t.localScale));
            // Game.New set orthographicSize to 12, and at scale 2 the camera is expected at 24.
            Assert.Equal(24, Camera.main.orthographicSize);
        }

        [Fact]
        public void EscapePausesAndResumes()
        {
            var crt = Camera.main.GetComponent<SimpleCRT>();
            KeepOneMob().Die();
            // With no mob near and one open cell east, "d" can only fail because of the pause.
            Carve(1);

            Game.Play("\x1b");
            Assert.Equal("STOP", Manager.Instance.PauseText.text);
            // While paused, the material holds fixed values rather than the script's inspector
            // ones.
            Assert.Equal((0.5f, 0.5f, 0.2f), (crt.mat.GetFloat("_NoiseDistortion"), crt.mat.GetFloat("_Jitter"), crt.mat.GetFloat("_Wobble")));
            Game.Play("d");
            Assert.Equal(start, player.Position);

            Game.Play("\x1b");
            Assert.Equal("PLAY", Manager.Instance.PauseText.text);
            // Resuming writes the SimpleCRT fields back: 0.1, 0.05 and 0.05 as declared.
            Assert.Equal((crt.noiseDistortion, crt.jitter, crt.wobble), (crt.mat.GetFloat("_NoiseDistortion"), crt.mat.GetFloat("_Jitter"), crt.mat.GetFloat("_Wobble")));
            Game.Play("d");
            Assert.Equal(start + Direction.East, player.Position);
        }

        [Fact]
        public void TheLogShowsTheNewestFiveMessages()
        {
            for (int i = 1; i <= 6; i++)
                Log.Add($"message {i}");
            // An empty line still runs one keyless frame, which refreshes LogText.
            Game.Play("");

            Assert.Equal("message 2\nmessage 3\nmessage 4\nmessage 5\nmessage 6", Manager.Instance.LogText.text);
        }

        /// <summary>
        /// Slays every mob but one, which it returns.
        /// </summary>
        static Mob KeepOneMob()
        {
            // Loops over a copy, since the mobs slain may leave World.Mobs during the loop.
            foreach (var mob in World.Mobs.Skip(1).ToList())
                mob.Die();
            return World.Mobs[0];
        }

        /// <summary>
        /// Opens the cells east of the player, up to length of them, and returns the last.
        /// </summary>
        Vector2Int Carve(int length)
        {
            var cell = start;
            for (int i = 0; i < length; i++)
            {
                cell += Direction.East;
                // Only the cell's Solid flag changes here; tests that need World.Map open or
                // blocked set it themselves.
                World.GetCell(cell).Solid = false;
            }
            return cell;
        }

        void Turn(string keys, Vector2Int expected, Mob mob, bool mobMoves)
        {
            var mobAt = mob.Position;
            Game.Play(keys);
            Assert.Equal(expected, player.Position);
            // The mob's Manhattan step must be exactly 1 when it moves and 0 when it waits, and it
            // must never end on a solid cell.
            Assert.Equal(mobMoves ? 1 : 0, Math.Abs(mob.Position.x - mobAt.x) + Math.Abs(mob.Position.y - mobAt.y));
            Assert.False(World.GetCell(mob.Position).Solid);
        }
    }
}
