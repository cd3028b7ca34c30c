/*
 * Builds and animates the end-of-life legacy screen that shows what a successor inherits from the
 * current character, then hands the new legacy character to the title screen controller. Show
 * first asks the legacy service to create the legacy character, then fills the presenter with the
 * ship diagram, equipment, affiliation gifts, money, chart, experience and heirlooms. Each reveal
 * is queued through SetupTween with an order number, and a step of 2 seconds per order staggers
 * them into a timeline. The first button press skips that timeline to its end, and a later press
 * crossfades into character creation. CreationScene swaps the loaded scenes before calling Show,
 * and Hide only tears down the fullscreen panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.UI.Presenters.Legacy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class LegacyScreenController : Controller, ILegacyScreenController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IPresenterFactory<IFullscreenPanelPresenter> _fullscreenFactory;
        private readonly IPresenterFactory<ILegacyPresenter> _legacyPresenterFactory;
        private readonly IPresenterFactory<ILocoPresenter> _locoPresenterFactory;
        private readonly IPresenterFactory<IEquipmentSlotPresenter> _equipmentSlotPresenterFactory;
        private readonly IPresenterFactory<IEquipmentPresenter> _equipmentPresenterFactory;
        private readonly IPresenterFactory<IThingPossessionPresenter> _statusPresenterFactory;
        private readonly IAffiliationQualitiesLibrary _affiliationQualitiesLibrary;
        private readonly ILegacyService _legacyService;
        private readonly ISFXService _sfxService;
        private readonly IMusicService _musicService;
        private readonly ITitleScreenController _titleScreenController;
        private readonly IPlayerShipService _playerShipService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IStoryFormatter _storyFormatter;

        private ILegacyPresenter _legacyPresenter;
        private bool _currentlyDisplayed;
        private IFullscreenPanelPresenter _fullscreenPanelPresenter;
        private ILocoPresenter _locoPresenter;
        private GameObject _originalMessageGameObject;
        private GameObject _originalMessageGameObjectRight;
        /// <summary>
        /// Sequences started by SetupTween and not yet cleared; ButtonPressed reads this list to
        /// decide whether a press skips the animation or moves on.
        /// </summary>
        private List<IDisposable> _disposables;

        private readonly float TweenPeriod = 2f;
        private readonly float TweenDelay = 2f;
        private readonly float ScrollPeriod = 1f;

        const string CREATION_SCREEN = "CharacterCreation";
        private const string DEFAULT_SHIP_DIAGRAM = "defaultship";

        public Sprite CrossSprite;

        private int _textCount;
        private List<DG.Tweening.Sequence> _sequences = new List<DG.Tweening.Sequence>();

        public LegacyScreenController(IGameState gameState, ICharacterService charService, IWellKnownQualityProvider wellKnownQualityProvider,
            IPresenterFactory<IFullscreenPanelPresenter> fullscreenFactory, IPresenterFactory<ILegacyPresenter> legacyPresenterFactory,
            IPresenterFactory<ILocoPresenter> locoPresenterFactory, IPresenterFactory<IEquipmentSlotPresenter> equipmentSlotPresenterFactory,
            IPresenterFactory<IEquipmentPresenter> equipmentPresenterFactory, IPresenterFactory<IThingPossessionPresenter> statusPresenterFactory,
            IAffiliationQualitiesLibrary affiliationQualitiesLibrary, ILegacyService legacyService, ISFXService sfxService, IMusicService musicService,
            ICharacterCreationController characterCreationController, ITitleScreenController titleScreenController, IPlayerShipService playerShipService,
            IRuntimeInputHandler runtimeInputHandler, IStoryFormatter storyFormatter)
        {
            _gameState = gameState;
            _characterService = charService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _fullscreenFactory = fullscreenFactory;
            _legacyPresenterFactory = legacyPresenterFactory;
            _locoPresenterFactory = locoPresenterFactory;
            _equipmentSlotPresenterFactory = equipmentSlotPresenterFactory;
            _equipmentPresenterFactory = equipmentPresenterFactory;
            _statusPresenterFactory = statusPresenterFactory;
            _affiliationQualitiesLibrary = affiliationQualitiesLibrary;
            _legacyService = legacyService;
            _sfxService = sfxService;
            _musicService = musicService;
            _titleScreenController = titleScreenController;
            _playerShipService = playerShipService;
            _runtimeInputHandler = runtimeInputHandler;
            _storyFormatter = storyFormatter;
        }

        /// <summary>
        /// Toggle always opens the defeat variant, because Show gets victory=false.
        /// </summary>
        public void Toggle() {
            if (_currentlyDisplayed) {
                Hide();
                return;
            }

            Show(false);
        }

        /// <summary>
        /// Delays the tween by order * TweenDelay seconds inside its own sequence: order 0 starts
        /// at once and order 3 starts after 6s. SetUpdate(..., true) on both makes them ignore
        /// Time.timeScale, so they still play while the game is paused. A null tween, which TweenTo
        /// returns when no scroll is needed, is ignored.
        /// </summary>
        public void SetupTween(Tweener tween, int order) {
            if (tween == null) {
                return;
            }

            tween.SetUpdate(UpdateType.Normal, true);

            var seq = DOTween.Sequence();
            seq.SetUpdate(UpdateType.Normal, true);
            _sequences.Add(seq);
            // The interval goes in before the tween, so tweens with the same order start together,
            // however many are queued.
            seq.AppendInterval(order * TweenDelay);
            seq.Append(tween);
        }

        public void AddText(string text, int order) {
            // Clones the hidden template captured in Show. The clone starts transparent and is
            // activated here, while the template itself stays inactive.
            var newText = UnityEngine.Object.Instantiate(_originalMessageGameObject, _legacyPresenter.LeftTextContent);
            var canvasGroup = newText.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            SetupTween(canvasGroup.DOFade(1, TweenPeriod), order);
            newText.GetComponent<Candlelight.UI.HyperText>().text = text;
            newText.SetActive(true);
            // Scrolls the left column so the new line comes into view at the same moment its fade
            // starts.
            SetupTween(_legacyPresenter.LeftChromelessScrollRect.TweenTo(newText.GetComponent<RectTransform>(), ScrollPeriod), order);
        }

        public void AddTextRight(string text, int order) {
            var newText = UnityEngine.Object.Instantiate(_originalMessageGameObjectRight, _legacyPresenter.RightTextContent);
            var canvasGroup = newText.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            SetupTween(canvasGroup.DOFade(1, TweenPeriod), order);
            // Unlike AddText, the scroll tween is built before the text is set and the clone is
            // activated, so TweenTo measures the clone as cloned from the template.
            SetupTween(_legacyPresenter.RightChromelessScrollRect.TweenTo(newText.GetComponent<RectTransform>(), ScrollPeriod), order);
            newText.GetComponent<Candlelight.UI.HyperText>().text = text;
            newText.SetActive(true);
        }

        /// <summary>
        /// Two-stage button: while any queued sequence is still playing, a press jumps every
        /// sequence to its final state and clears the list. The next press finds nothing playing
        /// and leaves the screen. If the whole timeline has already finished, the first press
        /// leaves at once.
        /// </summary>
        private void ButtonPressed() {
            if (_sequences.Any(x=>x.IsPlaying())) {
                foreach (var sequence in _sequences) {
                    DG.Tweening.TweenExtensions.Complete(sequence);
                }
                _sequences.Clear();
                // Sets the same label that the final tween in Show would have written, because
                // skipping the animation may complete it early.
                _legacyPresenter.ButtonText.text = "继续";
                _runtimeInputHandler.SetFirstSelected(_legacyPresenter.LegacyButton.gameObject);
                _runtimeInputHandler.SetBackAction(null);
                return;    
            }


            // ContinueToCharacterCreation runs under cover of the crossfade, so the presenters are
            // destroyed while the screen is faded.
            Director.Crossfade(FadeTimes.Medium, ContinueToCharacterCreation);
            
        }

        /// <summary>
        /// Destroys both presenters before the handover, so nothing from this screen stays on the
        /// Creation canvas.
        /// </summary>
        private void ContinueToCharacterCreation() {
            _legacyPresenter.Destroy();
            _fullscreenPanelPresenter.Destroy();
            _titleScreenController.CreateNewGameFromLegacyScreen(_legacyService.LegacyCharacter);
        }

        /// <summary>
        /// victory picks between the donate-to-successor wording and the reclaimed-after-death
        /// wording, and only a defeat plays the interrupting defeat track. Reveal orders: 0 for the
        /// ship and first line, 1 for equipment, 2 for a cross-out. After that, count advances once
        /// per affiliation that has gifts and once each for money, chart and experience. With no
        /// lost fixture and one gifting affiliation: affiliation at 1, money at 2, chart at 3,
        /// experience at 4, and heirlooms plus the button label at 5, which is 10 seconds in.
        /// </summary>
        public void Show(bool victory=false) {
            if (victory == false) {
                _musicService.PlayInterrupt(_musicService.TrackListing.Defeat, true);
            }
            // Must come before the Calculate* calls below and before ContinueToCharacterCreation,
            // which hands LegacyService.LegacyCharacter to the title screen.
            _legacyService.CreateNewLegacyCharacter(_characterService.GetMostRecentSave(), _characterService.CurrentCharacter);

            _fullscreenPanelPresenter = _fullscreenFactory.Create(Director.Creation);
            _legacyPresenter = _legacyPresenterFactory.Create(Director.Creation);
            _currentlyDisplayed = true;
            // The background image is shown only on victory.
            _legacyPresenter.BackgroundImage.gameObject.SetActive(victory);
            _legacyPresenter.LeftTitle.text = victory ? "Your legacy" : "Not all is lost";
            _legacyPresenter.MainCanvasGroup.alpha = 0;
            _legacyPresenter.MainCanvasGroup.DOFade(1, 2).SetUpdate(UpdateType.Normal, true);

            _legacyPresenter.LegacyButton.onClick.AddListener(ButtonPressed);
            _runtimeInputHandler.SetFirstSelected(_legacyPresenter.LegacyButton.gameObject);
            _runtimeInputHandler.SetBackAction(null);
            var nav = _legacyPresenter.LegacyButton.navigation;
            // With navigation off, controller or keyboard input cannot move selection away from
            // the single button.
            nav.mode = Navigation.Mode.None;
            _legacyPresenter.LegacyButton.navigation = nav;
            
            // The presenter's message objects act as templates for AddText and AddTextRight. They
            // are hidden so only the clones appear.
            _originalMessageGameObject = _legacyPresenter.LeftMessage;
            _originalMessageGameObject.SetActive(false);
            _originalMessageGameObjectRight = _legacyPresenter.RightMessage;
            _originalMessageGameObjectRight.SetActive(false);
            var equippedQuality = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());

            _locoPresenter = _locoPresenterFactory.Create(_legacyPresenter.ShipContent, DEFAULT_SHIP_DIAGRAM);
            // The diagram prefab is fixed, and the blueprint comes from whichever locomotive
            // quality is equipped.
            _locoPresenter.Blueprint = _playerShipService.ReturnShipBlueprint(equippedQuality.QualityId);

            var newShipCanvasGroup = _legacyPresenter.ShipContent.GetComponent<CanvasGroup>();
            newShipCanvasGroup.alpha = 0;
            SetupTween(newShipCanvasGroup.DOFade(1, TweenPeriod), 0);
            AddText(victory ? "You donate your " + equippedQuality.Name + " to your chosen successor. You hope they can handle it" : "They managed to reclaim " + equippedQuality.Name, 0);
            
            // Next free reveal order after the opening step. It starts at 1 because order 0 is the
            // ship and first line.
            var count = 1;
            
            //Find Loco Fixtures that your successor did not inherit and add a crossout sprite
            // Returns the single slot whose fixture is lost, or null. The negated flag is passed
            // when the captain was defeated.
            var crossOut = _legacyService.CalculateNewEquipment(_characterService.CurrentCharacter, !victory);

          
            // Builds a slot presenter for every available slot, even empty ones. Equipment appears
            // only in filled slots, and all equipment fades in together at order 1.
            for (int i = 0; i < _characterService.CurrentCharacter.AvailableSlots.Count; i++) {
                var availableSlot = _characterService.CurrentCharacter.AvailableSlots[i];
                var slot = _equipmentSlotPresenterFactory.Create(_locoPresenter.GetSlotRect(availableSlot.Category, availableSlot.Type));
                slot.Init(availableSlot, false);
                if (availableSlot.EquippedItem != null) {
                    var newEquipment = _equipmentPresenterFactory.Create(slot.QualityContainer);
                    newEquipment.Init(availableSlot.EquippedItem, _characterService.GetQuality(availableSlot.EquippedItem.AssociatedQuality), false);
                    var newEquipmentCanvasGroup = newEquipment.Trans.gameObject.AddComponent<CanvasGroup>();
                    newEquipmentCanvasGroup.alpha = 0;
                    SetupTween(newEquipmentCanvasGroup.DOFade(1, TweenPeriod), 1);
                }

                // The cross-out image is hidden again on every pass, so it stays invisible unless
                // a slot matches below.
                var crossOutImage = _legacyPresenter.CrossOutTransform.GetComponent<Image>();
                var col = crossOutImage.color;
                col.a = 0;
                crossOutImage.color = col;
                
                if (crossOut != null && availableSlot == crossOut) {
                        // There is one shared cross-out transform, so it is moved under the lost
                        // slot and centred on it. Its text uses order 1, while the cross appears
                        // one step later, at order 2.
                        _legacyPresenter.CrossOutTransform.parent = slot.Trans;
                        _legacyPresenter.CrossOutTransform.localPosition = Vector3.zero;
                        SetupTween(crossOutImage.DOFade(1, TweenPeriod), 2);
                        AddText("Though most fixtures were reclaimed, the " + availableSlot.EquippedItem.AssociatedQuality.Name + " was unfortunately lost", 1);
                        count++;
                    }

            }

            //Find other inheritance:
            var affiliationQualities = _affiliationQualitiesLibrary.GetAffiliationQualities();
            // Each affiliation that yields gifts gets a quote and its boxes at the same order,
            // then claims one step. Affiliations with an empty list take no time in the timeline.
            foreach (var affliqual in affiliationQualities) {
                var list = _legacyService.CalculateInheritanceForAff(_characterService.CurrentCharacter, affliqual);
                if (list.Count > 0) {
                    AddText(victory ? affliqual.AffiliationVictoryGiftQuote : affliqual.AffiliationInheritenceQuote, count);
                    foreach (var possessionPresentation in list) {
                        var newQualityBox = _statusPresenterFactory.Create(_legacyPresenter.QualityContent);
                        newQualityBox.Init(possessionPresentation, false);
                        var newAffiliationBoxCanvasGroup = newQualityBox.Trans.gameObject.AddComponent<CanvasGroup>();
                        newAffiliationBoxCanvasGroup.alpha = 0;
                        SetupTween(newAffiliationBoxCanvasGroup.DOFade(1, TweenPeriod), count);
                    }
                    count++;
                }
                
            }
            
            // Money, chart and experience each pair a left-hand line with a right-hand value at
            // the same order, and each takes one step.
            AddText(!victory ? "The bank, after funeral expenses, passed on what was left from their estate." : "After subtracting their fee, Hallidges Bank arranges for your successors inheritance", count);
            AddTextRight(_legacyService.CalculateMoneyInherited(_characterService.CurrentCharacter), count);
            count++;

            AddText(victory ? "You donate your - now slightly faded - chart." : "Though Possibly Inaccurate, a copy of your predecessor's chart was discovered.", count);
            AddTextRight("You have gained a partial chart", count);
            count++;
            
            AddText(victory ? "With your assistance, your successor will start out stronger and wiser than you did. Perhaps one day they will even surpass you." : "When all this is done, you will be a wiser person then the previous captain started out as.", count);
            AddTextRight(_legacyService.CalculateExpEarned(_characterService.CurrentCharacter), count);
            count++;


            // Heirlooms are chosen by matching the quality tag against this exact string.
            var heirlooms = _characterService.CurrentCharacter.QualitiesPossessedDictionary().Where(x => x.Key.Tag == "Hierloom");

            // The heading appears only when at least one heirloom exists, but the boxes share its
            // order either way.
            if (heirlooms.IsEmpty() == false) {
                AddText(victory ? "You donate your heirloom as a reminder of all you have achieved." : "You receive the hierlooms of you predecessor", count);
            }
            foreach (var heirloomPossession in heirlooms) {
                var newHeirloomBox = _statusPresenterFactory.Create(_legacyPresenter.QualityContent);
                var presentation = new PossessionPresentation(heirloomPossession.Value, null, _storyFormatter);
                newHeirloomBox.Init(presentation, false);
                var newHeirloomBoxCanvasGroup = newHeirloomBox.Trans.gameObject.AddComponent<CanvasGroup>();
                newHeirloomBoxCanvasGroup.alpha = 0;
                SetupTween(newHeirloomBoxCanvasGroup.DOFade(1, TweenPeriod), count);
            }
        
            // A zero-length text tween at the final order swaps the button label when the last
            // reveal begins. This marks the point where a press stops skipping.
            SetupTween(_legacyPresenter.ButtonText.DOText("继续", 0), count);
        }

        /// <summary>
        /// Collects every loaded scene except the one named "UI" before the creation scene starts
        /// loading, so the new scene is never in the unload list. Time.timeScale is reset because
        /// it may still be 0 from a pause. Game-state properties are rebuilt while
        /// ReturningToTitleScreen is true, and the flag is lowered before Show builds the legacy
        /// screen.
        /// </summary>
        public void CreationScene(bool victory=false) {
            _sfxService.StopAtmosphere(1);
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
            var numScenes = SceneManager.sceneCount;
            var removeScene = new List<Scene>();
            for (var i = 0; i < numScenes; i++) {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI") {
                    removeScene.Add(scene);
                }
            }

            SceneManager.LoadSceneAsync(CREATION_SCREEN, LoadSceneMode.Additive);
            
            removeScene.ForEach(x => {SceneManager.UnloadSceneAsync(x);});
            Time.timeScale = 1;
            _gameState.InitGameStateReactiveProperties();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);
            Show(victory);
        }

        /// <summary>
        /// Destroys only the fullscreen panel, then unpauses the game through the reactive
        /// GamePaused value.
        /// </summary>
        public void Hide() {
            _fullscreenPanelPresenter.Destroy();
            _currentlyDisplayed = false;
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }
    }
}
