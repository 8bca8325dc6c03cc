// Stand-in for Unity (UnityEngine core): image loading; textures stay blank, so only the data's presence counts.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return data != null && data.Length > 0;
        }
    }
}
