using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Player
{
    /// <summary>
    /// What the player's ship prefab gives its parts: the landmark finder's circle is a trigger,
    /// which finds landmarks without running into them.
    /// </summary>
    public class PlayerControllerViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var finder = GetComponent<LandmarkFinder>();
            if (finder != null)
            {
                finder.collider.isTrigger = true;
            }
        }
    }
}
