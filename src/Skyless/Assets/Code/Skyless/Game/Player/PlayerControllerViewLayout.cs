using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Player
{
    /// <summary>
    /// What the player's ship prefab gives its parts: the landmark finder's circle is a trigger,
    /// which finds landmarks without running into them; and the scene's camera follows the ship.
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
            var camera = FindObjectOfType<PlayerCamera>();
            if (camera != null)
            {
                camera.target = transform;
            }
        }
    }
}
