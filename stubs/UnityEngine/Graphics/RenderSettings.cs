// Stand-in for Unity, written for this project: the scene's fog settings (kept values, nothing is drawn).
namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public static partial class RenderSettings
    {
        static RenderSettings()
        {
            Defaults();
            EngineLoop.ResetStatics += Defaults;
        }

        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }

        static void Defaults()
        {
            fog = false;
            fogMode = FogMode.ExponentialSquared;
            fogColor = Color.gray;
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }
    }
}
