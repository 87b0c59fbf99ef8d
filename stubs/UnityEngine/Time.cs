// Stand-in for UnityEngine.Time, Application, QualitySettings and Screen: a fixed frame time of
// 1/60 s, advanced by the EngineLoop, and a 1920x1080 screen.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>False while the host runs editor tools, as the editor would outside play mode.</summary>
        public static bool isPlaying { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
