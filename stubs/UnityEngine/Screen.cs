// Stand-in for the Unity engine (Screen, Resolution, QualitySettings): display settings, kept in the player preferences
// (under the engine's own keys) as the engine keeps them between runs.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        const string WidthKey = "Screenmanager Resolution Width", HeightKey = "Screenmanager Resolution Height", FullScreenKey = "Screenmanager Is Fullscreen mode";

        public static int width => PlayerPrefs.GetInt(WidthKey, 1920);
        public static int height => PlayerPrefs.GetInt(HeightKey, 1080);
        public static bool fullScreen { get => PlayerPrefs.GetInt(FullScreenKey, 1) == 1; set => PlayerPrefs.SetInt(FullScreenKey, value ? 1 : 0); }

        /// <summary>The resolutions the (imaginary) display offers; the host may set others.</summary>
        public static Resolution[] resolutions
        {
            get => modes.ToArray();
            set => modes = value?.ToArray() ?? new Resolution[0];
        }

        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        /// <summary>
        /// The size is stored at once, so width and height read it back straight away; Unity
        /// applies a resolution switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            if (newWidth <= 0 || newHeight <= 0) return;
            PlayerPrefs.SetInt(WidthKey, newWidth);
            PlayerPrefs.SetInt(HeightKey, newHeight);
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        const string LevelKey = "UnityGraphicsQuality";
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return PlayerPrefs.GetInt(LevelKey, 3); }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// applyExpensiveChanges is ignored here, whereas Unity uses it to decide whether costly
        /// changes such as anti-aliasing apply.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { PlayerPrefs.SetInt(LevelKey, Math.Max(0, Math.Min(index, names.Length - 1))); }
    }
}
