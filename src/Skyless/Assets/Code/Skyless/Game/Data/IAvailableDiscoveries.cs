/*
 * Tracks a list of discovery entries, each pairing a DiscoveryBehaviour with a storylet id, along
 * with the key and prompt state used to interact with the current one.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface IAvailableDiscoveries
    {
        bool CheckDiscoveryEventExists(int storyletId, DiscoveryBehaviour discBehaviour);
        void AddDiscovery(int storyletId, DiscoveryBehaviour discBehaviour);
        /// <summary>
        /// Takes the same pair type the Discoveries list holds, so an entry read from that list can
        /// be passed straight back.
        /// </summary>
        void RemoveDiscovery(KeyValuePair<DiscoveryBehaviour, int> discovery);
        void InteractWith();
        bool CanInteract(bool keyReleased);
        void ShouldWeRemovePrompt();
        void ResetDiscoveries();
        void ClearDiscoveries();
        List<KeyValuePair<DiscoveryBehaviour, int>> Discoveries { get; set; }
        DiscoveryBehaviour GetCurrentDiscoveryBehaviour();
        void SetKeyDownFalse();
    }
}
