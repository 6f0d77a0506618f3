/*
 * Host side of the engine stand-in: what Unity's player loop and renderer do for the scripts.
 * Frame runs one frame from the keys held in it; Screen draws what the main camera sees as text,
 * one character a world unit, with the UI texts under it; Reset empties the scene for a new game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        const float TimeStep = 0.05f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();

        // Code page 437 glyphs for the codes that are not plain ASCII.
        const string Low = " ☺☻♥♦♣♠•◘○◙♂♀♪♫☼►◄↕‼¶§▬↨↑↓→←∟↔▲▼";
        const string High = "⌂ÇüéâäàåçêëèïîìÄÅÉæÆôöòûùÿÖÜ¢£¥₧ƒáíóúñÑªº¿⌐¬½¼¡«»░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀αßΓπΣσµτΦΘΩδ∞φε∩≡±≥≤⌠⌡÷≈°∙·√ⁿ²■ ";

        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            doomed.Clear();
            Camera.main = null;
            Input.held.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
        }

        /// <summary>
        /// Start for every script not yet started, those added meanwhile included, then Update for
        /// every started one, then the destroyed objects go.
        /// </summary>
        public static void Frame(params KeyCode[] held)
        {
            Time.frameCount++;
            Time.time += TimeStep;
            Input.previous = Input.held;
            Input.held = new HashSet<KeyCode>(held);

            for (int i = 0; i < behaviours.Count; i++)
            {
                if (!behaviours[i].started)
                {
                    behaviours[i].started = true;
                    Call(behaviours[i], "Start");
                }
            }

            foreach (var behaviour in behaviours.ToList())
                Call(behaviour, "Update");

            foreach (var gameObject in doomed)
                Doom(gameObject);
            doomed.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.gameObject.destroyed);
        }

        static void Doom(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Transform child in gameObject.transform)
                Doom(child.gameObject);
            gameObject.transform.SetParent(null);
        }

        /// <summary>
        /// Calls a script's message, private ones and those of its base classes included; an
        /// exception goes to standard error, as Unity logs it.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string message)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Console.Error.WriteLine(e.InnerException);
                }
                return;
            }
        }

        /// <summary>
        /// What the main camera sees, 2 x orthographicSize rows high and 16:9 wide: at each place
        /// the glyph of the enabled sprite with the highest sortingOrder; then each UI text.
        /// </summary>
        public static string Screen()
        {
            var glyphs = new Dictionary<(int, int), SpriteRenderer>();
            foreach (var gameObject in objects)
            {
                var sr = gameObject.GetComponent<SpriteRenderer>();
                if (sr == null || !sr.enabled || sr.sprite == null)
                    continue;
                var place = (Mathf.RoundToInt(sr.transform.position.x), Mathf.RoundToInt(sr.transform.position.y));
                if (!glyphs.TryGetValue(place, out var other) || other.sortingOrder < sr.sortingOrder)
                    glyphs[place] = sr;
            }

            var camera = Camera.main.transform.position;
            int height = (int)(2 * Camera.main.orthographicSize), width = height * 16 / 9;
            int left = Mathf.RoundToInt(camera.x) - width / 2, top = Mathf.RoundToInt(camera.y) + height / 2;
            var screen = new StringBuilder();
            for (int y = top; y > top - height; y--)
            {
                for (int x = left; x < left + width; x++)
                    screen.Append(glyphs.TryGetValue((x, y), out var sr) ? Glyph(sr.sprite.name) : ' ');
                screen.AppendLine();
            }

            foreach (var gameObject in objects)
            {
                foreach (var text in gameObject.components.OfType<UI.Text>())
                {
                    if (!string.IsNullOrEmpty(text.text))
                        screen.AppendLine(text.text);
                }
            }
            return screen.ToString();
        }

        static char Glyph(string sprite)
        {
            int code = int.Parse(sprite.Substring(sprite.LastIndexOf('_') + 1));
            return code < 32 ? Low[code] : code < 127 ? (char)code : High[code - 127];
        }
    }
}
