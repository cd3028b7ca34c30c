using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Counts the captain's experience against the level table: each entry is reached at its
    /// TotalExpRequired and takes ExpRequired more to pass. Reaching a level raises the Level
    /// quality to its stature. Charting a region's label earns what the region gives for a major
    /// or a minor label.
    /// </summary>
    public class CharacterProgressionService : ICharacterProgressionService
    {
        private readonly ICharacterService _characterService;
        private readonly ILevelProgression _levelProgression;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly CharacterObservable _characterObservable;
        private readonly IWorldDataRepository _worldDataRepository;

        public CharacterProgressionService(ICharacterService characterService, ILevelProgression levelProgression,
            IWellKnownQualityProvider wellKnownQualityProvider, CharacterObservable characterObservable,
            IWorldDataRepository worldDataRepository)
        {
            _worldDataRepository = worldDataRepository;
            _characterService = characterService;
            _levelProgression = levelProgression;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterObservable = characterObservable;
        }

        /// <summary>
        /// Brings the Level quality in line with the experience a loaded captain has.
        /// </summary>
        public void InitCharacterProgressionService()
        {
            UpdateLevel();
        }

        public void AwardPlayerExp(int experience, bool isExplorationExperience)
        {
            var character = _characterService.CurrentCharacter;
            if (character == null || experience <= 0)
                return;
            character.Experience += experience;
            UpdateLevel();
            _characterObservable.CurrentExpChange(character.Experience);
        }

        private void UpdateLevel()
        {
            var character = _characterService.CurrentCharacter;
            if (character == null)
                return;
            var level = GetLevelGivenExp(character.Experience);
            if (level != null && character.GetUnmodifiedQualityLevel(_wellKnownQualityProvider.Level()) < level.Stature)
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Level(), level.Stature);
        }

        public int CurrentExperience()
        {
            return _characterService.CurrentCharacter.Experience;
        }

        public int ProgressThroughCurrLevel()
        {
            var level = GetLevelGivenExp(CurrentExperience());
            return level == null ? CurrentExperience() : CurrentExperience() - level.TotalExpRequired;
        }

        /// <summary>
        /// What the next level takes from the current one; 0 at the top level.
        /// </summary>
        public int ExpRequiredForNextLevel()
        {
            var table = _levelProgression.LevelProgression;
            var level = GetLevelGivenExp(CurrentExperience());
            var next = table.FirstOrDefault(x => level == null || x.TotalExpRequired > level.TotalExpRequired);
            return next == null ? 0 : next.ExpRequired;
        }

        public LevelProperties GetLevelGivenExp(int currExp)
        {
            return _levelProgression.LevelProgression
                .Where(x => x.TotalExpRequired <= currExp)
                .OrderBy(x => x.TotalExpRequired)
                .LastOrDefault();
        }

        public int ReturnExpForRegion(bool majorLabel)
        {
            var region = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();
            return majorLabel ? _worldDataRepository.ReturnMajorLabelExpForRegion(region) : _worldDataRepository.ReturnMinorLabelExpForRegion(region);
        }
    }
}
