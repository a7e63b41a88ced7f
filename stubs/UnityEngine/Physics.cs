// Stand-in for the Unity engine: colliders, trigger messages between box colliders, raycasts, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        /// <summary>
        /// Only BoxCollider overrides this, so other colliders join no trigger or raycast here,
        /// unlike Unity.
        /// </summary>
        internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
    }

    // World box: the position plus center, size times the lossy scale; rotation is not applied.
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal override bool Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center), h = Vector3.Scale(s, size) * 0.5f;
            h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
            min = c - h;
            max = c + h;
            return true;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Player", "Item" };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool Active(Collider c) => !c.destroyed && c.enabled && c.gameObject.IsLive;
        internal static void Reset() => touching.Clear();

        // Pairs of live colliders that began to overlap this frame get OnTriggerEnter on both objects; boxes that
        // only touch do not overlap.
        internal static void StepTriggers()
        {
            var boxes = new List<(Collider c, Vector3 min, Vector3 max)>();
            foreach (Collider c in Runtime.colliders)
                if (Active(c) && c.Box(out Vector3 mn, out Vector3 mx)) boxes.Add((c, mn, mx));
            boxes.Sort((a, b) => a.min.z.CompareTo(b.min.z));
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count && boxes[j].min.z < boxes[i].max.z; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    // Neither isTrigger nor a Rigidbody is checked, and only OnTriggerEnter is
                    // sent; Unity needs a trigger and a Rigidbody in the pair and also sends Stay
                    // and Exit.
                    if (a.c.gameObject == b.c.gameObject || a.min.x >= b.max.x || b.min.x >= a.max.x || a.min.y >= b.max.y || b.min.y >= a.max.y) continue;
                    var key = a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add(key);
                }
            touching = now;
            foreach (var (x, y) in entered)
                for (int side = 0; side < 2; side++)
                    if (Active(x) && Active(y)) Runtime.Send((side == 0 ? x : y).gameObject, "OnTriggerEnter", side == 0 ? y : x);
        }

        // Slab test against the boxes of live colliders on the mask's layers; the nearest hit wins.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Runtime.colliders)
            {
                if (!Active(c) || (layerMask & 1 << c.gameObject.layer) == 0 || !c.Box(out Vector3 mn, out Vector3 mx)) continue;
                // A ray that starts inside a box hits it at distance 0 here; Unity's Raycast
                // ignores colliders that contain the origin.
                float t0 = 0f, t1 = maxDistance;
                for (int a = 0; a < 3 && t0 <= t1; a++)
                {
                    float o = ray.origin[a], d = ray.direction[a];
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < mn[a] || o > mx[a]) t0 = float.PositiveInfinity;
                        continue;
                    }
                    float n = (mn[a] - o) / d, f = (mx[a] - o) / d;
                    t0 = Math.Max(t0, Math.Min(n, f));
                    t1 = Math.Min(t1, Math.Max(n, f));
                }
                if (t0 > t1 || t0 >= best) continue;
                best = t0;
                hitInfo = new RaycastHit { collider = c, distance = t0 };
            }
            return hitInfo.collider != null;
        }
    }
}
