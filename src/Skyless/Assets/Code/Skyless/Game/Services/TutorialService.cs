/*
 * Loads the tutorial state from storage on first use, answers display checks from that cached
 * copy, and writes it back only when a tutorial id not seen before is marked read.
 */
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Remembers, across sessions, which tutorials the player has read; none is shown once
    /// tutorials are turned off.
    /// </summary>
    public class TutorialService : ITutorialService
    {
        private readonly IStorage<TutorialState> _storage;
        private TutorialState _state;

        public TutorialService(IStorage<TutorialState> storage)
        {
            _storage = storage;
        }

        private TutorialState State
        {
            // Storage is read at most once per instance: if it returns null, a fresh state is
            // created and kept, so later calls and saves use that same object.
            get { return _state ?? (_state = _storage.Get() ?? new TutorialState()); }
        }

        public bool ShouldDisplayTutorial(int tutorialId)
        {
            return !State.TutorialsDisabled && !State.TutorialsViewed.Contains(tutorialId);
        }

        public void MarkTutorialAsRead(int tutorialId)
        {
            if (State.TutorialsViewed.Contains(tutorialId))
                return;
            State.TutorialsViewed.Add(tutorialId);
            _storage.Save(State);
        }
    }
}
