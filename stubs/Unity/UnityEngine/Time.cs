// Stand-in for Unity (UnityEngine core): frame time, advanced by Engine.Step (1/60 s a frame).
namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta;
        /// <summary>
        /// Unity exposes unscaledDeltaTime as a public property, whereas this field is internal.
        /// </summary>
        internal static float unscaledDeltaTime;
        internal static bool inFixedStep;
        private static float fixedDelta = 0.02f;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDelta : frameDelta; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = value; }
        }

        public static float time
        {
            get { return (float)Engine.time; }
        }

        public static float timeScale { get; set; } = 1f;
    }
}
