using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    /// <summary>
    /// The game's named sound effects, read from Resources (Audio/SFXList).
    /// </summary>
    public class SFXList : ScriptableObject
    {
        public SoundDefinition DefaultInteract;
        public SoundDefinition DefaultBreakOpen;
        public SoundDefinition DefaultLoot;
        public SoundDefinition DefaultSmashThrough;
        public SoundDefinition InteractMine;
        public SoundDefinition InteractHarvest;
        public SoundDefinition TerrorSpike;
        public SoundDefinition ShopPurchase;
        public SoundDefinition Equip;
        public SoundDefinition Unequip;
        /// <summary>A bare clip: the message log plays it as it is, at full volume and pitch.</summary>
        public AudioClip LogMessage;
        public SoundDefinition DiscoverLabel;
        public SoundDefinition ActionUnavailable;
        public SoundDefinition ChartClose;
        public SoundDefinition UseSupplies;
        public SoundDefinition ChallengeSuccess;
        public SoundDefinition ChallengePartialFail;
        public SoundDefinition ChallengeFail;
    }
}
