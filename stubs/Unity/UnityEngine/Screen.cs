// Stand-in for Unity (UnityEngine core): the screen, a 1920x1080 display whose settings are only stored.
namespace UnityEngine
{
    public static class Screen
    {
        private static Resolution current = new Resolution { width = 1920, height = 1080 };

        public static Resolution[] resolutions
        {
            // This list holds only the one fixed 1920x1080 entry, even after SetResolution, while
            // Unity lists the modes the monitor supports.
            get { return new[] { new Resolution { width = 1920, height = 1080 } }; }
        }

        public static Resolution currentResolution
        {
            get { return current; }
        }

        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            current = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        private static int level;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    public class GUIUtility
    {
        static string copyBuffer = "";

        // The clipboard: what the game copies is also printed.
        public static string systemCopyBuffer
        {
            get { return copyBuffer; }
            set
            {
                copyBuffer = value;
                System.Console.WriteLine("Clipboard:\n" + value);
            }
        }
    }
}
