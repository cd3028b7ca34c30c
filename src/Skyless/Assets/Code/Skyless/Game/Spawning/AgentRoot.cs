using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    /// <summary>
    /// The object spawned agents are parented to.
    /// </summary>
    public class AgentRoot : MonoBehaviour
    {
    }
}
