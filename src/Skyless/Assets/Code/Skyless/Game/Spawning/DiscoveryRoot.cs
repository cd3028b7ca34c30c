using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    /// <summary>
    /// The object spawned discoveries are parented to.
    /// </summary>
    public class DiscoveryRoot : MonoBehaviour
    {
    }
}
