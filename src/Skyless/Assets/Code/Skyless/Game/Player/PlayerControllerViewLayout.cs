using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Player
{
    /// <summary>
    /// What the player's ship prefab gives its parts: the landmark finder's circle is a trigger,
    /// which finds landmarks without running into them, on the layer that queries pass over (a
    /// message finds room beside the ship); and the scene's camera follows the ship.
    /// </summary>
    public class PlayerControllerViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var finder = GetComponent<LandmarkFinder>();
            if (finder != null)
            {
                finder.collider.isTrigger = true;
                finder.collider.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            }
            var camera = FindObjectOfType<PlayerCamera>();
            if (camera != null)
            {
                camera.target = transform;
            }
        }
    }
}
