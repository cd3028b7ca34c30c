using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Managers
{
    /// <summary>
    /// The sound side of a discovery, set beside its animation manager. Nothing asks it for
    /// anything yet, so it holds no state.
    /// </summary>
    public class DiscoveryAudioManager : MonoBehaviour
    {
    }
}
