/*
 * Stand-in for the Unity engine's 2D physics: box colliders and the one raycast that the scripts
 * use. A box is 1 x 1, scaled by its transform and centred on its position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    /// <summary>
    /// Unity reads the layer mask and depths only when useLayerMask or useDepth is set, and the
    /// scripts set neither.
    /// </summary>
    public struct ContactFilter2D
    {
        public LayerMask layerMask;
        public float minDepth, maxDepth;
        public bool useTriggers;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Fills results with the boxes that the ray meets within distance, nearest first, and
        /// returns their count. A ray that starts inside a box hits it at distance 0.
        /// </summary>
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            var hits = new List<(float distance, Collider2D collider)>();
            foreach (var gameObject in Engine.objects)
            {
                var box = gameObject.GetComponent<BoxCollider2D>();
                if (box == null || (box.isTrigger && !contactFilter.useTriggers))
                    continue;

                var centre = box.transform.position;
                var size = box.transform.localScale;
                float enter = 0f, exit = distance;
                if (Slab(origin.x, direction.x, centre.x, size.x / 2, ref enter, ref exit) &&
                    Slab(origin.y, direction.y, centre.y, size.y / 2, ref enter, ref exit))
                    hits.Add((enter, box));
            }

            int count = 0;
            foreach (var hit in hits.OrderBy(h => h.distance).Take(results.Length))
                results[count++] = new RaycastHit2D { collider = hit.collider };
            return count;
        }

        /// <summary>
        /// Narrows [enter, exit] to where the ray lies between the box's two sides on one axis.
        /// </summary>
        static bool Slab(float origin, float direction, float centre, float half, ref float enter, ref float exit)
        {
            if (direction == 0f)
                return Math.Abs(origin - centre) <= half;

            float a = (centre - half - origin) / direction, b = (centre + half - origin) / direction;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
            return enter <= exit;
        }
    }
}
