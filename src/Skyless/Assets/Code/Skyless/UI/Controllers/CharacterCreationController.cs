using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Creating a captain after the title screen or the legacy screen: the creation stages are walked in
    /// order, and at the end the new character is saved and the game begins through the title screen.
    /// </summary>
    public class CharacterCreationController : Controller, ICharacterCreationController
    {
        public const string DefaultCaptainName = "Captain";

        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private SkylessCharacter _legacyCharacter;
        private ITitleScreenController _titleScreenController;
        private bool _legacyMode;

        public CharacterCreationController(ICharacterService characterService, IGameState gameState)
        {
            _characterService = characterService;
            _gameState = gameState;
        }

        public CharacterCreationStage Stage { get; private set; }

        public bool LegacyMode
        {
            get { return _legacyMode; }
        }

        public SkylessCharacter LegacyCharacter
        {
            get { return _legacyCharacter; }
        }

        public void Initialise(SkylessCharacter legacyCharacter, ITitleScreenController titleScreenController, bool legacyMode)
        {
            _legacyCharacter = legacyCharacter;
            _titleScreenController = titleScreenController;
            _legacyMode = legacyMode;
            Stage = CharacterCreationStage.Making;
            _gameState.TitleScreen = false;
            // The stages' own views are not part of the build: the captain goes straight to the final stage.
            Director.Crossfade(FadeTimes.Medium, () => Complete(DefaultCaptainName));
        }

        /// <summary>
        /// Moves to the next stage; past the last one the captain is created.
        /// </summary>
        public void NextStage(string captainName)
        {
            if (Stage == CharacterCreationStage.Final)
            {
                Complete(captainName);
                return;
            }
            Stage = Stage + 1;
        }

        /// <summary>
        /// Creates and saves the new captain (a legacy follows the dead captain's lineage) and starts the game.
        /// </summary>
        public void Complete(string captainName)
        {
            Stage = CharacterCreationStage.Final;
            _characterService.CreateNewSave(string.IsNullOrEmpty(captainName) ? DefaultCaptainName : captainName, _legacyMode);
            if (_legacyCharacter != null && !string.IsNullOrEmpty(_legacyCharacter.LineageFolderName))
            {
                _characterService.CurrentCharacter.LineageFolderName = _legacyCharacter.LineageFolderName;
            }
            _titleScreenController.NewGame();
        }
    }
}
