/*
 * Heat bar HUD. Setting Heat or MaxHeat redraws the fill, the near-overheat blinking and warning
 * sound, and the full-red state. Overheated and Cooled switch the pulse and the alarm loop. Init
 * empties the bar and binds a tooltip built from the current heat; redraws read the injected
 * configuration.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Animator = UnityEngine.Animator;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
	public class HeatPresenter : Presenter, IHeatPresenter
	{
		[Inject] private IConfiguration _config;

		public Image Bar;
		public GameObject TooltipObj;
		public GameObject OverheatedIndicator;
		public Animator BarSizeAnimator;
		public Animator BarAnimator;
		public Animator IndicatorAnimator;
		public Animator FullRedAnimator;
		public AudioLooper AlarmLoop;
		public AudioLooper WarningSFX;

		/// <summary>
		/// Keeps the alarm loop from being toggled again by repeated Overheated or Cooled calls.
		/// </summary>
		private bool AlarmStarted;

		public Animator BarSize
		{
			get { return BarSizeAnimator; }
			set { BarSizeAnimator = value; }
		}

		private int _heat;
		private int _maxHeat;

		public int Heat
		{
			get { return _heat; }
			set
			{
				_heat = value;
				UpdateHeat();
			}
		}

		public int MaxHeat
		{
			get { return _maxHeat; }
			set
			{
				_maxHeat = value;
				UpdateHeat();
			}
		}

		public void Init()
		{
			Bar.fillAmount = 0;
			Tooltip.Bind(TooltipObj, "Heat", HeatTooltip);
		}

		private void UpdateHeat()
		{
			Bar.fillAmount = (float) Heat/(float) _maxHeat;

			bool nearOverheat = Heat > _config.NearOverheat;
			IndicatorAnimator.SetInteger("Blinking", nearOverheat ? 1 : 0);

			// Overheated sets FullRed to 2. Because the check for 1 runs before the check for 2,
			// the first update below 100 heat only steps 2 to 1, and a second update steps 1 to 0.
			if (Heat < 100 && FullRedAnimator.GetInteger("FullRed") == 1)
			{
				FullRedAnimator.SetInteger("FullRed", 0);
			}

			if (Heat < 100 && FullRedAnimator.GetInteger("FullRed") == 2)
			{
				FullRedAnimator.SetInteger("FullRed", 1);
			}

			WarningSFX.ToggleAudio(nearOverheat);
		}

		public void Overheated()
		{
			BarAnimator.SetInteger("Pulse", 1);
			IndicatorAnimator.SetInteger("Blinking", 2);
			FullRedAnimator.SetInteger("FullRed", 2);

			if (!AlarmStarted)
			{
				AlarmStarted = true;
				AlarmLoop.ToggleAudio(true);
			}
		}

		public void Cooled()
		{
			BarAnimator.SetInteger("Pulse", 0);

			if (AlarmStarted)
			{
				AlarmStarted = false;
				AlarmLoop.ToggleAudio(false);
			}
		}

		/// <summary>
		/// Heat is shown as-is with a percent sign, so 73 gives "73%" whatever MaxHeat is.
		/// </summary>
		private string HeatTooltip()
		{
			return Heat + "%";
		}


		public void HideHeatUiObject()
		{
			gameObject.SetActive(false);
		}

		public void ShowHeatUiObject()
		{
			gameObject.SetActive(true);
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/HeatBar"; }
		}
	}
}
