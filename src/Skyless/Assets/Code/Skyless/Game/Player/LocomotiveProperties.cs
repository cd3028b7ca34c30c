using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Player
{
    /// <summary>
    /// A locomotive model (a prefab under Prefabs/Player/Locomotives): the quality that stands
    /// for it, its handling, how many slots of each kind it has, the weapons it carries and its
    /// weapon mounts.
    /// </summary>
    public class LocomotiveProperties : MonoBehaviour
    {
        public int QualityId;
        public Sprite BluePrint;

        public float ForwardThrust = 20f;
        public float BackwardThrust = 10f;
        public float AngularThrust = 5f;
        public float MaxSpeed = 100f;
        public float Mass = 1f;

        public int Auxiliary;
        public int Bridge;
        public int Plating;
        public int SmallWeapon;
        public int LargeWeapon;
        public int Scout;

        /// <summary>
        /// The qualities of the weapons the locomotive comes with (a first captain's starting weapons).
        /// </summary>
        public int[] Weapons;

        public Transform PrimaryMount;
        public Transform SecondaryMount;

        public Transform Trans => transform;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
