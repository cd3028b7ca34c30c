using System;

namespace Skyless.Assets.Code.Skyless.Game.Player
{
    /// <summary>
    /// What overheating does from a heat level on: the effect that shows on the ship.
    /// </summary>
    [Serializable]
    public class HeatQualitativeConsequence
    {
        public enum ManifestEffect
        {
            None,
            ThrusterOff,
            ThrusterOverdrive,
            PrimaryWeaponOff,
            SecondaryWeaponOff
        }
    }
}
