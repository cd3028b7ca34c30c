using Skyless.Assets.Code.Skyless.Game.Config;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Sends out the fitted scout. Launching one uses up part of the current supply; the scout
    /// stays out until whoever flies it sets ScoutIsScouting back to false.
    /// </summary>
    public class ScoutService : IScoutService
    {
        private readonly ICharacterService _characterService;
        private readonly IEquipmentService _equipmentService;
        private readonly IConfiguration _config;

        public ScoutService(ICharacterService characterService, IEquipmentService equipmentService, IConfiguration config)
        {
            _characterService = characterService;
            _equipmentService = equipmentService;
            _config = config;
        }

        public bool ScoutIsScouting { get; set; }

        public void InitScoutService()
        {
            ScoutIsScouting = false;
        }

        public void LaunchScout()
        {
            if (ScoutIsScouting || _characterService.CurrentCharacter == null || !_equipmentService.ScoutEquipped())
                return;
            ScoutIsScouting = true;
            var character = _characterService.CurrentCharacter;
            character.PercentageThroughSupply = System.Math.Max(0f, character.PercentageThroughSupply - _config.SuppliesConsumedByScout);
        }
    }
}
