/*
 * Footer HUD view that hands its inspector-assigned buttons, XP slider and engine-problems
 * animator to callers through IFooterPresenter, and shows or hides the whole object. SetupTooltips
 * reads key names from the injected player input, so it works only after Zenject injection.
 */
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Animator = UnityEngine.Animator;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
	public class FooterPresenter : Presenter, IFooterPresenter
	{
		[Inject] private IPlayerInput _playerInput;

		public Slider XPBar;
		public Button HoldButton;
		public Button PossessionsButton;
		public Button ProfileButton;
		public Button JournalButton;
		public Button ScoutButton;
		public Button ChartButton;
		public Button OfficersButton;
		public Button MenuButton;
		public Animator EngineProblemsAnimator;
		public AudioClip ClickSFX;

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/Footer"; }
		}

		public void HideFooterUIObject()
		{
			gameObject.SetActive(false);
		}

		public void ShowFooterUIObject()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Each label is the name followed by the current key binding in brackets, built at call
		/// time, so rebinding a key needs another call. MenuButton gets a fixed label and
		/// ScoutButton gets no binding here.
		/// </summary>
		public void SetupTooltips()
		{
			Tooltip.Bind(HoldButton.gameObject, "Hold" + " [" + _playerInput.ReturnReadableKeyname(ControlOption.HoldToggle) + "]");
			Tooltip.Bind(PossessionsButton.gameObject, "Possessions" + " [" + _playerInput.ReturnReadableKeyname(ControlOption.PossessionsToggle) + "]");
			Tooltip.Bind(ProfileButton.gameObject, "Profile" + " [" + _playerInput.ReturnReadableKeyname(ControlOption.ProfileToggle) + "]");
			Tooltip.Bind(JournalButton.gameObject, "Journal" + " [" + _playerInput.ReturnReadableKeyname(ControlOption.JournalToggle) + "]");
			Tooltip.Bind(ChartButton.gameObject, "Chart" + " [" + _playerInput.ReturnReadableKeyname(ControlOption.Chart) + "]");
			Tooltip.Bind(OfficersButton.gameObject, "Officers"+ " [" + _playerInput.ReturnReadableKeyname(ControlOption.OfficersToggle) + "]");
			Tooltip.Bind(MenuButton.gameObject, "选项");
		}

		/// <summary>
		/// Explicit interface members return the same fields the inspector fills, so interface
		/// callers and public-field users see the same objects.
		/// </summary>
		Slider IFooterPresenter.XPBar
		{
			get { return XPBar; }
		}

		Button IFooterPresenter.HoldButton
		{
			get { return HoldButton; }
		}

		Button IFooterPresenter.PossessionsButton
		{
			get { return PossessionsButton; }
		}

		Button IFooterPresenter.ProfileButton
		{
			get { return ProfileButton; }
		}

		Button IFooterPresenter.JournalButton
		{
			get { return JournalButton; }
		}

		Button IFooterPresenter.ScoutButton
		{
			get { return ScoutButton; }
		}

		Button IFooterPresenter.ChartButton
		{
			get { return ChartButton; }
		}

		Button IFooterPresenter.OfficersButton
		{
			get { return OfficersButton; }
		}

		Button IFooterPresenter.MenuButton
		{
			get { return MenuButton; }
		}

		/// <summary>
		/// The only member the interface can also assign; setting it replaces the public field.
		/// </summary>
		Animator IFooterPresenter.EngineProblemsAnimator
		{
			get { return EngineProblemsAnimator; }
			set { EngineProblemsAnimator = value; }
		}
	}
}
