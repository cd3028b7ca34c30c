using Newtonsoft.Json;
using Priderel.Interfaces.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// An equipment slot on the character's locomotive: the kind of equipment it takes, its place
    /// among the slots of that kind, and what is fitted in it. Only the fitted quality's id is
    /// saved; the item itself is looked up again from the equipment library after loading.
    /// </summary>
    public class Slot
    {
        public Slot()
        {
        }

        public Slot(Category category, SlotType type)
        {
            Category = category;
            Type = type;
        }

        public Category Category { get; set; }

        public SlotType Type { get; set; }

        /// <summary>
        /// The id of the fitted item's quality, or 0 when the slot is empty.
        /// </summary>
        public int EquipmentQualityId { get; set; }

        [JsonIgnore]
        public IEquipment EquippedItem { get; set; }
    }
}
