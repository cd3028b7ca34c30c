/*
 * Compile-time defaults for player preferences, with the allowed UI scale and font scale ranges.
 * Both scale defaults of 1 sit inside their ranges: 0.75 to 2 for UI and 0.5 to 1.4 for font.
 */
namespace Skyless.Assets.Code.Skyless.Game.Config
{
    public static class DefaultPreferences
    {
        public const float FontSize = 1;
        public const float UIScale = 1;
        /// <summary>
        /// Stored as an int here, while IPreferencesService exposes FullscreenMode as a bool.
        /// </summary>
        public const int FullscreenMode = 1;
        public const int Parallax = 1;
        public const float MusicVol = .5f;
        public const int MusicLoop = 0;
        public const float SFXVol = 1;
        public const float MinUIScale = 0.75f;
        public const float MaxUIScale = 2;
        public const float MinFontScale = 0.5f;
        public const float MaxFontScale = 1.4f;
        public const int ChartLegend = 1;
        public const float EnviromentVol = 1;
    }
}
