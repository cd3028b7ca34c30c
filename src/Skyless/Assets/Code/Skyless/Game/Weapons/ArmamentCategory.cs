/*
 * Three armament kinds with default values: Ranged is 0, Melee is 1 and Ramming is 2.
 */
namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public enum ArmamentCategory
    {
        Ranged,
        Melee,
        Ramming
    }
}
