using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    /// <summary>
    /// Slot and category compatibility rules for equipment.
    /// </summary>
    public static class EquipmentHelper
    {
        /// <summary>
        /// Does the slot exclusively provide for a weapon
        /// </summary>
        public static bool IsForWeapon(this Slot slot)
        {
            if (slot.Category == Category.SmallWeapon)
                return true;

            if (slot.Category == Category.LargeWeapon)
                return true;

            return false;
        }

        /// <summary>
        /// Can the category be equipped on this slot?
        /// </summary>
        public static bool CanEquip(this Slot slot, Category equipmentCat)
        {
            if (slot.Category == equipmentCat)
                return true;

            // small weapons fit large weapon slot
            if (slot.Category == Category.LargeWeapon && equipmentCat == Category.SmallWeapon)
                return true;

            return false;
        }
    }
}
