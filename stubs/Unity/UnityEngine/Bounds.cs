// Stand-in for Unity (UnityEngine core): an axis-aligned box.
namespace UnityEngine
{
    public struct Bounds
    {
        internal Vector3 center;
        internal Vector3 size;

        /// <summary>
        /// Unity's Bounds constructor and its center and size are public, whereas here they are
        /// internal.
        /// </summary>
        internal Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public bool Intersects(Bounds bounds)
        {
            return Overlap(center.x, size.x, bounds.center.x, bounds.size.x)
                && Overlap(center.y, size.y, bounds.center.y, bounds.size.y)
                && Overlap(center.z, size.z, bounds.center.z, bounds.size.z);
        }

        private static bool Overlap(float c1, float s1, float c2, float s2)
        {
            return c1 - s1 / 2 <= c2 + s2 / 2 && c2 - s2 / 2 <= c1 + s1 / 2;
        }
    }
}
