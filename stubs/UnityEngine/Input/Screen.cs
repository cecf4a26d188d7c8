// Stand-in for Unity, written for this project: Screen (a size and a dpi the host sets).
namespace UnityEngine
{
    public static partial class Screen
    {
        static Screen()
        {
            Reset();
            EngineLoop.ResetStatics += Reset;
        }

        /// <summary>0 when the dpi is unknown, as in Unity.</summary>
        public static float dpi { get; set; }
        public static int width { get; set; }
        public static int height { get; set; }

        static void Reset()
        {
            dpi = 96f;
            width = 1920;
            height = 1080;
        }
    }
}
