/*
 * A MonoBehaviour that owns the UI's canvas roots, font styles and screen fader. It also decides
 * which panel presenters sit in the right-hand (primary) and left-hand (secondary) slots. On Start
 * it moves itself into a newly created "UI" scene and clamps the scale preferences before applying
 * them to every canvas and HyperText style. The fades run as coroutines started through UniRx and
 * keep IGameState.Fading true while they run. Panel methods keep three references: primary,
 * secondary, and a minor secondary that belongs to the primary. The minor secondary is hidden
 * whenever a full secondary occupies the left slot, and presenters change slot by being
 * reparented.
 */
namespace Skyless.Assets.Code.Skyless.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Audio.Interfaces;
    using Candlelight.UI;
    using Game.Config;
    using Game.Handlers;
    using Game.Helpers;
    using Game.Services;
    using Interfaces;
    using ModestTree;
    using Presenters.HUD;
    using Rewired.Integration.UnityUI;
    using UniRx;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Zenject;

    public class UIDirector : MonoBehaviour, IUIDirector
    {
        #region Fields

        public Transform Trans;
        public EventSystem EventSystem;
        public RewiredStandaloneInputModule RewiredInputModule;

        public RectTransform World;
        public RectTransform HUD;
        public RectTransform PortIndex;
        public RectTransform Notifications;
        public RectTransform PanelLeft;
        public RectTransform PanelsRight;
        public RectTransform Footer;
        public RectTransform Creation;
        public RectTransform TitleScreen;
        public RectTransform Interaction;
        public RectTransform Chart;
        public RectTransform Modal;
        public RectTransform Tooltip;
        /// <summary>
        /// Every scaler receives the same scaleFactor, both at Start and from SetUIScale.
        /// </summary>
        public CanvasScaler[] Canvases;

        [Header("Fonts")]
        public HyperTextStyles Default;
        public HyperTextStyles Header1;
        public HyperTextStyles Header2;
        public HyperTextStyles Small;

        /// <summary>
        /// Base point sizes at a font scale of 1. UpdateFonts multiplies each by the current scale.
        /// </summary>
        public int DefaultTextSize = 15;
        public int Header1TextSize = 24;
        public int Header2TextSize = 16;
        public int SmallTextSize = 13;

        public CanvasGroup Fader;
        public AudioClip[] SelectSounds;

        /// <summary>
        /// The presenter in PanelsRight.
        /// </summary>
        private IPanelPresenter _primaryContents;
        /// <summary>
        /// The full presenter in PanelLeft.
        /// </summary>
        private IPanelPresenter _secondaryContents;
        /// <summary>
        /// A secondary belonging to the primary. It is expected to be non-null whenever the
        /// primary's HasSecondary is true, and is hidden while _secondaryContents occupies the left
        /// slot.
        /// </summary>
        private IPanelPresenter _secondaryContentsMinor;

        [Inject]
        private IPreferencesService _preferences;

        [Inject]
        private IGameState _gameState;

        [Inject]
        private IRuntimeInputHandler _runtimeInputHandler;

        [Inject]
        private ISFXService _sfxService;

        #endregion

        /// <summary>
        /// The selection seen on the previous frame, used by Update to detect changes.
        /// </summary>
        private GameObject oldSelected;

        private void Start()
        {
            _runtimeInputHandler.AssignRewiredInputModule(RewiredInputModule);
            // Detaching first makes this a root object, which MoveGameObjectToScene requires.
            transform.SetParent(null);
            Scene uiScene = SceneManager.CreateScene("UI");
            SceneManager.MoveGameObjectToScene(gameObject, uiScene);
            float maxUiScale = _preferences.ReturnMaxUiScale();
            // The cap applies only to this session and the stored preference is kept. Example: a
            // stored UIScale of 1.5 with a maximum of 1.25 applies 1.25 and leaves 1.5 saved.
            float uiScale = _preferences.UIScale > maxUiScale ? maxUiScale : _preferences.UIScale;

            // Unlike UI scale, an oversized font size is written back into preferences, capped at
            // the font scale's maximum.
            if (_preferences.FontSize > DefaultPreferences.MaxFontScale)
            {
                _preferences.FontSize = DefaultPreferences.MaxFontScale;
            }

            Canvases.ForEach(x => x.scaleFactor = uiScale);
            UpdateFonts(_preferences.FontSize);
        }

        public void Update()
        {
            // Any change of selection, including to or from nothing, plays one select sound and
            // records the new selection.
            if (EventSystem.current.currentSelectedGameObject != oldSelected)
            {
                PlaySelectSound();
                oldSelected = EventSystem.currentSelectedGameObject;
            }
        }

        public void PlaySelectSound()
        {
            if (!SelectSounds.IsEmpty())
            {
                // The integer Random.Range excludes its upper bound. With three clips the index is
                // 0, 1 or 2, and an empty array plays nothing.
                _sfxService.PlaySelectSfx(SelectSounds[UnityEngine.Random.Range(0, SelectSounds.Count())]);
            }
        }

        #region IUIDirector Members

        Transform IUIDirector.Trans
        {
            get { return this.Trans; }
        }

        RectTransform IUIDirector.World
        {
            get { return this.World; }
        }

        RectTransform IUIDirector.HUD
        {
            get { return this.HUD; }
        }

        RectTransform IUIDirector.PortIndex
        {
            get { return this.PortIndex; }
        }

        RectTransform IUIDirector.Notifications
        {
            get { return this.Notifications; }
        }

        RectTransform IUIDirector.Footer
        {
            get { return this.Footer; }
        }

        RectTransform IUIDirector.Creation
        {
            get { return this.Creation; }
        }

        RectTransform IUIDirector.TitleScreen
        {
            get { return this.TitleScreen; }
        }

        RectTransform IUIDirector.Interaction
        {
            get { return this.Interaction; }
        }

        RectTransform IUIDirector.Chart
        {
            get { return this.Chart; }
        }

        RectTransform IUIDirector.Modal
        {
            get { return this.Modal; }
        }

        RectTransform IUIDirector.Tooltip
        {
            get { return this.Tooltip; }
        }

        /// <summary>
        /// The primary panel is the right-hand root and the secondary panel is the left-hand one.
        /// </summary>
        RectTransform IUIDirector.PrimaryPanel
        {
            get { return this.PanelsRight; }
        }

        RectTransform IUIDirector.SecondaryPanel
        {
            get { return this.PanelLeft; }
        }
        #endregion

        #region UI Setup

        public void ToggleInteractionOnAllPanels(bool disable)
        {
            FooterPresenter footer = Footer ? Footer.GetComponent<FooterPresenter>() : null;
        }

        public void SetUIScale(float value)
        {
            // The value passed through Truncate(2) is what gets stored, while the canvases receive
            // the raw value. Neither path applies the maximum used in Start.
            _preferences.UIScale = value.Truncate(2);
            Canvases.ForEach(x => x.scaleFactor = value);
        }

        public void SetFontScale(float value)
        {
            // As with UI scale, the font scale passed through Truncate(2) is stored while
            // UpdateFonts gets the raw value, and no cap is applied here.
            _preferences.FontSize = value.Truncate(2);
            UpdateFonts(value);
        }

        /// <summary>
        /// Mathf.RoundToInt returns the even integer on exact halves. Example: at scale 1.5,
        /// Default gives 15 × 1.5 = 22.5 → 22, Small gives 13 × 1.5 = 19.5 → 20, and Header1 gives
        /// 36.
        /// </summary>
        private void UpdateFonts(float val)
        {
            Default.FontSize = Mathf.RoundToInt(DefaultTextSize * val);
            Header1.FontSize = Mathf.RoundToInt(Header1TextSize * val);
            Header2.FontSize = Mathf.RoundToInt(Header2TextSize * val);
            Small.FontSize = Mathf.RoundToInt(SmallTextSize * val);
        }

        /// <summary>
        /// Fades to opaque, runs the callback while fully covered, then fades back. This takes
        /// about twice the duration, with Fading true throughout. Fade invokes the callback without
        /// a null check, so callers must pass one.
        /// </summary>
        public void Crossfade(float duration, Action midpointCallback)
        {
            _gameState.Fading = true;
            // Subscribing is what starts the coroutine, because FromCoroutine runs nothing until
            // subscribed.
            Observable.FromCoroutine(() => Fade(duration, midpointCallback)).Subscribe();
        }

        private IEnumerator Fade(float duration, Action midpointAction)
        {
            Fader.blocksRaycasts = true;
            float c = 0.0f;
            // Unscaled time keeps fades moving when timeScale is 0. The final c / duration can
            // exceed 1, and Lerp clamps it. A duration of 0 skips the loop and leaves alpha
            // unchanged.
            while (c < duration)
            {
                c += Time.unscaledDeltaTime;
                Fader.alpha = Mathf.Lerp(0.0f, 1.0f, c / duration);
                yield return null;
            }

            // The callback runs while the screen is opaque and input is still blocked. Raycast
            // blocking is lifted only afterwards, for the fade-out.
            midpointAction.Invoke();
            c = 0.0f;
            Fader.blocksRaycasts = false;

            while (c < duration)
            {
                c += Time.unscaledDeltaTime;
                Fader.alpha = Mathf.Lerp(1.0f, 0.0f, c / duration);
                yield return null;
            }
            _gameState.Fading = false;
        }

        /// <summary>
        /// Leaves the screen opaque with raycasts still blocked, and FadeDown reverses both. Fading
        /// is cleared even though the screen stays black.
        /// </summary>
        public void FadeToBlack(float duration, Action midpointAction)
        {
            _gameState.Fading = true;
            Observable.FromCoroutine(() => FadeBlack(duration, midpointAction)).Subscribe();
        }

        private IEnumerator FadeBlack(float duration, Action midpointAction)
        {
            Fader.blocksRaycasts = true;
            float c = 0.0f;
            while (c < duration)
            {
                c += Time.unscaledDeltaTime;
                Fader.alpha = Mathf.Lerp(0.0f, 1.0f, c / duration);
                yield return null;
            }

            if (midpointAction != null)
            {
                midpointAction.Invoke();
            }
            _gameState.Fading = false;
        }

        /// <summary>
        /// Fades from black to clear, and sets blocksRaycasts back to false when it ends.
        /// </summary>
        public void FadeDown(float duration, Action midpointAction)
        {
            _gameState.Fading = true;
            Observable.FromCoroutine(() => FadeDownE(duration, midpointAction)).Subscribe();
        }

        /// <summary>
        /// Despite its parameter name, the callback runs after the fade completes, and null is
        /// allowed.
        /// </summary>
        private IEnumerator FadeDownE(float duration, Action midpointAction)
        {
            Fader.blocksRaycasts = true;
            float c = 0.0f;
            while (c < duration)
            {
                c += Time.unscaledDeltaTime;
                Fader.alpha = Mathf.Lerp(1.0f, 0.0f, c / duration);
                yield return null;
            }
            Fader.blocksRaycasts = false;
            if (midpointAction != null)
            {
                midpointAction.Invoke();
            }
            _gameState.Fading = false;
        }

        /// <summary>
        /// Polls once per frame until every loaded-scene slot reports isLoaded, then invokes
        /// finalAction. It yields at least one frame even if everything is already loaded.
        /// </summary>
        private IEnumerator WaitforScenes(Action finalAction)
        {
            bool scenesFinished = false;
            while (!scenesFinished)
            {
                bool finished = true;
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    if (!SceneManager.GetSceneAt(i).isLoaded)
                    {
                        finished = false;
                    }
                }

                scenesFinished = finished;
                yield return null;
            }

            finalAction.Invoke();
        }



        /// <summary>
        /// The choice runs from the secondary's hide action, to the primary's, to the default. A
        /// presenter whose hide action is null falls through to the next.
        /// </summary>
        public Action ReturnSecondaryBackAction(Action defaultMethod)
        {
            if (_secondaryContents != null)
            {
                var tmpAction = _secondaryContents.ReturnHideAction();
                if (tmpAction != null)
                {
                    return tmpAction;
                }
            }
            if (_primaryContents != null)
            {
                var tmpAction = _primaryContents.ReturnHideAction();
                if (tmpAction != null)
                {
                    return tmpAction;
                }
            }
            return defaultMethod;
        }

        #endregion

        /// <summary>
        /// With no primary, new content goes into the primary slot. Otherwise it goes into the
        /// secondary slot, and any current secondary is hidden first. That secondary is not
        /// destroyed, and its reference is kept.
        /// </summary>
        public KeyValuePair<PanelOrder, RectTransform> GetCorrectPanel()
        {
            if (_primaryContents == null)
            {
                return new KeyValuePair<PanelOrder, RectTransform>(PanelOrder.Primary, PanelsRight);
            }

            if (_secondaryContents != null)
            {
                _secondaryContents.Hide();
            }

            return new KeyValuePair<PanelOrder, RectTransform>(PanelOrder.Secondary, PanelLeft);
        }


        #region PanelManipulation

        /// <summary>
        /// The minor secondary is not counted.
        /// </summary>
        public bool PanelsEmpty()
        {
            bool panelsEmpty = _primaryContents == null && _secondaryContents == null;
            return panelsEmpty;
        }

        public void ClearPanel(PanelOrder panel)
        {
            ClearPanel(panel, false);
        }

        /// <summary>
        /// Clearing the primary destroys it and, unless keepSecondary is set, its minor. Any full
        /// secondary is then promoted. Clearing the secondary destroys it, re-shows the minor and
        /// points the back input at the primary.
        /// </summary>
        public void ClearPanel(PanelOrder panel, bool keepSecondary)
        {
            switch (panel)
            {
                case PanelOrder.Primary:
                    if (_primaryContents != null)
                    {
                        // When keepSecondary is true, the minor presenter survives and stays
                        // referenced in _secondaryContentsMinor.
                        if (_primaryContents.HasSecondary && !keepSecondary)
                        {
                            _secondaryContentsMinor.Destroy();
                            _secondaryContentsMinor = null;
                        }
                        _primaryContents.Destroy();
                        _primaryContents = null;

                        if (_secondaryContents != null)
                        {
                            // Example: with A on the right and B on the left, clearing the primary
                            // destroys A. B is reparented to PanelsRight and becomes
                            // _primaryContents, and _secondaryContents becomes null.
                            MoveToPosition(_secondaryContents, PanelOrder.Primary);
                        }
                    }
                    break;
                case PanelOrder.Secondary:
                    if (_secondaryContents != null)
                    {
                        _secondaryContents.Destroy();
                        _secondaryContents = null;
                        // With the left slot free again, the primary's minor secondary is shown.
                        if (_primaryContents.HasSecondary)
                        {
                            _secondaryContentsMinor.Show();
                        }
                        if (_primaryContents != null)
                        {
                            // Back input now closes the remaining primary panel.
                            _runtimeInputHandler.SetBackAction(_primaryContents.ReturnHideAction());
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the reference and CurrentLocation are set. The presenter is not reparented, and any
        /// previous occupant is neither destroyed nor hidden.
        /// </summary>
        public void SetPanel(IPanelPresenter presenter, PanelOrder order)
        {
            switch (order)
            {
                case PanelOrder.Primary:
                    _primaryContents = presenter;
                    _primaryContents.CurrentLocation = PanelOrder.Primary;
                    break;
                case PanelOrder.Secondary:
                    if (_primaryContents.HasSecondary)
                    {
                        _secondaryContentsMinor.Hide();
                    }
                    _secondaryContents = presenter;
                    _secondaryContents.CurrentLocation = PanelOrder.Secondary;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Example with A as the current primary and a minor secondary M: SetPanels(B, M, true)
        /// moves A to PanelLeft as _secondaryContents and makes B primary. M is hidden because A
        /// holds the left slot. With isMinor false and a different secondary S, A is destroyed and
        /// S takes the left slot. In that branch secondary must be non-null, because its
        /// CurrentLocation is set without a check.
        /// </summary>
        public void SetPanels(IPanelPresenter primary, IPanelPresenter secondary, bool isMinor)
        {
            if (_primaryContents != null)
            {
                MoveToPosition(_primaryContents, PanelOrder.Secondary);
            }
            _primaryContents = primary;
            _primaryContents.CurrentLocation = PanelOrder.Primary;

            if (isMinor)
            {
                _secondaryContentsMinor = secondary;
                if (_secondaryContentsMinor != null)
                {
                    _secondaryContentsMinor.CurrentLocation = PanelOrder.Secondary;
                    if (_secondaryContents != null)
                    {
                        _secondaryContentsMinor.Hide();
                    }
                }
            }
            else
            {
                // After the move above, _secondaryContents may be the old primary, so that is what
                // gets destroyed here.
                if (_secondaryContents != null && _secondaryContents != secondary)
                {
                    _secondaryContents.Destroy();
                }
                _secondaryContents = secondary;
                _secondaryContents.CurrentLocation = PanelOrder.Secondary;
            }
        }

        /// <summary>
        /// Does nothing if the presenter is already there. Otherwise it reparents the presenter
        /// with worldPositionStays false, so it takes the new root's layout. It also nulls the
        /// reference for the slot it left, without destroying whatever that slot's reference held.
        /// </summary>
        private void MoveToPosition(IPanelPresenter presenter, PanelOrder order)
        {
            if (presenter.CurrentLocation == order)
            {
                return;
            }
            switch (order)
            {
                case PanelOrder.Primary:
                    presenter.CurrentLocation = order;
                    presenter.Trans.SetParent(PanelsRight, false);
                    _primaryContents = presenter;
                    _secondaryContents = null;
                    break;
                case PanelOrder.Secondary:
                    presenter.CurrentLocation = order;
                    presenter.Trans.SetParent(PanelLeft, false);
                    _secondaryContents = presenter;
                    _primaryContents = null;
                    break;
                default:
                    break;
            }
        }

        #endregion PanelManipulation
    }
}
