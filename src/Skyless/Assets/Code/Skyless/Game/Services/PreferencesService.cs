/*
 * Keeps player settings in Unity's PlayerPrefs. Each property reads or writes its stored value on
 * every access instead of caching it. The constructor seeds a default for any missing key, so
 * getters find a value even on a first run. Display settings (fullscreen, resolution, quality
 * level) go straight to Unity's Screen and QualitySettings rather than PlayerPrefs.
 * RestoreDefaults writes a fixed subset of settings back, and two helpers derive UI scale factors
 * from a screen height.
 */
using System;
using Priderel.Core;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class PreferencesService : IPreferencesService
    {
        public PreferencesService()
        {
            // Defaults must exist before any property getter runs, because the getters read
            // PlayerPrefs directly and supply no fallback value of their own.
            EnsureDefaultValues();
        }

        /// <summary>
        /// Each key is written only when it is absent, so values the player saved earlier survive
        /// construction untouched.
        /// </summary>
        private void EnsureDefaultValues()
        {
            if (!PlayerPrefs.HasKey(Keys.FontSize))
            {
                PlayerPrefs.SetFloat(Keys.FontSize, 1);
            }

            if (!PlayerPrefs.HasKey(Keys.UIScale))
            {
                PlayerPrefs.SetFloat(Keys.UIScale, 1);
            }

            if(!PlayerPrefs.HasKey(Keys.Parallax))
            {
                PlayerPrefs.SetInt(Keys.Parallax, 1);
            }

            if(!PlayerPrefs.HasKey(Keys.MusicVol))
            {
                PlayerPrefs.SetFloat(Keys.MusicVol, 0.5f);
            }

            if(!PlayerPrefs.HasKey(Keys.MusicLoop))
            {
                PlayerPrefs.SetInt(Keys.MusicLoop, 0);
            }

            if (!PlayerPrefs.HasKey(Keys.SFXVol))
            {
                PlayerPrefs.SetFloat(Keys.SFXVol, 1);
            }

            if (!PlayerPrefs.HasKey(Keys.EnviromentVol))
            {
                PlayerPrefs.SetFloat(Keys.EnviromentVol, 1);
            }

            if(!PlayerPrefs.HasKey(Keys.ChartLegend))
            {
                PlayerPrefs.SetInt(Keys.ChartLegend, 1);
            }

			// This runs on every construction, not only on a first run, so the Linux player is put
			// back into windowed mode each time, whatever was chosen before.
			if ( Application.platform == RuntimePlatform.LinuxPlayer )
			{
				Screen.fullScreen = false;
			}

            if(!PlayerPrefs.HasKey(Keys.UseGamepad))
            {
                PlayerPrefs.SetInt(Keys.UseGamepad, 0);
            }

            if(!PlayerPrefs.HasKey(Keys.ControllerHardwareId))
            {
                PlayerPrefs.SetString(Keys.ControllerHardwareId, String.Empty);
            }
        }
        

        public void SetupPreferences()
        {
        }

        /// <summary>
        /// Resets font size, UI scale, parallax, the three volumes and, except on Linux,
        /// fullscreen. MusicLoop, ChartLegend, UseGamepad and ControllerHardwareId keep their
        /// current values.
        /// </summary>
        public void RestoreDefaults()
        {
            PlayerPrefs.SetFloat(Keys.FontSize, 1);
            PlayerPrefs.SetFloat(Keys.UIScale, 1);
            PlayerPrefs.SetInt(Keys.Parallax, 1);
            MusicVol = 0.5f;
            SFXVol = 1;
            EnviromentVol = 1;

            // Mirrors the constructor's Linux rule, so a reset never switches the Linux player
            // into fullscreen.
            if ( Application.platform != RuntimePlatform.LinuxPlayer )
            {
                FullscreenMode = true;
            }

            ParallaxEnabled = true;
        }

        public float FontSize
        {
            get { return PlayerPrefs.GetFloat(Keys.FontSize); }
            set { PlayerPrefs.SetFloat(Keys.FontSize, value);}
        }

        public float UIScale
        {
            get { return PlayerPrefs.GetFloat(Keys.UIScale); }
            set {  PlayerPrefs.SetFloat(Keys.UIScale, value);}
        }

        public float MusicVol
        {
            get { return PlayerPrefs.GetFloat(Keys.MusicVol); }
            set { PlayerPrefs.SetFloat(Keys.MusicVol, value); }
        }

        public int MusicLoop
        {
            get { return PlayerPrefs.GetInt(Keys.MusicLoop); }
            set { PlayerPrefs.SetInt(Keys.MusicLoop, value); }
        }
        public float SFXVol
        {
            get { return PlayerPrefs.GetFloat(Keys.SFXVol); }
            set { PlayerPrefs.SetFloat(Keys.SFXVol, value); }
        }

        public int ChartLegend
        {
            get { return PlayerPrefs.GetInt(Keys.ChartLegend); }
            set { PlayerPrefs.SetInt(Keys.ChartLegend, value); }
        }

        public int UseGamepad
        {
            get { return PlayerPrefs.GetInt(Keys.UseGamepad); }
            set { PlayerPrefs.SetInt(Keys.UseGamepad, value); }
        }

        public string ControllerHardwareId
        {
            get { return PlayerPrefs.GetString(Keys.ControllerHardwareId); }
            set { PlayerPrefs.SetString(Keys.ControllerHardwareId, value); }
        }

        public float EnviromentVol
        {
            get { return PlayerPrefs.GetFloat(Keys.EnviromentVol); }
            set { PlayerPrefs.SetFloat(Keys.EnviromentVol, value); }
        }

        /// <summary>
        /// This is not stored in PlayerPrefs: it reads and writes Screen directly. The setter
        /// reapplies the current width and height so the mode change takes effect at the same
        /// resolution.
        /// </summary>
        public bool FullscreenMode
        {
            get { return Screen.fullScreen; }
            set
            {
                Screen.fullScreen = value;
                Screen.SetResolution(CurrentResolution.width, CurrentResolution.height, value);
            }
        }

        public bool ParallaxEnabled
        {
            // Stored as an int, and only exactly 1 reads as enabled, so any other stored value,
            // including 0, means disabled.
            get { return PlayerPrefs.GetInt(Keys.Parallax) == 1; }
            set { PlayerPrefs.SetInt(Keys.Parallax, value ? 1 : 0); }
        }

        /// <summary>
        /// Compares against Screen.currentResolution, not a saved value. It returns true only when
        /// both width and height equal the current ones.
        /// </summary>
        public bool MatchStoredResolution(int width, int height)
        {
            if(width == Screen.currentResolution.width)
            {
                if(height == Screen.currentResolution.height)
                {
                    return true;
                }
            }

            return false;
        } 

        //quality
        public string[] QualitySettingNames => QualitySettings.names;

        /// <summary>
        /// The level is an index into QualitySettingNames.
        /// </summary>
        public int QualitySetting
        {
            get { return QualitySettings.GetQualityLevel(); }
            set { QualitySettings.SetQualityLevel(value); }
        }


        public Resolution[] AvailableResolutions => Screen.resolutions;
        public Resolution CurrentResolution
        {
            get { return Screen.currentResolution; }
            // Keeps the present fullscreen state while changing only the size.
            set { Screen.SetResolution(value.width, value.height, FullscreenMode); }
        }

        /// <summary>
        /// The result is (ideal percent + rounded height/60) / 100. Example with height 1200:
        /// 1200/60 = 20 and the ideal scale is 125, so (125 + 20) / 100 = 1.45. A height of zero or
        /// less means the current Screen.height is used.
        /// </summary>
        public float ReturnMaxUiScale(float height)
        {
            var currentHeight = height > 0 ? height : Screen.height;
            var multiplier = currentHeight / 60;
            multiplier = Mathf.Round(multiplier);
        
            var modifier = ReturnIdealUiScale(height) + multiplier;
            var output = modifier / 100;
            return output;
        }

        /// <summary>
        /// Returns a percentage, not a factor: height / 960, times 100, rounded, so 1200 gives 125
        /// and 960 gives 100. The caller passes the raw height so that this method makes the same
        /// Screen.height substitution.
        /// </summary>
        private float ReturnIdealUiScale(float height)
        {
            var currentHeight = height > 0 ? height : Screen.height;
            var multiplier = currentHeight / 960;
            multiplier = Mathf.Round(multiplier * 100);
            return multiplier;
        }
        
        /// <summary>
        /// These are PlayerPrefs key names, and changing a string leaves any value saved under the
        /// old name unread.
        /// </summary>
        private static class Keys
        {
            public const string FontSize = "FontSize";
            public const string UIScale = "UIScale";
            public const string MusicVol = "MusicVol";
            public const string MusicLoop = "MusicLoop";
            public const string SFXVol = "SFXVol";
            public const string EnviromentVol = "EnviromentVol";
            public const string FullscreenMode = "Fullscreen";
            public const string Parallax = "Parallax";
            public const string ChartLegend = "ChartLegend";
            public const string UseGamepad = "UseGamepad";
            public const string ControllerHardwareId = "ControllerHardwareId";
        }
    }
}
