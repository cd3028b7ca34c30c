using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Takes the current character through storylets. A storylet starts at a root event found in
    /// the character's setting (and area, when the event names one). Choosing a branch rolls its
    /// challenges and applies the effects of the event it leads to (the result event), which the
    /// character is then in. A result event with several branches is a twist (one is drawn); with
    /// one branch it links directly on to the event that branch leads to; with none the storylet
    /// ends there. Must storylets are offered before any other.
    /// </summary>
    public class StoryletService : IStoryletService
    {
        private readonly ICharacterService _characterService;
        private readonly IEventRepository _eventRepository;
        private readonly IStoryFormatter _storyFormatter;
        private readonly CharacterObservable _characterObservable;

        private Event _pendingEvent;
        private Event _resultEvent;
        private int _chosenBranchId;
        private List<IResultPresentation> _messages = new List<IResultPresentation>();

        public StoryletService(ICharacterService characterService, IEventRepository eventRepository,
            IStoryFormatter storyFormatter, CharacterObservable characterObservable)
        {
            _characterService = characterService;
            _eventRepository = eventRepository;
            _storyFormatter = storyFormatter;
            _characterObservable = characterObservable;
        }

        private SkylessCharacter Character
        {
            get { return _characterService.CurrentCharacter; }
        }

        private EventPresentation Present(Event theEvent)
        {
            return new EventPresentation(theEvent, Character, _storyFormatter);
        }

        public Event GetEventById(int id)
        {
            return _eventRepository.Get(id);
        }

        /// <summary>
        /// The root events of the setting and area, must storylets aside.
        /// </summary>
        private IEnumerable<Event> RootEventsHere(Setting setting, Area area)
        {
            return _eventRepository.GetAll()
                .Where(x => x.IsRootEvent && x.Setting == setting && (x.Area == null || x.Area == area));
        }

        public int GetStoryletsAvailableCount(Setting setting, Area area)
        {
            return RootEventsHere(setting, area).Count(x => x.Urgency != Urgency.Must && x.OpenFor(Character));
        }

        /// <summary>
        /// The storylets on offer where the character is, those it cannot yet play shown locked.
        /// </summary>
        public List<EventPreviewPresentation> GetAlwaysEvents()
        {
            return RootEventsHere(Character.Setting, Character.CurrentArea)
                .Where(x => x.Urgency != Urgency.Must)
                .OrderByDescending(x => x.Urgency)
                .Select(x => new EventPreviewPresentation(x, Character, _storyFormatter))
                .ToList();
        }

        public List<BranchPresentation> GetCharacterOrigins(int rootEventId)
        {
            var root = GetEventById(rootEventId);
            if (root == null)
                return new List<BranchPresentation>();
            return root.ChildBranches.Select(x => new BranchPresentation(x, Character, _storyFormatter)).ToList();
        }

        public Result<EventPresentation> TryToBeginEvent(int eventId)
        {
            var theEvent = GetEventById(eventId);
            if (theEvent == null || !theEvent.IsRootEvent)
                return Result<EventPresentation>.Failure("There is no such storylet.");
            if (Character.AtEvent != null && Character.AtEvent != theEvent)
                return Result<EventPresentation>.Failure("You are already in a storylet.");
            if (!theEvent.OpenFor(Character))
                return Result<EventPresentation>.Failure("You cannot begin that storylet.");
            Enter(theEvent);
            return Result<EventPresentation>.Success(Present(theEvent));
        }

        /// <summary>
        /// Puts the character in the event and applies the effects of arriving there.
        /// </summary>
        private void Enter(Event theEvent)
        {
            _resultEvent = null;
            _chosenBranchId = 0;
            Character.AtEvent = theEvent;
            var result = theEvent.QualitiesAffected.EnactQualityEffects(Character);
            _messages = Present(result);
        }

        private List<IResultPresentation> Present(CoreResultInfo result)
        {
            return result.Messages.Select(x => x.GetPresentation(_storyFormatter)).ToList();
        }

        public Result<IEnumerable<IResultPresentation>> TryGoToBranch(int branchId)
        {
            var atEvent = Character.AtEvent;
            if (atEvent == null)
                return Result<IEnumerable<IResultPresentation>>.Failure("You are not in a storylet.");
            var branch = atEvent.ChildBranches.FirstOrDefault(x => x.Id == branchId);
            if (branch == null)
                return Result<IEnumerable<IResultPresentation>>.Failure("That choice is not open here.");

            var info = new CoreResultInfo();
            var chosen = branch.Choose(Character, info);
            if (!chosen.IsSuccess)
                return Result<IEnumerable<IResultPresentation>>.Failure(chosen.Message);

            _chosenBranchId = branchId;
            _resultEvent = chosen.Content;
            Character.AtEvent = _resultEvent;
            _messages = Present(info);
            _characterObservable.ActionTaken(atEvent.Id);
            return Result<IEnumerable<IResultPresentation>>.Success(_messages);
        }

        public IEnumerable<IResultPresentation> GetMessages()
        {
            return _messages;
        }

        /// <summary>
        /// Takes the drawn branch of a twist and gives the event it leads to.
        /// </summary>
        public EventPresentation Twist(int branchId)
        {
            var chosen = TryGoToBranch(branchId);
            return chosen.IsSuccess && _resultEvent != null ? Present(_resultEvent) : null;
        }

        /// <summary>
        /// The event the branch leads to; a branch just taken is not taken again.
        /// </summary>
        public EventPresentation GoToBranch(int branchId)
        {
            if (_chosenBranchId != branchId || _resultEvent == null)
                TryGoToBranch(branchId);
            return _chosenBranchId == branchId && _resultEvent != null ? Present(_resultEvent) : null;
        }

        public Area GetCurrentArea()
        {
            return Character.CurrentArea;
        }

        public Result<EventPresentation> CheckForMustEvent()
        {
            var must = RootEventsHere(Character.Setting, Character.CurrentArea)
                .FirstOrDefault(x => x.Urgency == Urgency.Must && x.OpenFor(Character));
            if (must == null)
                return Result<EventPresentation>.Failure("No storylet must be played here.");
            _pendingEvent = must;
            return Result<EventPresentation>.Success(Present(must));
        }

        /// <summary>
        /// The storylet, whether or not the character meets its requirements.
        /// </summary>
        public Result<EventPresentation> ReturnForceSuccess(int storyletId)
        {
            var theEvent = GetEventById(storyletId);
            if (theEvent == null)
                return Result<EventPresentation>.Failure("There is no such storylet.");
            _pendingEvent = theEvent;
            return Result<EventPresentation>.Success(Present(theEvent));
        }

        /// <summary>
        /// The event a loaded character was left in, while it is still open to them.
        /// </summary>
        public Result<EventPresentation> CheckAtEventEligibility()
        {
            var atEvent = Character.AtEvent;
            if (atEvent == null)
                return Result<EventPresentation>.Failure("You are not in a storylet.");
            if (atEvent.IsRootEvent && !atEvent.OpenFor(Character))
            {
                Character.AtEvent = null;
                return Result<EventPresentation>.Failure("That storylet is no longer open to you.");
            }
            return Result<EventPresentation>.Success(Present(atEvent));
        }

        /// <summary>
        /// Leaves a storylet before any choice was made in it; a storylet the character must play
        /// cannot be left.
        /// </summary>
        public Result GoBackFromStorylet()
        {
            if (Character.AtEvent == null)
                return Result.Failure("You are not in a storylet.");
            if (!Character.AtEvent.IsRootEvent || Character.AtEvent.Urgency == Urgency.Must)
                return Result.Failure("You must see this through.");
            Character.AtEvent = null;
            return Result.Success();
        }

        public bool CharacterIsAtRootEvent()
        {
            return Character.AtEvent != null && Character.AtEvent.IsRootEvent;
        }

        public bool AtEventLinksDirectly()
        {
            return _resultEvent != null && _resultEvent.ChildBranches.Count == 1;
        }

        public bool AtEventHasTwists()
        {
            return _resultEvent != null && _resultEvent.ChildBranches.Count > 1;
        }

        /// <summary>
        /// After a twist: on to the event its result links to, or out of the storylet.
        /// </summary>
        public void EndTwistResultEventAndGoToLinked()
        {
            if (AtEventLinksDirectly())
            {
                var linked = ReturnLinkedEventPresentation();
                if (linked.IsSuccess)
                    return;
            }
            EndEvent();
        }

        public Event ReturnTwistLinkingEvent(int linkEventId)
        {
            return GetEventById(linkEventId);
        }

        public Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> GetResultEventAndMessages()
        {
            if (_resultEvent == null)
                return Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>>.Failure("There is no result.");
            return Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>>.Success(
                new KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>(Present(_resultEvent), _messages));
        }

        /// <summary>
        /// Leaves the storylet; Content tells whether the character was in one.
        /// </summary>
        public Result<bool> EndEvent()
        {
            var wasIn = Character.AtEvent != null;
            Character.AtEvent = null;
            _resultEvent = null;
            _pendingEvent = null;
            _chosenBranchId = 0;
            return Result<bool>.Success(wasIn);
        }

        /// <summary>
        /// Enters the must storylet found or forced last.
        /// </summary>
        public void EnteredMustEvent()
        {
            if (_pendingEvent == null)
                return;
            var must = _pendingEvent;
            _pendingEvent = null;
            Enter(must);
            _characterService.AddRecentHiddenMustEvent(must.Name);
            _characterObservable.CardTaken(must.Id);
        }

        public void EnteredResultEvent()
        {
            if (_resultEvent != null)
                _characterObservable.ActionTaken(_resultEvent.Id);
        }

        public void EnteredEvent()
        {
            if (Character.AtEvent != null)
                _characterObservable.CardTaken(Character.AtEvent.Id);
        }

        /// <summary>
        /// Character creation: the effects of the facet chosen at the root event and of the
        /// twist drawn after it (0 for none), without entering the storylet.
        /// </summary>
        public void ApplyFacetQEffects(int rootEventId, int branchId, int twistBranchId)
        {
            var root = GetEventById(rootEventId);
            var branch = root == null ? null : root.ChildBranches.FirstOrDefault(x => x.Id == branchId);
            if (branch == null)
                return;
            var reached = branch.Choose(Character, new CoreResultInfo());
            if (twistBranchId == 0 || !reached.IsSuccess || reached.Content == null)
                return;
            var twist = reached.Content.ChildBranches.FirstOrDefault(x => x.Id == twistBranchId);
            if (twist != null)
                twist.Choose(Character, new CoreResultInfo());
        }

        /// <summary>
        /// Takes the one branch of a result that links directly and gives the event it reaches,
        /// which the character is then in.
        /// </summary>
        public Result<EventPresentation> ReturnLinkedEventPresentation()
        {
            if (!AtEventLinksDirectly())
                return Result<EventPresentation>.Failure("This does not lead on.");
            var chosen = TryGoToBranch(_resultEvent.ChildBranches[0].Id);
            if (!chosen.IsSuccess || _resultEvent == null)
                return Result<EventPresentation>.Failure(chosen.Message ?? "This does not lead on.");
            return Result<EventPresentation>.Success(Present(_resultEvent));
        }
    }
}
