/*
 * Drives the avatar-building panel of character creation: six cycler fields, one per face or
 * outfit layer, each swap a sprite on a matching renderer, while a name field and a title cycler
 * supply the captain's name and title level. Init must run first: it stores the piece data and
 * titles, builds the cyclers under FeaturesContainer and wires explicit controller navigation
 * between them. HandleActivation runs when the panel is shown and adds the links that lead down to
 * the button it is given. Random and RandomNameAndTitle pick values through the injected random
 * utility, and CharacterName and TitleLevel read the result back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterFacePresenter : Presenter, ICharacterFacePresenter
    {
        [Zenject.Inject] private readonly IPresenterFactory<ICyclerField> _cyclerFactory;
        [Zenject.Inject] private readonly IRandomUtility _randomUtility;
        [Zenject.Inject] private readonly Game.Handlers.IRuntimeInputHandler _runtimeInputHandler;

        /// <summary>
        /// Each piece pairs Options, the sprites its cycler steps through, with Sprite, the
        /// renderer that shows the choice. Null entries in Options are allowed and are listed as
        /// "None".
        /// </summary>
        private AvatarPieceData _chin;
        private AvatarPieceData _nose;
        private AvatarPieceData _hair;
        private AvatarPieceData _brow;
        private AvatarPieceData _hat;
        private AvatarPieceData _outfit;
        /// <summary>
        /// Maps each title shown in TitleCycler to the level that TitleLevel returns. Its key order
        /// is also the cycler's value order.
        /// </summary>
        private Dictionary<string, int> _titles;

        /// <summary>
        /// Callback stored by Init that fills the Name text. UpdateName calls it only when it is
        /// set.
        /// </summary>
        private Action<HyperText> _updateName;
        private ICyclerField _hairSelect;
        private ICyclerField _hatSelect;
        private ICyclerField _browSelect;
        private ICyclerField _noseSelect;
        private ICyclerField _chinSelect;
        private ICyclerField _outfitSelect;
        private ICharacterCreationPresenter _characterCreationPresenter;

        public GameObject FeaturesContainer;
        public HyperText ButtonText;

        public Button RandomAvatar;

        
        public HyperText Name;
        public Button RandomButton;
        public InputField InputField;
        public Generic.Forms.CyclerField TitleCycler;

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/CharacterCreation/CharacterFace";
            }
        }

        /// <summary>
        /// Surname pool for RandomName. A new array is built on each read.
        /// </summary>
        private IEnumerable<string> Names
        {
            get
            {
                return new[]
                {
                    "Fulchard", "Smythe", "Singh", "Williams", "Walker",
                    "Edwards", "Patel", "Clarke", "Griffiths", "Shaw",
                    "Watson", "McCreary", "McDonald", "Wood", "Lewis",
                    "Brown", "Hughes", "Evans", "Harris", "Martin",
                    "Morris", "Devitt", "Urwin", "Kenwood", "Gunn",
                    "Monty", "Shore", "Whitlock", "Whipple", "Wong",
                    "Lau", "Woo", "Ali", "Harrison", "Bailey",
                    "Welton", "Arendt", "Senior", "Flynn", "Aherne",
                    "Minerva", "Boyle", "Burke", "Connelly", "Flannigan",
                    "Macbride", "Madigan", "穆罗伊", "Murphy", "O'Connor",
                    "Campbell", "Abernathy", "Alderdice", "Bell", "Carrington",
                    "Covington", "Donaldson", "Forsyth", "Hobkirk", "Galliland",
                    "McAdam", "McClennan"
                };
            }
        }

        public string Avatar { get; private set; }

        private List<IDropdownField> _presenters = new List<IDropdownField>();
        GameObject ICharacterFacePresenter.FeaturesContainer
        {
            get { return FeaturesContainer; }
        }

        /// <summary>
        /// Clears every existing listener first, so calling this again replaces the random-avatar
        /// action instead of stacking a second one.
        /// </summary>
        public void SetButton(Action onClick)
        {
            RandomAvatar.onClick.RemoveAllListeners();
            RandomAvatar.SetOnClick(onClick);
        }

        /// <summary>
        /// For each layer this picks an index, sets the sprite directly and then moves the cycler
        /// to match. The direct assignment is needed because UpdateValueIndex only changes the
        /// cycler's index and label and fires no change callback. Without it the renderer would
        /// keep the old sprite.
        /// </summary>
        public void Random()
        {
            var randomSet = _randomUtility.WithinRange(0, _hair.Options.Length - 1);
            AssignSprite(_hair.Options[randomSet], _hair.Sprite);
            _hairSelect.UpdateValueIndex(randomSet);

            randomSet = _randomUtility.WithinRange(0, _hat.Options.Length - 1);
            AssignSprite(_hat.Options[randomSet], _hat.Sprite);
            _hatSelect.UpdateValueIndex(randomSet);

            randomSet = _randomUtility.WithinRange(0, _brow.Options.Length - 1);
            AssignSprite(_brow.Options[randomSet], _brow.Sprite);
            _browSelect.UpdateValueIndex(randomSet);

            randomSet = _randomUtility.WithinRange(0, _nose.Options.Length - 1);
            AssignSprite(_nose.Options[randomSet], _nose.Sprite);
            _noseSelect.UpdateValueIndex(randomSet);

            randomSet = _randomUtility.WithinRange(0, _chin.Options.Length - 1);
            AssignSprite(_chin.Options[randomSet], _chin.Sprite);
            _chinSelect.UpdateValueIndex(randomSet);

            randomSet = _randomUtility.WithinRange(0, _outfit.Options.Length - 1);
            AssignSprite(_outfit.Options[randomSet], _outfit.Sprite);
            _outfitSelect.UpdateValueIndex(randomSet);
        }

        public void RandomNameAndTitle()
        {
            RandomName();
            RandomTitle();
        }

        private void RandomName()
        {
            // RandomTake chooses from a fresh list copy of Names, and the pick overwrites whatever
            // the player typed.
            var name = _randomUtility.RandomTake(Names.ToList());
            InputField.text = name;
        }

        private void RandomTitle()
        {
            // Moves the title cycler through UpdateValueIndex, which updates its label but invokes
            // no callback. TitleLevel later reads that label back as a key.
            TitleCycler.UpdateValueIndex(_randomUtility.RandomInt(_titles.Keys.Count - 1));
        }
        
        /// <summary>
        /// Runs the stored name callback against Name, then points first selection at the hair
        /// cycler's own object.
        /// </summary>
        public void UpdateName()
        {
            if (_updateName != null)
            {
                _updateName(Name);
            }
            _runtimeInputHandler.SetFirstSelected(_hairSelect.Trans.gameObject);
        }

        #region Background Methods
        /// <summary>
        /// The random-avatar binding comes from Init, so randomBtn is used here only for the late
        /// navigation links. The call after UpdateName targets the hair cycler's right arrow rather
        /// than the cycler object that UpdateName named.
        /// </summary>
        public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            UpdateName();
            _runtimeInputHandler.SetFirstSelected(_hairSelect.RightSelectedObject.gameObject);
            _runtimeInputHandler.SetBackAction(DummyBackMethod);

            // Clears and hides the shared description text of the creation presenter. That
            // presenter must have been supplied by Init.
            _characterCreationPresenter.PanelDescription.text = string.Empty;
            _characterCreationPresenter.PanelDescription.gameObject.SetActive(false);

            SetupLateNav(randomBtn);
        }

        /// <summary>
        /// Registered as the back action, and it registers itself again each time it runs. When the
        /// name input has focus, back moves selection to the random-name button.
        /// </summary>
        private void DummyBackMethod()
        {
            _runtimeInputHandler.SetBackAction(DummyBackMethod);

            if (EventSystem.current.currentSelectedGameObject == InputField.gameObject)
            {
                _runtimeInputHandler.SetSelected(RandomButton.gameObject);
            }
        }

        void AssignSprite(Sprite spriteToAssign, SpriteRenderer targetSprite)
        {
            targetSprite.sprite = spriteToAssign;
        }

        #endregion 

        #region Initialisation

        public void Init(
            AvatarPieceData hair,
            AvatarPieceData hat,
            AvatarPieceData brow,
            AvatarPieceData nose,
            AvatarPieceData chin,
            AvatarPieceData outfit,
            Action<HyperText> updateName,
            Dictionary<string, int> titles, ICharacterCreationPresenter characterPres)
        {
            _characterCreationPresenter = characterPres;
            _titles = titles;

            // Title keys become the cycler values in dictionary order, starting at index 0, with
            // no change callback.
            TitleCycler.Init(string.Empty, _titles.Keys.ToArray(), 0, null);

            // Listeners are added here without RemoveAllListeners, so each Init call adds another
            // handler to RandomButton.
            RandomButton.onClick.AddListener(() => { RandomNameAndTitle(); } );
            _hair = hair;
            _hat = hat;
            _brow = brow;
            _nose = nose;
            _chin = chin;
            _outfit = outfit;

            _updateName = updateName;


            ButtonText.text = "随机角色";
            SetButton(() => { Random(); });

            // The cyclers are created as children of FeaturesContainer in the order hair, hat,
            // brow, nose, chin, outfit, and the up/down links below follow that same order. Each
            // callback maps the chosen index straight into Options.
            _hairSelect = _cyclerFactory.Create(FeaturesContainer);
           _hairSelect.Init("发型", CreateList(_hair.Options, "头发"), 0, UpdateHair);
           _hatSelect = _cyclerFactory.Create(FeaturesContainer);
           _hatSelect.Init("帽子", CreateList(_hat.Options, "帽子"), 0, UpdateHat);
           _browSelect = _cyclerFactory.Create(FeaturesContainer);
           _browSelect.Init("眉毛", CreateList(_brow.Options, "眉毛"), 0, UpdateBrow);
           _noseSelect = _cyclerFactory.Create(FeaturesContainer);
           _noseSelect.Init("鼻子", CreateList(_nose.Options, "鼻子"), 0, UpdateNose);
           _chinSelect = _cyclerFactory.Create(FeaturesContainer);
           _chinSelect.Init("下巴", CreateList(_chin.Options, "下巴"), 0, UpdateChin);
           _outfitSelect = _cyclerFactory.Create(FeaturesContainer);
           _outfitSelect.Init("服装", CreateList(_outfit.Options, "服装"), 0, UpdateOutfit);

            // These calls build a vertical ladder. Left arrows link up and down to left arrows,
            // right arrows link to right arrows, and each row's two arrows link to each other.
            // Example: the hat's right arrow goes up to the hair's right arrow, down to the brow's
            // right arrow and left to the hat's left arrow. A null argument leaves that direction
            // as SetupNav found it.
            SetupNav(_hairSelect.LeftSelectedObject, null, _hatSelect.LeftSelectedObject, _hairSelect.RightSelectedObject, null);
            SetupNav(_hairSelect.RightSelectedObject, null, _hatSelect.RightSelectedObject, null, _hairSelect.LeftSelectedObject);

            SetupNav(_hatSelect.LeftSelectedObject, _hairSelect.LeftSelectedObject, _browSelect.LeftSelectedObject, _hatSelect.RightSelectedObject, null);
            SetupNav(_hatSelect.RightSelectedObject, _hairSelect.RightSelectedObject, _browSelect.RightSelectedObject, null, _hatSelect.LeftSelectedObject);

            SetupNav(_browSelect.LeftSelectedObject, _hatSelect.LeftSelectedObject, _noseSelect.LeftSelectedObject, _browSelect.RightSelectedObject, null);
            SetupNav(_browSelect.RightSelectedObject, _hatSelect.RightSelectedObject, _noseSelect.RightSelectedObject, null, _browSelect.LeftSelectedObject);

            SetupNav(_noseSelect.LeftSelectedObject, _browSelect.LeftSelectedObject, _chinSelect.LeftSelectedObject, _noseSelect.RightSelectedObject, null);
            SetupNav(_noseSelect.RightSelectedObject, _browSelect.RightSelectedObject, _chinSelect.RightSelectedObject, null, _noseSelect.LeftSelectedObject);

            SetupNav(_chinSelect.LeftSelectedObject, _noseSelect.LeftSelectedObject, _outfitSelect.LeftSelectedObject, _chinSelect.RightSelectedObject, null);
            SetupNav(_chinSelect.RightSelectedObject, _noseSelect.RightSelectedObject, _outfitSelect.RightSelectedObject, null, _chinSelect.LeftSelectedObject);

            // Both outfit arrows lead down to RandomAvatar. RandomAvatar leads up only to the
            // outfit left arrow and down to the title cycler.
            SetupNav(_outfitSelect.LeftSelectedObject, _chinSelect.LeftSelectedObject, RandomAvatar, _outfitSelect.RightSelectedObject, null);
            SetupNav(_outfitSelect.RightSelectedObject, _chinSelect.RightSelectedObject, RandomAvatar, null, _outfitSelect.LeftSelectedObject);

            SetupNav(RandomAvatar, _outfitSelect.LeftSelectedObject, TitleCycler.LeftArrow, null, null);

            // Left from the name field goes to the title's right arrow, whose right leads back here
            // (SetupLateNav).
            SetupNav(InputField, RandomAvatar, RandomButton, null, TitleCycler.RightArrow);
            

        }

        /// <summary>
        /// This runs at activation rather than in Init because the down target is the button passed
        /// to HandleActivation. Both title arrows and the random-name button lead down to it, and
        /// the title's right arrow leads right to the name field.
        /// </summary>
        private void SetupLateNav(Button downButton)
        {
            SetupNav(TitleCycler.LeftArrow, RandomAvatar, downButton, TitleCycler.RightArrow, null);
            SetupNav(TitleCycler.RightArrow, RandomAvatar, downButton, InputField, TitleCycler.LeftArrow);

            SetupNav(RandomButton, InputField, downButton, null, TitleCycler.RightArrow);
        }

        /// <summary>
        /// Navigation is a struct, so it is copied, edited and written back; editing the copy alone
        /// would change nothing. The mode is forced to Explicit so that the selectOn links are
        /// used. A null target keeps the existing link for that direction instead of clearing it.
        /// </summary>
        private void SetupNav(
            Selectable navFrom,
            Selectable navUpTo,
            Selectable navDownTo,
            Selectable navRightTo,
            Selectable navLeftTo
        )
        {
            var navigation = navFrom.navigation;

            if (navigation.mode != Navigation.Mode.Explicit)
            {
                navigation.mode = Navigation.Mode.Explicit;
            }

            if (navUpTo != null) { navigation.selectOnUp = navUpTo; }
            if (navDownTo != null) { navigation.selectOnDown = navDownTo; }
            if (navLeftTo != null) { navigation.selectOnLeft = navLeftTo; }
            if (navRightTo != null) { navigation.selectOnRight = navRightTo; }

            navFrom.navigation = navigation;
        }

        /// <summary>
        /// Builds the cycler labels. A null sprite becomes "None" and any other becomes the label
        /// plus a number. The number is i+1 until a null is seen and i afterwards, so numbering
        /// stays consecutive past one None. Example: [a, null, b] gives label 1, None, label 2, and
        /// [null, a, b] gives None, label 1, label 2.
        /// </summary>
        private string[] CreateList(Sprite[] sprites, string label)
        {
            var items = new List<string>();
            var noneFound = false;

            for (var i = 0; i < sprites.Count(); i++)
            {
                if (sprites[i] == null)
                {
                    items.Add("None");
                    noneFound = true;
                }
                else
                {
                    int itemInt = noneFound ? i : i + 1;
                    items.Add(label + " " + itemInt);
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Cycler callback. The index maps directly into Options, so the entries built by
        /// CreateList line up one to one with the sprites. A negative index clears the sprite.
        /// </summary>
        private void UpdateHair(int i)
        {
            _hair.Sprite.sprite = i < 0 ? null : _hair.Options[i];
        }

        private void UpdateHat(int i)
        {
            _hat.Sprite.sprite = i < 0 ? null : _hat.Options[i];
        }

        private void UpdateBrow(int i)
        {
            _brow.Sprite.sprite = i < 0 ? null : _brow.Options[i];
        }

        private void UpdateNose(int i)
        {
            _nose.Sprite.sprite = i < 0 ? null : _nose.Options[i];
        }

        private void UpdateChin(int i)
        {
            _chin.Sprite.sprite = i < 0 ? null : _chin.Options[i];
        }

        private void UpdateOutfit(int i)
        {
            _outfit.Sprite.sprite = i < 0 ? null : _outfit.Options[i];
        }
        #endregion

        /// <summary>
        /// Reads the live input text, so it holds whatever was last typed or set by RandomName.
        /// </summary>
        public string CharacterName
        {
            get { return InputField.text; }
        }

        /// <summary>
        /// Looks up the displayed title in _titles. Returns null when the title is empty or is not
        /// a key.
        /// </summary>
        public int? TitleLevel
        {
            get
            {
                var title = TitleCycler.ReturnTitle();
                if (!String.IsNullOrEmpty(title) && _titles.ContainsKey(title))
                {
                    return _titles[title];
                }
                return null;
            }
        }
    }
}
