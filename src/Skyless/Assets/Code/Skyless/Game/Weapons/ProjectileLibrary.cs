/*
 * An asset, created from the editor's asset menu, that holds a list of projectile behaviours.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    [CreateAssetMenu(fileName = "ProjectileLibrary",
        menuName = "Skyless Objects/Weapons/New Projectile Library",
        order = 1)]
    public class ProjectileLibrary : ScriptableObject
    {
        public MonoBehaviour[] Projectiles;
    }
}
