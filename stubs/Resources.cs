/*
 * Stand-in for the Unity engine's Resources: LoadAll reads Resources/<folder> beside the running
 * program. A ScriptableObject comes from each *.asset file, named after it, whose "field: value"
 * lines set its serialized fields; other lines are skipped, as a Unity asset's header would be. Each
 * *.png is a 16 x 16 glyph sheet, sliced into the sprites <file>_0 to <file>_255.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var loaded = new List<Object>();
            if (typeof(T) == typeof(Sprite))
            {
                foreach (var file in Directory.GetFiles(folder, "*.png").OrderBy(f => f))
                {
                    for (int i = 0; i < 256; i++)
                        loaded.Add(new Sprite { name = $"{Path.GetFileNameWithoutExtension(file)}_{i}" });
                }
            }
            else
            {
                foreach (var file in Directory.GetFiles(folder, "*.asset").OrderBy(f => f))
                    loaded.Add(LoadAsset(typeof(T), file));
            }
            return loaded.Cast<T>().ToArray();
        }

        static Object LoadAsset(Type type, string file)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            foreach (var line in File.ReadAllLines(file))
            {
                var colon = line.IndexOf(':');
                var field = colon < 0 ? null : type.GetField(line.Substring(0, colon).Trim(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    continue;
                field.SetValue(asset, Parse(field.FieldType, line.Substring(colon + 1).Trim()));
            }
            return asset;
        }

        /// <summary>
        /// An int or float, a char as its code, an enum as its number, a Color as {r: 1, g: 0.5, b: 0, a: 1}.
        /// </summary>
        static object Parse(Type type, string value)
        {
            if (type == typeof(Color))
            {
                var parts = value.Trim('{', '}').Split(',').ToDictionary(p => p.Split(':')[0].Trim(), p => Number(p.Split(':')[1]));
                return new Color(parts["r"], parts["g"], parts["b"], parts["a"]);
            }
            if (type == typeof(char))
                return (char)int.Parse(value);
            if (type.IsEnum)
                return Enum.ToObject(type, int.Parse(value));
            if (type == typeof(float))
                return Number(value);
            return int.Parse(value);
        }

        static float Number(string value) => float.Parse(value.Trim(), CultureInfo.InvariantCulture);
    }
}
