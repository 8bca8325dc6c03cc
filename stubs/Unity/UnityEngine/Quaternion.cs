// Stand-in for Unity (UnityEngine core): a rotation.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        /// <summary>
        /// The components are internal here, while Unity's Quaternion exposes x, y, z and w as
        /// public fields.
        /// </summary>
        internal float x;
        internal float y;
        internal float z;
        internal float w;

        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        // Unity's order: rotate about z, then x, then y (degrees).
        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * (MathF.PI / 360f);
            float hy = y * (MathF.PI / 360f);
            float hz = z * (MathF.PI / 360f);
            Quaternion qx = new Quaternion(MathF.Sin(hx), 0, 0, MathF.Cos(hx));
            Quaternion qy = new Quaternion(0, MathF.Sin(hy), 0, MathF.Cos(hy));
            Quaternion qz = new Quaternion(0, 0, MathF.Sin(hz), MathF.Cos(hz));
            return Multiply(Multiply(qy, qx), qz);
        }

        // Euler angles in degrees, each in [0, 360), such that Euler(ToEuler()) gives this rotation.
        internal Vector3 ToEuler()
        {
            float sinX = Math.Clamp(2 * (w * x - y * z), -1f, 1f);
            float ex = MathF.Asin(sinX);
            float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
            float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
        }

        private static float Degrees(float radians)
        {
            float d = radians * (180f / MathF.PI) % 360f;
            return d < 0 ? d + 360f : Math.Abs(d); // Abs: -0 reads 0
        }

        private static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }
}
