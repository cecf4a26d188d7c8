// Stand-in for Unity, written for this project: Time, following the frames that EngineLoop runs.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        static float s_Time, s_DeltaTime, s_FixedTime;
        static bool s_InFixed;

        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This counts only the steps passed to Advance, unlike Unity, which reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        /// <summary>
        /// There is no getter here, unlike Unity, where timeScale can also be read.
        /// </summary>
        public static float timeScale
        {
            set { s_TimeScale = value < 0 ? 0 : value; }
        }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            unscaledTime += unscaled;
            realtimeSinceStartup += unscaled;
            s_DeltaTime = unscaled * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void BeginFixed()
        {
            s_InFixed = true;
            s_FixedTime += fixedDeltaTime;
        }

        internal static void EndFixed() { s_InFixed = false; }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_FixedTime = 0;
            unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            s_InFixed = false;
        }
    }
}
