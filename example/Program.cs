/*
 * The start: builds what the Unity scene holds, with its inspector values, and runs the engine
 * stand-in's frames from the keys typed, printing the screen. For each line typed: one frame a
 * character, then one frame with no key. w a s d e p are their keys, a space is Space, ESC is
 * Escape and '.' holds no key; the same character twice in a row holds its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Lore.Mono;
using UnityEngine;
using UnityEngine.UI;

namespace Lore.Example
{
    public static class Game
    {
        static readonly Dictionary<char, KeyCode> keys = new Dictionary<char, KeyCode>
        {
            ['w'] = KeyCode.W, ['a'] = KeyCode.A, ['s'] = KeyCode.S, ['d'] = KeyCode.D,
            ['e'] = KeyCode.E, ['p'] = KeyCode.P, [' '] = KeyCode.Space, ['\x1b'] = KeyCode.Escape,
        };

        static void Main()
        {
            New();
            Console.WriteLine(Engine.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Play(line);
                Console.WriteLine(Engine.Screen());
            }
        }

        /// <summary>
        /// Starts a game and runs its first frame.
        /// </summary>
        public static void New()
        {
            // What Unity's domain reload clears between plays.
            Engine.Reset();
            World.OnWorldPreGenerated = World.OnWorldGenerated = World.OnWorldPostGenerated = null;
            Player.PlayerMoved = null;
            Assets.Items.Clear();
            Assets.Mobs.Clear();
            Assets.Sprites.Clear();
            World.Level = 0;
            typeof(Manager).GetField("paused", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

            // The scene, in order: Player subscribes to World's events before World's Start
            // generates the first level.
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>().orthographicSize = 12;
            camera.AddComponent<SimpleCRT>().mat = new Material();

            new GameObject("Assets").AddComponent<Assets>();

            var manager = new GameObject("Manager").AddComponent<Manager>();
            manager.PauseText = manager.gameObject.AddComponent<Text>();
            manager.LogText = manager.gameObject.AddComponent<Text>();

            var player = new GameObject("Player").AddComponent<Player>();
            player.ProgressText = player.gameObject.AddComponent<Text>();
            player.LevelText = player.gameObject.AddComponent<Text>();

            var world = new GameObject("World").AddComponent<World>();
            var fields = new Dictionary<string, object>
            {
                ["minWidth"] = 40, ["maxWidth"] = 60, ["minHeight"] = 30, ["maxHeight"] = 40, ["scale"] = 1,
                ["color"] = new Color(0.75f, 0.75f, 0.75f),
            };
            foreach (var field in fields)
                typeof(World).GetField(field.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(world, field.Value);

            Engine.Frame();
        }

        /// <summary>
        /// Runs one frame for each character of a typed line, then one with no key.
        /// </summary>
        public static void Play(string line)
        {
            foreach (var c in line)
                Engine.Frame(keys.Where(k => k.Key == c).Select(k => k.Value).ToArray());
            Engine.Frame();
        }
    }
}
