/*
 * Begins character creation from a SkylessCharacter and a title screen controller, with a flag
 * that selects legacy mode.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface ICharacterCreationController : IController
    {
        void Initialise(SkylessCharacter legacyCharacter, ITitleScreenController titleScreenController, bool legacyMode);
    }
}
