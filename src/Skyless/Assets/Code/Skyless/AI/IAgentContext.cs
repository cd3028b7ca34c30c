using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// What an agent's ability and weapon conditions are tested from: the object standing for the
    /// agent, which a projectile weapon swaps for its spawn point while it tests.
    /// </summary>
    public interface IAgentContext
    {
        GameObject Agent { get; set; }
    }
}
