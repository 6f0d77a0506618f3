/*
 * Loads every ScriptedItem, ScriptedMob and Sprite found under the Resources folders Items, Mobs
 * and Textures into static dictionaries keyed by asset name, so other scripts can look them up,
 * for example a glyph sprite as "font_64" for '@'.
 */
using System.Collections.Generic;
using Lore.ScriptableObjects;
using UnityEngine;

namespace Lore.Mono
{
    public class Assets : MonoBehaviour
    {
        public static Assets Instance { get; private set; }

        public static Dictionary<string, ScriptedItem> Items = new Dictionary<string, ScriptedItem>();
        public static Dictionary<string, ScriptedMob> Mobs = new Dictionary<string, ScriptedMob>();
        public static Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

        void Awake()
        {
            Instance = this;

            // Load items
            var items = Resources.LoadAll<ScriptedItem>("Items");
            // Dictionary.Add throws on a repeated key, so two assets of one kind sharing a name
            // stop the loading.
            foreach (var item in items)
                Items.Add(item.name, item);

            // Load mobs
            var mobs = Resources.LoadAll<ScriptedMob>("Mobs");
            foreach (var mob in mobs)
                Mobs.Add(mob.name, mob);

            // Load sprites
            var sprites = Resources.LoadAll<Sprite>("Textures");
            foreach (var sprite in sprites)
                Sprites.Add(sprite.name, sprite);
        }
    }
}
