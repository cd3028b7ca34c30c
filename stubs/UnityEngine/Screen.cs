// Stand-in for the Unity engine (Screen, Resolution, QualitySettings): display settings kept as state.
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

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>The resolutions the (imaginary) display offers; the host may set others.</summary>
        public static Resolution[] resolutions
        {
            get => modes.ToArray();
            set => modes = value?.ToArray() ?? new Resolution[0];
        }

        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            if (newWidth <= 0 || newHeight <= 0) return;
            width = newWidth;
            height = newHeight;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Math.Max(0, Math.Min(index, names.Length - 1)); }
    }
}
