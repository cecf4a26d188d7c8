// Stand-in for Unity, written for this project: Screen's size in pixels and its dots per inch (0 when the
// display doesn't tell), values a host or a test sets.
namespace UnityEngine
{
    public static partial class Screen
    {
        static Screen() { EngineLoop.ResetStatics += () => { width = 1920; height = 1080; dpi = 0f; }; }

        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; }
    }
}
