/*
 * Get-set player preferences that match the DefaultPreferences constants, plus gamepad, graphics
 * quality and resolution settings, with setup and a way to restore defaults.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IPreferencesService
	{
		float FontSize { get; set; }
		float UIScale { get; set; }
		float MusicVol { get; set; }
		int MusicLoop { get; set; }
		float SFXVol { get; set; }
		float EnviromentVol { get; set; }
		/// <summary>
		/// A bool here, while DefaultPreferences.Parallax is an int.
		/// </summary>
		bool ParallaxEnabled { get; set; }
		int ChartLegend { get; set; }

		int UseGamepad { get; set; }
		string ControllerHardwareId { get; set; }

		string[] QualitySettingNames { get; }
		int QualitySetting { get; set; }

		Resolution[] AvailableResolutions { get; }
		Resolution CurrentResolution { get; set; }
		/// <summary>
		/// A bool here, while DefaultPreferences.FullscreenMode is an int.
		/// </summary>
		bool FullscreenMode { get; set; }
		void SetupPreferences();
		bool MatchStoredResolution( int width, int height );
		float ReturnMaxUiScale( float height = 0 );
		void RestoreDefaults();
	}
}
