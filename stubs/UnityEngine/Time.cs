// Unity engine stand-in: simulated time, advanced only by the engine loop (Engine.Step), never the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = fixedTime = 0f;
            timeScale = 1f;
        }
    }
}
