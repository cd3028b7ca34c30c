/*
 * Whether an item can be equipped, or already is equipped.
 */
namespace Priderel.Presentation.Enums
{
    public enum EquipmentStatus
    {
        Unusable,
        Equippable,
        Equipped
    }
}
