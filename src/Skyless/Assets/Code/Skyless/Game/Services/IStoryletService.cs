/*
 * Declares the storylet navigation contract: counting available storylets, beginning events,
 * moving to branches and twists, following linked events and ending events. Most steps return a
 * Priderel Result wrapper around an EventPresentation or result messages. A few methods answer
 * where the character currently stands: at the root event, at an event that links directly, or at
 * one with twists.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Result;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IStoryletService
    {
        int GetStoryletsAvailableCount(Setting setting, Area area);
        List<EventPreviewPresentation> GetAlwaysEvents();
        List<BranchPresentation> GetCharacterOrigins(int rootEventId);
        /// <summary>
        /// Returns Result&lt;EventPresentation&gt;, while Twist and GoToBranch below return a bare
        /// EventPresentation, so these calls report outcomes to the caller in different forms.
        /// </summary>
        Result<EventPresentation> TryToBeginEvent(int eventId);
        Result<IEnumerable<IResultPresentation>> TryGoToBranch(int branchId);
        IEnumerable<IResultPresentation> GetMessages();
        EventPresentation Twist(int BranchId);
        EventPresentation GoToBranch(int BranchId);
        Area GetCurrentArea();
        Result<EventPresentation> CheckForMustEvent();
        Result<EventPresentation> ReturnForceSuccess(int storyletId);
        Result<EventPresentation> CheckAtEventEligibility();
        Result GoBackFromStorylet();
        bool CharacterIsAtRootEvent();
        bool AtEventLinksDirectly();
        bool AtEventHasTwists();
        void EndTwistResultEventAndGoToLinked();
        Event ReturnTwistLinkingEvent(int linkEventId);
        /// <summary>
        /// Returns the result event and its messages together as one KeyValuePair inside a Result,
        /// from a single call.
        /// </summary>
        Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> GetResultEventAndMessages();
        Result<bool> EndEvent();
        void EnteredMustEvent();
        void EnteredResultEvent();
        void EnteredEvent();
        /// <summary>
        /// Takes three ids together: the root event, the chosen branch and the twist branch.
        /// </summary>
        void ApplyFacetQEffects(int rootEventId, int branchId, int twistBranchId);
        Result<EventPresentation> ReturnLinkedEventPresentation();
        Event GetEventById(int id);
    }
}
