/*
 * Keeps a HUD grid of status icons in step with the player's current heat manifest effects.
 * UpdateManifestEffects expects the full current list on every call. For each of three icon kinds,
 * it instantiates the prefab under Trans and binds a tooltip when a matching effect is present,
 * and destroys the icon when none is. The three cached instance fields are the only state, so
 * repeated calls with the same list change nothing.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Player;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{


    public class HUDEffectGridPresenter : Presenter
    {
        [Header("Manifest Effects Prefabs")]
        public GameObject DecreasedThrust;
        public GameObject IncresedLatThrust;
        public GameObject FaultyWeapon;

        /// <summary>
        /// These hold the live icon instances and are null while the matching effect is absent; the
        /// null checks below depend on this.
        /// </summary>
        private GameObject _decreasedThrustGo;
        private GameObject _increasedThrustGo;
        private GameObject _faultyWeaponGo;

        public override string PrefabPath => "Prefabs/UI/Views/HUD/HUDEffectGrid";

        /// <summary>
        /// The list must not be null, since Any throws on a null source; an empty list removes all
        /// three icons.
        /// </summary>
        public void UpdateManifestEffects(List<HeatQualitativeConsequence.ManifestEffect> effects)
        {
            // Thruster Effect
            if (effects.Any(x => x == HeatQualitativeConsequence.ManifestEffect.ThrusterOff))
            {
                if (_decreasedThrustGo == null)
                {
                    _decreasedThrustGo = Instantiate(DecreasedThrust, Trans);
                    Tooltip.Bind(_decreasedThrustGo, "Your engines aren't working at full power!");
                }
            }
            else
            {
                if (_decreasedThrustGo != null)
                {
                    Destroy(_decreasedThrustGo);
                    // Resetting the field lets a later call with the effect present create a fresh
                    // icon instead of assuming one exists.
                    _decreasedThrustGo = null;
                }
            }

            // Increased Thruster Effect
            if (effects.Any(x => x == HeatQualitativeConsequence.ManifestEffect.ThrusterOverdrive))
            {
                if (_increasedThrustGo == null)
                {
                    _increasedThrustGo = Instantiate(IncresedLatThrust, Trans);
                    Tooltip.Bind(_increasedThrustGo, "Your engines are out of control!");
                }
            }
            else
            {
                if (_increasedThrustGo != null)
                {
                    Destroy(_increasedThrustGo);
                    _increasedThrustGo = null;
                }
            }

            //Weapon Effect
            if (effects.Any(x => x == HeatQualitativeConsequence.ManifestEffect.PrimaryWeaponOff ||
                                 x == HeatQualitativeConsequence.ManifestEffect.SecondaryWeaponOff))
            {
                // One icon covers either the primary or the secondary weapon being off, so with
                // both off only a single icon appears.
                if (_faultyWeaponGo == null)
                {
                    _faultyWeaponGo = Instantiate(FaultyWeapon, Trans);
                    Tooltip.Bind(_faultyWeaponGo, "You can no longer fire one of your weapons!");
                }
            }
            else
            {
                if (_faultyWeaponGo != null)
                {
                    Destroy(_faultyWeaponGo);
                    _faultyWeaponGo = null;
                }
            }
        }
    }
}
