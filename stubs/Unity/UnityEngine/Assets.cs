// Stand-in for Unity (UnityEngine core): asset objects (sprites, textures, materials, shaders, clips, text,
// scriptable objects); they only carry their names and sizes.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public sealed class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // Ignores every argument and returns a blank sprite with an empty name; Unity builds
            // the sprite from that region of the texture.
            return new Sprite("");
        }
    }

    public class Texture : Object
    {
        internal Texture()
        {
        }

        public int width { get; set; }

        public int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Shader : Object
    {
        internal Shader()
        {
        }

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        internal readonly Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        internal string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }
}
