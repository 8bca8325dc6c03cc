// Stand-in for Unity (UnityEngine core): RGBA colours, as floats and as bytes.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public static Color black
        {
            get { return new Color(0, 0, 0, 1); }
        }

        public static Color red
        {
            get { return new Color(1, 0, 0, 1); }
        }

        /// <summary>
        /// Unity also converts Color to Color32 implicitly, but this stub only converts the other
        /// way.
        /// </summary>
        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Color32
    {
        /// <summary>
        /// Unity's Color32 channels are public fields, whereas here they are internal.
        /// </summary>
        internal byte r;
        internal byte g;
        internal byte b;
        internal byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
