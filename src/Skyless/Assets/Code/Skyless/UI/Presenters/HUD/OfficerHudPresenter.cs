/*
 * Drives the officer part of the HUD: the player's avatar with an XP dial and level-up cue, plus
 * five officer slots that open a storylet when clicked. Init must run first, because it creates
 * the hover state list and the subscription list and adds long-hover triggers to each officer
 * object. Hovering an officer reports its 1-based index to FireOfficerAnimation, which sets the
 * Animator's OfficerHighlighted value unless the officers are hidden or storylets cannot be
 * changed. XP and level changes pass through the CurrentXP and MaxXP setters and
 * LevelUpArrowShouldGlow into Redraw, which updates the dial and rebinds the avatar tooltip.
 */
using Priderel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Utility_Scripts;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Unity.Extensions.RX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Handlers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class OfficerHudPresenter : Presenter, IOfficerHudPresenter
    {
        [Inject]
        private IGameState _gameState;
        [Inject]
        private IStoryletController _storyletController;
        [Inject]
        private IRuntimeInputHandler _runtimeInputHandler;

        public Animator Animator;

        public RawImage AvatarImage;
        public Image LevelUpArrow;
        public Button CharProgArrowButton;
        public Button CharProgAvatarButton;

        public List<GameObject> OfficerObjects;

        public Image FirstOfficer;
        public Button FirstOfficerBtn;
        public Image Quartermaster;
        public Button QuartermasterBtn;
        public Image Signaller;
        public Button SignallerBtn;
        public Image ChiefEngineer;
        public Button ChiefEngineerBtn;
        public Image Mascot;
        public Button MascotBtn;

        public Sprite DefaultBG;

        public RotationOverPercent LevelXpPercent;

        public AudioClip ClickSFX;

        private string _characterName;

        private int _currentXp;
        private int _maxXp;
        private int _level;
        private int _pointsAvailable;

        public Dictionary<GameObject, int> _scaleQueue;

        Button IOfficerHudPresenter.CharProgArrowButton { get { return CharProgArrowButton; } }
        Button IOfficerHudPresenter.CharProgAvatarButton { get { return CharProgAvatarButton; } }

        private List<IDisposable> _disposables;

        /// <summary>
        /// Holds one hover flag per officer slot, indexed by officer index minus one; Init resets
        /// it to five false entries.
        /// </summary>
        private List<bool> _officerHoveStates = new List<bool>();
        private bool _officersHidden;

        /// <summary>
        /// Holds the last tooltip trigger returned by Redraw, which is completed when character
        /// progression triggers.
        /// </summary>
        private ObservableLongHoverTrigger _longHover;

        public void Init(Texture2D avatarImage, string characterName)
        {
            _officersHidden = false;
            _officerHoveStates = new List<bool>() { false, false, false, false, false };
            _characterName = characterName;
            _disposables = new List<IDisposable>();

            _scaleQueue = new Dictionary<GameObject, int>();

            if (avatarImage != null)
            {
                AvatarImage.texture = avatarImage;
            }

            // IndexOf returns the first match, so each object's index is its list position plus
            // one; these indices address _officerHoveStates, which Init sizes for five.
            OfficerObjects.ForEach(x => SetupOfficer(x, OfficerObjects.IndexOf(x) + 1));

            CharProgAvatarButton.onClick.AddListener(() =>
            {
                ServiceLocator.AudioController.PlaySelectSfx(ClickSFX);
            });
            CharProgArrowButton.onClick.AddListener(() =>
           {
               ServiceLocator.AudioController.PlaySelectSfx(ClickSFX);
           });

            // Registers the avatar button as the input handler's right object, the counterpart of
            // the notifier's SetLeftObj call.
            _runtimeInputHandler.SetRightObj(CharProgAvatarButton.gameObject);

            // Hooks InCharacterProgression to EnsureTooltipDoesntReappear, which completes the
            // most recent avatar tooltip held in _longHover.
            _gameState.InCharacterProgression.BindSingleTrigger(EnsureTooltipDoesntReappear);
        }

        private void EnsureTooltipDoesntReappear()
        {
            if (_longHover != null)
            {
                _longHover.CompleteTooltip();
            }
        }

        public void AssignOfficer(Sprite image, string slotCategoryCategory, int storyletId)
        {
            // Each of the five recognised slot category strings selects one image and button; any
            // other string leaves the HUD unchanged.
            switch (slotCategoryCategory)
            {
                case "大副":
                    FirstOfficer.sprite = image;
                    // The listener added here stays until ClearOfficer removes every listener on
                    // this button, so each assignment to a slot adds one more listener.
                    FirstOfficerBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    FirstOfficer.enabled = true;
                    break;
                case "军需官":
                    Quartermaster.sprite = image;
                    QuartermasterBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    Quartermaster.enabled = true;
                    break;
                case "信号员":
                    Signaller.sprite = image;
                    SignallerBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    Signaller.enabled = true;
                    break;
                case "总工程师":
                    ChiefEngineer.sprite = image;
                    ChiefEngineerBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    ChiefEngineer.enabled = true;
                    break;
                case "吉祥物":
                    Mascot.sprite = image;
                    MascotBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    Mascot.enabled = true;
                    break;
            }
        }


        public void ClearOfficer(string slotCategoryCategory)
        {
            // Mirrors AssignOfficer for the matching slot: it clears the sprite, drops all click
            // listeners and disables the image.
            switch (slotCategoryCategory)
            {
                case "大副":
                    FirstOfficer.sprite = null;
                    FirstOfficerBtn.onClick.RemoveAllListeners();
                    FirstOfficer.enabled = false;
                    break;
                case "军需官":
                    Quartermaster.sprite = null;
                    QuartermasterBtn.onClick.RemoveAllListeners();
                    Quartermaster.enabled = false;
                    break;
                case "信号员":
                    Signaller.sprite = null;
                    SignallerBtn.onClick.RemoveAllListeners();
                    Signaller.enabled = false;
                    break;
                case "总工程师":
                    ChiefEngineer.sprite = null;
                    ChiefEngineerBtn.onClick.RemoveAllListeners();
                    ChiefEngineer.enabled = false;
                    break;
                case "吉祥物":
                    Mascot.sprite = null;
                    MascotBtn.onClick.RemoveAllListeners();
                    Mascot.enabled = false;
                    break;
            }
        }

        private void DummyAction()
        {

        }

        private void OpenStorylet(int storyletId)
        {
            // Ids of zero or below are ignored, so a slot assigned with such an id shows its image
            // but opens nothing when clicked.
            if (storyletId > 0)
            {
                _storyletController.GoToIn(storyletId);
            }
        }

        private void SetupOfficer(GameObject gameObject, int index)
        {
            // Each officer object gets a new long-hover trigger; both of its subscriptions go into
            // _disposables, so Dispose ends them.
            var longhover = gameObject.AddComponent<ObservableLongHoverTrigger>();
            longhover.IntervalSecond = 0.1f;
            longhover.ExitIntervalSecond = 0.35f;

            this._disposables.Add(longhover.OnLongHoverEnterAsObservable().
                Subscribe(x =>
                          {
                              FireOfficerAnimation(index, true);
                          }));

            this._disposables.Add(longhover.OnLongHoverExitAsObservable().
              Subscribe(x =>
                        {
                            FireOfficerAnimation(index, false);
                        }));
        }

        public void OfficerToggle(IOfficerHudPresenter pres, bool hide)
        {
            // Setting _officersHidden first means hover events arriving afterwards are dropped by
            // FireOfficerAnimation until the officers are shown again.
            if (hide)
            {
                _officersHidden = true;
                CollapseOfficerAnimation(pres);
            }
            else
            {
                // pres may be null, in which case only the hidden flag changes.
                if (pres != null)
                {
                    pres.Trans.gameObject.SetActive(true);
                }
                _officersHidden = false;
            }
        }

        private void CollapseOfficerAnimation(IOfficerHudPresenter pres)
        {
            // Every hover flag is cleared so that a later exit event finds no officer hovered and
            // can reset the highlight.
            for (var i = 0; i < _officerHoveStates.Count; i++)
            {
                _officerHoveStates[i] = false;
            }

            Animator.SetInteger("OfficerHighlighted", 0);

            if (pres != null)
            {
                pres.Trans.gameObject.SetActive(false);
            }
        }

        private void FireOfficerAnimation(int index, bool activate)
        {
            // While the officers are hidden, hover events are dropped entirely, including their
            // flags.
            if (_officersHidden) return;

            // ReSharper disable once PossibleNullReferenceException
            _officerHoveStates[index - 1] = activate;

            // if we are not (cannot) change storylet then don't do anything
            if (!_gameState.CannotChangeStorylet.Value)
            {
                // An enter always highlights that officer, but an exit resets the highlight to 0
                // only when no officer is still hovered. For example, if officer 3 is entered and
                // officer 2's exit arrives afterwards, the flags are false, false, true, false,
                // false and the highlight stays at 3. The flag is recorded even while storylets
                // cannot be changed.
                if ((!activate && _officerHoveStates.All(x => x == false)) || activate)
                {
                    Animator.SetInteger("OfficerHighlighted", activate ? index : 0);
                }
            }
        }

        private void ForceOfficerClose(int index, bool activate)
        {
            _officerHoveStates[index - 1] = activate;
            Animator.SetInteger("OfficerHighlighted", 0);
        }

        public void LevelUpArrowShouldGlow(bool shouldGlow, int pointsAvailable, int level)
        {
            _level = level;
            _pointsAvailable = pointsAvailable;
            // The Animator's PointAvailable parameter is 1 to make the arrow glow and 0 otherwise.
            Animator.SetInteger("PointAvailable", shouldGlow ? 1 : 0);
            Redraw();
        }

        public void CurrentExpChanged(int currentXp, int nextLevelXpRequired)
        {
            // Each setter calls Redraw, so this runs Redraw twice, the first time with the new XP
            // but the old maximum.
            CurrentXP = currentXp;
            MaxXP = nextLevelXpRequired;
        }

        private void Redraw()
        {
            // A zero maximum would divide by zero, so nothing is drawn until MaxXP is nonzero, and
            // the tooltip keeps its previous text.
            if (MaxXP == 0) return;
            // For example, 150 of 600 XP gives 0.25; assigning Percent directly makes the dial
            // jump there on its next Update rather than tween.
            LevelXpPercent.Percent = (float)CurrentXP / (float)(MaxXP);
            // The tooltip is rebound on every redraw with the level, XP and points; with points
            // above zero it invites spending them, otherwise it points to the Facets view.
            _longHover = Tooltip.BindReturnObservable(CharProgAvatarButton.gameObject, _characterName, "Level: " + _level + "\n" + "Experience: " +
                                                                         CurrentXP + "/" + MaxXP + "\nCharacter Points: " + _pointsAvailable +
                                                                         (_pointsAvailable > 0 ? "\n\n<b><i>Click to spend Character Points</i></b>" : "\n\n<b><i>Click to view Facets</i></b>"));
        }

        public int CurrentXP
        {
            get { return _currentXp; }
            set
            {
                _currentXp = value;
                Redraw();
            }
        }

        public int MaxXP
        {
            get { return _maxXp; }
            set
            {
                _maxXp = value;
                Redraw();
            }
        }

        public override void Dispose()
        {
            // Ends the hover subscriptions created by SetupOfficer before the object is destroyed.
            this._disposables.ForEach(x => x.Dispose());
            GameObject.Destroy(gameObject);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/OfficerHUD"; } }
    }
}
