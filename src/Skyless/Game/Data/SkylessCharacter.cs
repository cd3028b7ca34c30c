using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Game.Data
{
    /// <summary>
    /// The game's character: the framework's Character with the captain's locomotive slots, banked
    /// items, prospects and bargains, the generated world, and the running values the game keeps
    /// outside qualities (heat, fuel and supply gauges). Banked items are saved by quality id.
    /// </summary>
    public class SkylessCharacter : Character
    {
        public SkylessCharacter()
        {
            Slots = new List<Slot>();
            AvailableSlots = new List<Slot>();
            IneligibleThings = new List<Slot>();
            BankedItems = new Dictionary<Quality, int>();
            BankedItemIds = new Dictionary<int, int>();
            PlayerProspects = new List<ProspectDataModel>();
            PlayerBargains = new List<BargainDataModel>();
            RecentHiddenMustEvents = new List<string>();
            PercentageThroughFuel = 1f;
            PercentageThroughSupply = 1f;
            FuelEfficiency = 1f;
        }

        public string LineageFolderName { get; set; }

        /// <summary>
        /// All the experience the captain has gained.
        /// </summary>
        public int Experience { get; set; }

        public bool LegacyMode { get; set; }

        /// <summary>
        /// The first captain of a lineage starts with the starting weapons.
        /// </summary>
        public bool FirstCaptain { get; set; }

        /// <summary>
        /// Set when the captain died and the player has still to choose how to go on.
        /// </summary>
        public bool AwaitingChoices { get; set; }

        public bool PlayerAwaitingPlacement { get; set; }

        public string CurrentSkylessScene { get; set; }

        public GeneratedWorld GeneratedWorld { get; set; }

        /// <summary>
        /// Every slot the character's locomotives have had; AvailableSlots are those the current
        /// locomotive has.
        /// </summary>
        public List<Slot> Slots { get; set; }

        [JsonIgnore]
        public List<Slot> AvailableSlots { get; set; }

        /// <summary>
        /// Available slots whose fitted item the character no longer meets the requirements of.
        /// </summary>
        [JsonIgnore]
        public List<Slot> IneligibleThings { get; set; }

        /// <summary>
        /// Items stored at the bank, with their quantities.
        /// </summary>
        [JsonIgnore]
        public Dictionary<Quality, int> BankedItems { get; set; }

        public Dictionary<int, int> BankedItemIds { get; set; }

        public List<ProspectDataModel> PlayerProspects { get; set; }

        public List<BargainDataModel> PlayerBargains { get; set; }

        /// <summary>
        /// Titles of the hidden must-events the character was recently sent into.
        /// </summary>
        public List<string> RecentHiddenMustEvents { get; set; }

        public OverheatState OverheatState { get; set; }

        public int Heat { get; set; }

        public float PercentageThroughFuel { get; set; }

        public float PercentageThroughSupply { get; set; }

        public int SupplyConsumption { get; set; }

        public float FuelEfficiency { get; set; }

        /// <summary>
        /// Brings the list of ineligible fitted items up to date after equipment or qualities
        /// changed.
        /// </summary>
        public void UpdateEquipList()
        {
            IneligibleThings = AvailableSlots
                .Where(x => x.EquippedItem != null && !x.EquippedItem.OpenFor(this))
                .ToList();
            UpdateLevelModifiers();
        }

        /// <summary>
        /// What is fitted in the current locomotive's slots counts as equipped too.
        /// </summary>
        protected override IEnumerable<Quality> EquippedQualities()
        {
            return base.EquippedQualities().Concat(AvailableSlots
                .Where(x => x.EquippedItem != null && x.EquippedItem.AssociatedQuality != null)
                .Select(x => x.EquippedItem.AssociatedQuality));
        }

        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            BankedItemIds = BankedItems.Where(x => x.Key != null).ToDictionary(x => x.Key.Id, x => x.Value);
        }

        /// <summary>
        /// A loaded character's banked items hold qualities known only by id until the character
        /// service links them to the content's qualities.
        /// </summary>
        [OnDeserialized]
        internal void OnSkylessDeserialized(StreamingContext context)
        {
            if (Slots == null)
                Slots = new List<Slot>();
            if (PlayerProspects == null)
                PlayerProspects = new List<ProspectDataModel>();
            if (PlayerBargains == null)
                PlayerBargains = new List<BargainDataModel>();
            if (RecentHiddenMustEvents == null)
                RecentHiddenMustEvents = new List<string>();
            AvailableSlots = new List<Slot>();
            IneligibleThings = new List<Slot>();
            BankedItems = new Dictionary<Quality, int>();
            if (BankedItemIds != null)
            {
                foreach (var pair in BankedItemIds)
                    BankedItems[new Quality { Id = pair.Key }] = pair.Value;
            }
        }
    }
}
