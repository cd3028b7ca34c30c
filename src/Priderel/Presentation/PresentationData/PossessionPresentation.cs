using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Interfaces;
using Skyless.Assets.Code.Priderel.Presentation.Constants;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A possessed quality as shown to the player. The character may be null, in which case
    /// nothing character-specific (equipment status, token replacement) is worked out.
    /// </summary>
    public class PossessionPresentation
    {
        public PossessionPresentation(IQPossession possession, Character character, IStoryFormatter formatter)
        {
            var quality = possession.AssociatedQuality;
            Id = quality.Id;
            var named = possession as CharacterQPossession;
            BaseName = quality.Name;
            NameWithoutSuffix = named == null || string.IsNullOrEmpty(named.Name) ? quality.Name : named.Name;
            Name = NameWithoutSuffix == quality.Name ? quality.Name : NameWithoutSuffix + " (" + quality.Name + ")";
            Description = formatter == null ? quality.Description : formatter.ReplaceAllTokens(quality.Description, character);
            ImageName = quality.Image;
            Nature = quality.Nature;
            Category = quality.Category;
            QualityGroup = string.IsNullOrEmpty(quality.Tag) ? PresentationConstants.DEFAULT_QUALITY_GROUP_TAG : quality.Tag;
            UsableStoryId = quality.UsableStoryId;

            Level = possession.Level;
            EffectiveLevelModifier = possession.EffectiveLevelModifier;
            LevelDescriptionOnly = quality.QualityLevelDescription(Level);
            LevelDescription = Name + " " + Level + (LevelDescriptionOnly == null ? string.Empty : " - " + LevelDescriptionOnly);
            QuestCompleted = quality.Cap.HasValue && Level >= quality.Cap.Value;

            Enhancements = new Dictionary<Quality, int>();
            if (quality.Enhancements != null)
            {
                foreach (var enhancement in quality.Enhancements)
                {
                    if (enhancement.AssociatedQuality == null)
                        continue;
                    int existing;
                    Enhancements.TryGetValue(enhancement.AssociatedQuality, out existing);
                    Enhancements[enhancement.AssociatedQuality] = existing + enhancement.Level;
                }
            }

            EquipmentStatus = GetEquipmentStatus(quality, character, Level);
        }

        /// <summary>
        /// The quality's id (the same as QualityId).
        /// </summary>
        public int Id { get; set; }
        public int QualityId { get { return Id; } }
        /// <summary>
        /// The quality's name, or for a possession the player named, "Given Name (Quality Name)".
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The name the player gave the possession, or the quality's name.
        /// </summary>
        public string NameWithoutSuffix { get; set; }
        /// <summary>
        /// The quality's own name.
        /// </summary>
        public string BaseName { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public Nature Nature { get; set; }
        public Category Category { get; set; }
        public string QualityGroup { get; set; }
        public int Level { get; set; }
        public int EffectiveLevelModifier { get; set; }
        public string LevelDescription { get; set; }
        /// <summary>
        /// The quality's text for this level, or null when it has none.
        /// </summary>
        public string LevelDescriptionOnly { get; set; }
        /// <summary>
        /// For a quest: whether it has reached its cap.
        /// </summary>
        public bool QuestCompleted { get; set; }
        public Dictionary<Quality, int> Enhancements { get; set; }
        public EquipmentStatus EquipmentStatus { get; set; }
        public int UsableStoryId { get; set; }

        /// <summary>
        /// The effective level, followed by the modifier when there is one: "7 (+2)".
        /// </summary>
        public string LevelAndModifier
        {
            get
            {
                if (EffectiveLevelModifier == 0)
                    return Level.ToString();
                return (Level + EffectiveLevelModifier) + " (" + (EffectiveLevelModifier > 0 ? "+" : "") + EffectiveLevelModifier + ")";
            }
        }


        static EquipmentStatus GetEquipmentStatus(Quality quality, Character character, int level)
        {
            if (character == null || quality.AssignToSlot == null || level <= 0)
                return EquipmentStatus.Unusable;
            var slot = character.GetPossession(quality.AssignToSlot);
            if (slot != null && slot.EquippedPossession != null && Equals(slot.EquippedPossession.AssociatedQuality, quality))
                return EquipmentStatus.Equipped;
            return EquipmentStatus.Equippable;
        }
    }
}
