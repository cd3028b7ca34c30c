// Stand-in for Rewired's control remapping screen (Rewired.UI.ControlMapper): the namespace that the game's files open; nothing of it is called.
namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : UnityEngine.MonoBehaviour { }
}
