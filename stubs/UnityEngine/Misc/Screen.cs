// Stand-in for Unity's Screen, ScreenCapture and QualitySettings: plain values kept for the run.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// A full HD landscape screen.
    /// </summary>
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;

        // -2 is the system setting, as at start-up in Unity.
        public static int sleepTimeout { get; set; } = -2;
    }

    /// <summary>
    /// Nothing is drawn, so a screenshot is a blank texture of the screen's size.
    /// </summary>
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture()
        {
            return new Texture2D(Screen.width, Screen.height) { name = "Screenshot" };
        }
    }

    /// <summary>
    /// The game's project has two quality levels, 0 (low) and 1 (high); the high one is the default.
    /// </summary>
    public static class QualitySettings
    {
        private const int levelCount = 2;
        private static int level = levelCount - 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, levelCount - 1);
        }
    }
}
