/*
 * Runs captain creation as a five-stage wizard over one frame presenter, whose five stage
 * presenters are all created in Initialise. Choices arrive through the ChooseOrigin, ChooseTwist
 * and ChooseAmbition callbacks, which store branch ids in nullable fields. CanAdvance reads those
 * fields to enable Next, and ShowStage hides every stage before showing the current one. The
 * history stage is rebuilt from the origin's default event whenever the origin changes, which
 * clears the twist. Next on the summary sets _completing and crossfades into Complete, which
 * creates or renames the character, applies the chosen branches' effects, destroys the views and
 * starts a new game through the title screen controller.
 */
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Priderel.Core;
using Priderel.Core.QAssocExtensions;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using Skyless.Game.Data;
using UnityEngine;
using StoryEvent = Priderel.Core.Event;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Creating a captain after the title screen or the legacy screen. The stages are shown one at
    /// a time in the creation frame: the origin (the branches of the making event), the history
    /// (the twists of the chosen origin's event), the ambition, the face and name, and a summary.
    /// Next moves on once the stage has a choice, Back returns, Random draws a whole captain and
    /// shows the summary. Past the summary the captain is made with the chosen name, the effects
    /// of the chosen branches are applied and the game begins through the title screen.
    /// </summary>
    public class CharacterCreationController : Controller, ICharacterCreationController
    {
        /// <summary>
        /// The origin event's child branches are the origins, and the ambition event's child
        /// branches are the ambitions. Complete passes each event id to ApplyFacetQEffects together
        /// with the chosen branch ids.
        /// </summary>
        public const int OriginEventId = 1000;
        public const int AmbitionEventId = 1100;
        /// <summary>
        /// AvatarPiece loads sprites from this root as
        /// Sprites/Avatar/&lt;part&gt;/&lt;part&gt;&lt;n&gt;.
        /// </summary>
        private const string AvatarSpritesPath = "Sprites/Avatar/";

        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private readonly IStoryletService _storyletService;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IPresenterFactory<ICharacterCreationPresenter> _creationFactory;
        private readonly IPresenterFactory<ICaptainsMakingPresenter> _makingFactory;
        private readonly IPresenterFactory<ICharacterHistoryPresenter> _historyFactory;
        private readonly IPresenterFactory<ICharacterAmbitionPresenter> _ambitionFactory;
        private readonly IPresenterFactory<ICharacterFacePresenter> _faceFactory;
        private readonly IPresenterFactory<ICharacterFinalPresenter> _finalFactory;

        /// <summary>
        /// A null legacy character makes Complete create a new save instead of renaming an heir.
        /// </summary>
        private SkylessCharacter _legacyCharacter;
        private ITitleScreenController _titleScreenController;
        private bool _legacyMode;
        /// <summary>
        /// Set once Next is pressed on the summary. It blocks Next, Back and RandomCaptain while
        /// the crossfade runs, so Complete is scheduled only once. Initialise resets it.
        /// </summary>
        private bool _completing;

        /// <summary>
        /// These views are all null after DestroyViews.
        /// </summary>
        private ICharacterCreationPresenter _frame;
        private ICaptainsMakingPresenter _making;
        private ICharacterHistoryPresenter _history;
        private ICharacterAmbitionPresenter _ambition;
        private ICharacterFacePresenter _face;
        private ICharacterFinalPresenter _final;
        /// <summary>
        /// Maps each title to the level that CaptainName matches against the face stage's
        /// TitleLevel.
        /// </summary>
        private Dictionary<string, int> _titles;

        /// <summary>
        /// Each id stays null until its choice is made, and the twist is cleared again whenever the
        /// origin changes.
        /// </summary>
        private int? _originBranchId;
        private int? _twistBranchId;
        private int? _ambitionBranchId;

        public CharacterCreationController(ICharacterService characterService, IGameState gameState,
            IStoryletService storyletService, IStoryFormatter storyFormatter,
            IPresenterFactory<ICharacterCreationPresenter> creationFactory,
            IPresenterFactory<ICaptainsMakingPresenter> makingFactory,
            IPresenterFactory<ICharacterHistoryPresenter> historyFactory,
            IPresenterFactory<ICharacterAmbitionPresenter> ambitionFactory,
            IPresenterFactory<ICharacterFacePresenter> faceFactory,
            IPresenterFactory<ICharacterFinalPresenter> finalFactory)
        {
            _characterService = characterService;
            _gameState = gameState;
            _storyletService = storyletService;
            _storyFormatter = storyFormatter;
            _creationFactory = creationFactory;
            _makingFactory = makingFactory;
            _historyFactory = historyFactory;
            _ambitionFactory = ambitionFactory;
            _faceFactory = faceFactory;
            _finalFactory = finalFactory;
        }

        public CharacterCreationStage Stage { get; private set; }

        /// <summary>
        /// Initialise can be called again: it resets every choice and destroys the previous frame
        /// before building new views, so a second run starts clean at Making.
        /// </summary>
        public void Initialise(SkylessCharacter legacyCharacter, ITitleScreenController titleScreenController, bool legacyMode)
        {
            _legacyCharacter = legacyCharacter;
            _titleScreenController = titleScreenController;
            _legacyMode = legacyMode;
            _gameState.TitleScreen = false;
            _completing = false;
            _originBranchId = null;
            _twistBranchId = null;
            _ambitionBranchId = null;
            DestroyViews();

            var making = _storyletService.GetEventById(OriginEventId);
            // The frame is titled with the making event's name.
            _frame = _creationFactory.Create(Director.Creation);
            _frame.Initialise(making.Name);
            _frame.RandomButton.SetOnClick(RandomCaptain);
            _frame.NextButton.SetOnClick(Next);
            _frame.BackButton.SetOnClick(Back);

            // All five stages are created at once under the frame's stage container, and ShowStage
            // only toggles which one is active.
            var stages = _frame.StageContainer;
            _making = _makingFactory.Create(stages);
            _history = _historyFactory.Create(stages);
            _ambition = _ambitionFactory.Create(stages);
            _face = _faceFactory.Create(stages);
            _final = _finalFactory.Create(stages);

            _making.Init(_frame, making.Description);
            // Each origin becomes one choice card that reports back through ChooseOrigin.
            foreach (var origin in _storyletService.GetCharacterOrigins(OriginEventId))
            {
                _making.AddChoice(origin, ChooseOrigin);
            }
            _making.SetupChoiceNav(_frame.RandomButton);

            // The ambition event is presented against the character service's current character as
            // it stands now, because only Complete replaces that character.
            _ambition.Initialise(Present(_storyletService.GetEventById(AmbitionEventId)), ChooseAmbition, _frame);

            // The titles are given levels 1 to 5.
            _titles = new Dictionary<string, int> { { "船长", 1 }, { "先生", 2 }, { "女士", 3 }, { "博士", 4 }, { "阁下", 5 } };
            // The avatar's renderers sit under the summary's container, and the face stage is
            // given those same pieces, so the face chosen there is what the summary shows.
            var avatar = new GameObject("Avatar").transform;
            avatar.SetParent(_final.AvatarContainer, false);
            // Hat is the only optional part, so it may be left blank. Each count is the number of
            // numbered sprites loaded for that part.
            _face.Init(AvatarPiece(avatar, "Hair", 6, false), AvatarPiece(avatar, "Hat", 4, true),
                AvatarPiece(avatar, "Brow", 4, false), AvatarPiece(avatar, "Nose", 4, false),
                AvatarPiece(avatar, "Chin", 4, false), AvatarPiece(avatar, "Outfit", 5, false),
                UpdateName, _titles, _frame);

            // The summary's choice cards become the frame's, which the other stages give their icons.
            _final.Init(UpdateSummary, _frame);

            // Creation always opens on the origin stage.
            ShowStage(CharacterCreationStage.Making);
        }

        /// <summary>
        /// The captain's name as chosen on the face stage, led by the chosen title.
        /// </summary>
        public string CaptainName
        {
            // Worked example: CharacterName " Ada " with TitleLevel 1 gives the title mapped to 1,
            // a space, and "Ada". A null or unmatched level gives "Ada" alone. An empty or
            // all-blank name gives an empty string even when a title is chosen.
            get
            {
                var name = _face == null || _face.CharacterName == null ? string.Empty : _face.CharacterName.Trim();
                var level = _face == null ? null : _face.TitleLevel;
                var title = _titles == null ? null : _titles.Where(x => x.Value == level).Select(x => x.Key).FirstOrDefault();
                return string.IsNullOrEmpty(title) || name.Length == 0 ? name : title + " " + name;
            }
        }

        private void ShowStage(CharacterCreationStage stage)
        {
            // Stage is set first because RefreshNext at the end reads it through CanAdvance.
            Stage = stage;
            foreach (var presenter in StagePresenters())
            {
                presenter.SetActive(false);
            }
            _frame.PanelDescription.gameObject.SetActive(true);
            _frame.ToggleHeaders(false);
            // A name is drawn only when the field is empty, so returning to this stage keeps what
            // the player typed.
            if (stage == CharacterCreationStage.Face && string.IsNullOrEmpty(_face.CharacterName))
            {
                // A name to start from, which the player may type over.
                _face.RandomNameAndTitle();
            }
            // The summary recomputes possessions on entry because the origin or twist may have
            // changed since it was last built.
            if (stage == CharacterCreationStage.Final)
            {
                UpdatePossessions();
            }

            // Enabling the stage writes its prompt into the frame's panel.
            var shown = StagePresenter(stage);
            shown.SetActive(true);
            // The stage gets the frame's Random button as its default focus, along with the frame
            // itself.
            shown.HandleActivation(_frame.RandomButton, _frame);
            // Back is hidden on the first stage; Back() also refuses to go below it.
            _frame.BackButton.gameObject.SetActive(stage != CharacterCreationStage.Making);
            RefreshNext();
        }

        /// <summary>
        /// Final and any other value fall to the default and return the summary.
        /// </summary>
        private IPresenter StagePresenter(CharacterCreationStage stage)
        {
            switch (stage)
            {
                case CharacterCreationStage.Making: return _making;
                case CharacterCreationStage.History: return _history;
                case CharacterCreationStage.Ambition: return _ambition;
                case CharacterCreationStage.Face: return _face;
                default: return _final;
            }
        }

        private IEnumerable<IPresenter> StagePresenters()
        {
            return new IPresenter[] { _making, _history, _ambition, _face, _final };
        }

        /// <summary>
        /// Face always allows advancing here, because the empty-name check lives in Next, where it
        /// can show an alert. On the summary, advancing is allowed only until completion has begun.
        /// </summary>
        private bool CanAdvance()
        {
            switch (Stage)
            {
                case CharacterCreationStage.Making: return _originBranchId.HasValue;
                case CharacterCreationStage.History: return _twistBranchId.HasValue;
                case CharacterCreationStage.Ambition: return _ambitionBranchId.HasValue;
                case CharacterCreationStage.Face: return true;
                default: return !_completing;
            }
        }

        private void RefreshNext()
        {
            _frame.NextButton.interactable = CanAdvance();
        }

        public void Next()
        {
            if (!CanAdvance())
            {
                return;
            }
            // An empty name keeps the player on the face stage and shows an alert instead of
            // advancing.
            if (Stage == CharacterCreationStage.Face && CaptainName.Length == 0)
            {
                Alerter.Basic(string.Empty, "请为你的船长取个名字。");
                return;
            }
            if (Stage == CharacterCreationStage.Final)
            {
                // Next is disabled before the crossfade starts, so further clicks cannot schedule
                // Complete again.
                _completing = true;
                RefreshNext();
                // Complete is passed as the crossfade's callback.
                Director.Crossfade(FadeTimes.Medium, Complete);
                return;
            }
            // This steps to the next value of the stage enum, so the stages must be declared in
            // the order Making, History, Ambition, Face, Final.
            ShowStage(Stage + 1);
        }

        public void Back()
        {
            // Back is refused on the first stage and once completion has begun.
            if (Stage != CharacterCreationStage.Making && !_completing)
            {
                ShowStage(Stage - 1);
            }
        }

        /// <summary>
        /// Draws a whole captain (origin, history, ambition, face, name and title) and shows the
        /// summary.
        /// </summary>
        public void RandomCaptain()
        {
            if (_completing)
            {
                return;
            }
            // The origin is drawn first, and InitialiseHistory rebuilds the twists from that new
            // origin. Without this step, the history draw would pick from the previous origin's
            // twists.
            _making.Random();
            _originBranchId = _making.BranchId;
            InitialiseHistory();
            _history.Random();
            _twistBranchId = _history.BranchId;
            _ambition.Random();
            _ambitionBranchId = _ambition.BranchId;
            _face.Random();
            // The name and title are redrawn even if the player had typed a name.
            _face.RandomNameAndTitle();
            ShowStage(CharacterCreationStage.Final);
        }

        private void ChooseOrigin(BranchPresentation origin, ICharacterChoicePresenter choice)
        {
            _making.SetSelectedBranch(choice);
            // Choosing the same origin again keeps the twist. A different origin rebuilds the
            // history stage and clears the twist, so Next on History stays disabled until a twist
            // from the new origin is chosen.
            if (_originBranchId != origin.Id)
            {
                _originBranchId = origin.Id;
                InitialiseHistory();
            }
            RefreshNext();
        }

        /// <summary>
        /// The history stage offers the twists of the event the chosen origin leads to.
        /// </summary>
        private void InitialiseHistory()
        {
            _twistBranchId = null;
            var origin = OriginBranch();
            // The origin must already be set: OriginBranch returns null without it. Both callers
            // set the origin id before calling this method.
            var historyEvent = origin.DefaultEvent;
            _history.Initialise(Present(historyEvent), ChooseTwist, historyEvent.Name, historyEvent.Description, _frame, origin.Description);
        }

        private void ChooseTwist(ICharacterChoicePresenter choice, BranchPresentation twist, int originId)
        {
            _history.SetSelectedTwist(choice);
            _twistBranchId = twist.Id;
            // Choosing a twist refreshes the summary's possessions straight away.
            UpdatePossessions();
            RefreshNext();
        }

        private void ChooseAmbition(BranchPresentation ambition, ICharacterChoicePresenter choice)
        {
            _ambition.SetSelectedAmbition(choice);
            _ambitionBranchId = ambition.Id;
            RefreshNext();
        }

        private void UpdateName(HyperText name)
        {
            name.text = CaptainName;
        }

        /// <summary>
        /// This is the summary's callback, given to _final.Init. Each missing branch leaves its
        /// fields empty.
        /// </summary>
        private void UpdateSummary(HyperText originTitle, HyperText originDescription, HyperText originDescriptive,
            HyperText historyTitle, HyperText historyDescription, HyperText historyDescriptive,
            HyperText ambitionTitle, HyperText ambitionDescription, HyperText captainsName)
        {
            Describe(OriginBranch(), originTitle, originDescription, originDescriptive);
            Describe(TwistBranch(), historyTitle, historyDescription, historyDescriptive);
            var ambition = AmbitionBranch();
            ambitionTitle.text = ambition == null ? string.Empty : ambition.Name;
            // The summary splits the event's [bracketed] text off the description.
            ambitionDescription.text = ambition == null ? string.Empty
                : ambition.Description + (ambition.DefaultEvent == null ? string.Empty : "\n" + ambition.DefaultEvent.Description);
            captainsName.text = CaptainName;
        }

        /// <summary>
        /// A null branch blanks all three texts, and a branch without a default event blanks only
        /// the descriptive text.
        /// </summary>
        private static void Describe(Branch branch, HyperText title, HyperText description, HyperText descriptive)
        {
            title.text = branch == null ? string.Empty : branch.Name;
            description.text = branch == null ? string.Empty : branch.Description;
            descriptive.text = branch == null || branch.DefaultEvent == null ? string.Empty : branch.DefaultEvent.Description;
        }

        /// <summary>
        /// The summary shows what the chosen origin and history give.
        /// </summary>
        private void UpdatePossessions()
        {
            var origin = OriginBranch();
            var twist = TwistBranch();
            _final.UpdatePossessions(Gains(origin == null ? null : origin.DefaultEvent), Gains(twist == null ? null : twist.DefaultEvent));
        }

        /// <summary>
        /// The possessions the event's effects give a captain who has nothing yet.
        /// </summary>
        private List<PossessionPresentation> Gains(StoryEvent reached)
        {
            var gains = new List<PossessionPresentation>();
            if (reached == null)
            {
                return gains;
            }
            // The effects are applied to a fresh character, so the list holds only what this event
            // gives and nothing the current character already has.
            var blank = new SkylessCharacter();
            reached.QualitiesAffected.EnactQualityEffects(blank);
            // Qualities without an associated quality are left out.
            gains.AddRange(blank.QualitiesPossessedList.Where(x => x.AssociatedQuality != null)
                .Select(x => new PossessionPresentation(x, blank, _storyFormatter)));
            return gains;
        }

        /// <summary>
        /// Makes the captain: a new one, or the heir of the legacy, named as chosen and given the
        /// effects of the chosen origin, history and ambition; then the game begins.
        /// </summary>
        private void Complete()
        {
            // The name is read before DestroyViews nulls _face, after which CaptainName would be
            // empty.
            var name = CaptainName;
            // A legacy heir is renamed and made current. Otherwise a new save is created with the
            // legacy mode flag.
            if (_legacyCharacter != null)
            {
                _legacyCharacter.Name = name;
                _characterService.SetCurrentCharacter(_legacyCharacter);
            }
            else
            {
                _characterService.CreateNewSave(name, _legacyMode);
            }
            // A missing twist is passed as 0. Origin and ambition use .Value, which throws when
            // unset; Next reaches the summary only through stages that require those choices.
            _storyletService.ApplyFacetQEffects(OriginEventId, _originBranchId.Value, _twistBranchId ?? 0);
            _storyletService.ApplyFacetQEffects(AmbitionEventId, _ambitionBranchId.Value, 0);
            // The views are destroyed before the new game starts.
            DestroyViews();
            _titleScreenController.NewGame();
        }

        /// <summary>
        /// Only the frame is destroyed here; the stage fields are just cleared.
        /// </summary>
        private void DestroyViews()
        {
            if (_frame != null)
            {
                _frame.Destroy();
            }
            _frame = null;
            _making = null;
            _history = null;
            _ambition = null;
            _face = null;
            _final = null;
        }

        private Branch OriginBranch()
        {
            return FindBranch(OriginEventId, _originBranchId);
        }

        /// <summary>
        /// The twist is looked up among the current origin's event children, so a twist id left
        /// from another origin gives null.
        /// </summary>
        private Branch TwistBranch()
        {
            var origin = OriginBranch();
            if (origin == null || origin.DefaultEvent == null || !_twistBranchId.HasValue)
            {
                return null;
            }
            return origin.DefaultEvent.ChildBranches.FirstOrDefault(x => x.Id == _twistBranchId.Value);
        }

        private Branch AmbitionBranch()
        {
            return FindBranch(AmbitionEventId, _ambitionBranchId);
        }

        /// <summary>
        /// A null id or a missing root event gives null.
        /// </summary>
        private Branch FindBranch(int eventId, int? branchId)
        {
            if (!branchId.HasValue)
            {
                return null;
            }
            var root = _storyletService.GetEventById(eventId);
            return root == null ? null : root.ChildBranches.FirstOrDefault(x => x.Id == branchId.Value);
        }

        private EventPresentation Present(StoryEvent theEvent)
        {
            return new EventPresentation(theEvent, _characterService.CurrentCharacter, _storyFormatter);
        }

        /// <summary>
        /// One part of the face: a renderer on the avatar and the sprites it may show (an optional
        /// part may show none).
        /// </summary>
        private static AvatarPieceData AvatarPiece(Transform avatar, string part, int count, bool optional)
        {
            var renderer = new GameObject(part).AddComponent<SpriteRenderer>();
            renderer.transform.SetParent(avatar, false);
            var options = new List<Sprite>();
            if (optional)
            {
                // A null first option lets an optional part show nothing.
                options.Add(null);
            }
            for (var i = 1; i <= count; i++)
            {
                options.Add(Resources.Load<Sprite>(AvatarSpritesPath + part + "/" + part + i));
            }
            // Example: Hat with count 4 and optional gives null, Hat1, Hat2, Hat3, Hat4 and starts
            // blank; Hair with count 6 gives Hair1 to Hair6 and starts on Hair1.
            renderer.sprite = options[0];
            return new AvatarPieceData { Options = options.ToArray(), Sprite = renderer };
        }
    }
}
