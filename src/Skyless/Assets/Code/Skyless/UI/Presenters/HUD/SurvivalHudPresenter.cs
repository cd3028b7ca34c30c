/*
 * Drives the survival HUD, keeping one backing field per stat and refreshing the matching text,
 * dial or bar as soon as a property is set. Fuel and supplies play a sound when they drop. Hull
 * and max hull both feed UpdateHull. Hold values go through UpdateOther to UpdateHold, and crew
 * and quarters go through UpdateCrew. Init pushes every starting value through those same setters
 * and percentage methods, then binds hover tooltips whose text is built at hover time from the
 * current fields. Init also seeds the terror state that Update polls each frame to drive the pulse
 * animator.
 */
#region

using System.Collections.Generic;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Utility_Scripts;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class SurvivalHudPresenter : Presenter, ISurvivalHudPresenter
    {
        public RotationOverPercent FuelPercent;
        public Text FuelValueText;
        public RotationOverPercent SuppliesPercent;
        public Text SuppliesValueText;
        public RotationOverPercent TerrorPercent;
        public Text ConditionValueText;
        public PositionOverPercent HullPercent;
        public Text CrewValueText;
        public Text HoldValueText;
        public GameObject FuelTooltipObj;
        public GameObject SuppliesTooltipObj;
        public GameObject HullTooltipObj;
        public GameObject TerrorTooltipObj;
        public GameObject TerrorSkullTooltipObj;
        public GameObject CrewTooltipObj;
        public GameObject HoldTooltipObj;
        public Animator PulseAnimator;
        public Animator HullChangeAnimator;
        public Animator HaloSuppliesChangeAnimator;
        public HUDEffectGridPresenter EffectsGrid;
        private bool _playerIsDocked;


        private int _fuel;
        /// <summary>
        /// Whole-number fuel percent kept only for the fuel tooltip, e.g. a fraction of 0.456 is
        /// stored as 46.
        /// </summary>
        public int _fuelPercent;

        private int _supplies;
        public int _suppliesPercent;

        /// <summary>
        /// Terror on a 0–100 scale, kept for the terror tooltip.
        /// </summary>
        private int _terrorPercent;

        private int _condition;

        private int _hull;

        private int _maxHull;

        private int _occupiedHold;

        private int _hold;

        private int _crew;

        private int _quarters;


        private bool _displayingTerrorWarning;
        private bool _displayingHullWarning;

        [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject] private ICharacterUpdateHandler _characterUpdateHandler;

        /// <summary>
        /// Setting docked status also rewrites the hold text through UpdateOther.
        /// </summary>
        public bool PlayerIsDocked
        {
            get { return _playerIsDocked; }
            set
            {
                _playerIsDocked = value;
                UpdateOther();
            }
        }

        public int Fuel
        {
            get { return _fuel; }
            set
            {
                // The use sound plays only on a decrease; an equal or larger value is silent.
                // Since the field starts at 0, the first positive value set by Init never plays
                // it.
                if (value < _fuel)
                {
                    Sound.Play(Sound.SFXList.UseSupplies);
                }
                _fuel = value;
                FuelValueText.text = value.ToString();
            }
        }

        public int Supplies
        {
            get { return _supplies; }
            set
            {
                if (value < _supplies)
                {
                    Sound.Play(Sound.SFXList.UseSupplies);
                }
                _supplies = value;
                SuppliesValueText.text = value.ToString();
            }
        }

        /// <summary>
        /// Condition is shown as text and is also the level looked up by TerrorTooltip for its
        /// description.
        /// </summary>
        public int Condition
        {
            get { return _condition; }
            set
            {
                _condition = value;
                ConditionValueText.text = value.ToString();
            }
        }

        /// <summary>
        /// Setting Hull or MaxHull re-runs UpdateHull, so either order of updates leaves the bar
        /// consistent with both values.
        /// </summary>
        public int Hull
        {
            get { return _hull; }
            set
            {
                _hull = value;
                UpdateHull();
            }
        }

        public int MaxHull
        {
            get { return _maxHull; }
            set
            {
                _maxHull = value;
                UpdateHull();
            }
        }

        public int OccupiedHold
        {
            get { return _occupiedHold; }
            set
            {
                _occupiedHold = value;
                UpdateOther();
            }
        }

        public int Hold
        {
            get { return _hold; }
            set
            {
                _hold = value;
                UpdateOther();
            }
        }

        public int Crew
        {
            get { return _crew; }
            set
            {
                _crew = value;
                UpdateCrew();
            }
        }

        public int Quarters
        {
            get { return _quarters; }
            set
            {
                _quarters = value;
                UpdateCrew();
            }
        }

        /// <summary>
        /// Takes a 0–1 fraction: the dial animates to it and the tooltip keeps it rounded to a
        /// whole percent.
        /// </summary>
        public void UpdateFuelPercentage(float percentage)
        {
            FuelPercent.SetValue(percentage);
            _fuelPercent = Mathf.RoundToInt(percentage*100);
        }

        public void UpdateSuppliesPercentage(float percentage)
        {
            // A multiplier above 1 sets the effect to 2 and below 1 sets it to 0. Exactly 1.0
            // leaves the animator on whatever value it already had.
            if (_characterUpdateHandler.HaloSuppliesMultiplier > 1.0f)
            {
                HaloSuppliesChangeAnimator.SetInteger("HaloSuppliesEffect", 2);
            }
            if (_characterUpdateHandler.HaloSuppliesMultiplier < 1.0f)
            {
                HaloSuppliesChangeAnimator.SetInteger("HaloSuppliesEffect", 0);
            }
            SuppliesPercent.SetValue(percentage);
            _suppliesPercent = Mathf.RoundToInt(percentage*100);
        }

        public void UpdateTerrorPercentage(int terrorLevel)
        {
            // terrorLevel arrives as 0–100 and is scaled to a fraction for the dial, e.g. 40
            // becomes 0.4.
            TerrorPercent.SetValue(terrorLevel/100f);
            _terrorPercent = terrorLevel;
        }

        public void UpdateManifestEffects(List<HeatQualitativeConsequence.ManifestEffect> effects)
        {
            EffectsGrid.UpdateManifestEffects(effects);
        }

        /// <summary>
        /// Picks a change animation by comparing the new fraction with the bar's current Percent,
        /// which may still be mid-tween. For example, Hull 30 and MaxHull 60 gives 0.5; against a
        /// bar at 0.75 it sets HullChange to 0 (shrinking), and against a bar below 0.5 it sets 2
        /// (growing).
        /// </summary>
        public void UpdateHull()
        {
            if (Hull != 0 && MaxHull != 0)
            {
                float hullPercent = (Hull/(float) MaxHull);
                if (HullPercent.Percent > hullPercent || HullPercent.Percent < hullPercent)
                {
                    HullChangeAnimator.SetInteger("HullChange", HullPercent.Percent > hullPercent ? 0 : 2);
                }
            }
            // With MaxHull at 0 the bar is left untouched, which avoids dividing by zero. In Init,
            // Hull is set before MaxHull, so the first call returns without moving the bar and the
            // second one places it.
            if (MaxHull != 0)
                HullPercent.SetValue(Hull/(float) MaxHull);
        }

        public void UpdateCrew()
        {
            // Shown as "crew/quarters", e.g. "12/20".
            CrewValueText.text = Crew + "/" + Quarters;
        }

        public void UpdateOther()
        {
            UpdateHold();
        }

        public void UpdateHold()
        {
            HoldValueText.text = OccupiedHold + "/" + Hold;
        }

        /// <summary>
        /// Must run once the view exists; after it, the tooltips and the pulse animator are live.
        /// The tooltip callbacks read fields when hovered, so later property changes appear without
        /// rebinding.
        /// </summary>
        public void Init(int startingFuel, float percentageFuel, int startingSupplies, float percentageSupplies,
            int startingCondition, int startingTerrorValue, bool isPlayerDocked,
            int playerHull, int playerMaxHull, int startingCrew, int startingQuarters)
        {
            Fuel = startingFuel;
            UpdateFuelPercentage(percentageFuel);

            Supplies = startingSupplies;
            UpdateSuppliesPercentage(percentageSupplies);

            Condition = startingCondition;

            UpdateTerrorPercentage(startingTerrorValue);

            PlayerIsDocked = isPlayerDocked;

            Hull = playerHull;

            MaxHull = playerMaxHull;

            Crew = startingCrew;

            Quarters = startingQuarters;

            Tooltip.Bind(FuelTooltipObj, "燃料", FuelTooltip);
            Tooltip.Bind(SuppliesTooltipObj, "补给品", SuppliesTooltip);
            Tooltip.Bind(TerrorTooltipObj, "恐惧", TerrorTooltip);
            // The terror dial and the skull icon share one tooltip callback.
            Tooltip.Bind(TerrorSkullTooltipObj, "恐惧", TerrorTooltip);
            Tooltip.Bind(CrewTooltipObj, "车组", CrewTooltip);
            Tooltip.Bind(HullTooltipObj, "船体", HullTooltip);
            Tooltip.Bind(HoldTooltipObj, "Hold", HoldTooltip);
            // Seeds the cached state so Update does not fire a redundant change on its first
            // frame.
            _playerTerrorState = _characterUpdateHandler.GetTerrorState();
            PulseAnimator.SetInteger("Pulse", _playerTerrorState);
        }

        /// <summary>
        /// Polls every frame and writes to the animator only when the terror state differs from the
        /// cached one.
        /// </summary>
        void Update()
        {
            if (_playerTerrorState != _characterUpdateHandler.GetTerrorState())
            {
                _playerTerrorState = _characterUpdateHandler.GetTerrorState();
                PulseAnimator.SetInteger("Pulse", _playerTerrorState);
            }
        }

        private string FuelTooltip()
        {
            return Fuel + "x 桶剩余。" + _fuelPercent + "% 当前燃料桶剩余。";
        }

        private string SuppliesTooltip()
        {
            return Supplies + "x 箱剩余。" + _suppliesPercent + "% 当前补给箱剩余。";
        }

        private string TerrorTooltip()
        {
            // The description comes from the Condition value, while the bracketed percent comes
            // from the terror dial's level.
            return "当前状态：" + _wellKnownQualityProvider.Condition().QualityLevelDescription(Condition) + " (" + _terrorPercent + "%)";
        }

        private string CrewTooltip()
        {
            return Crew + "车组成员";
        }

        private string HullTooltip()
        {
            return Hull + "/" + MaxHull;
        }

        private string HoldTooltip()
        {
            return OccupiedHold + "/" + Hold;
        }

        /// <summary>
        /// Last terror state pushed to PulseAnimator; it stays 0 until Init runs.
        /// </summary>
        private int _playerTerrorState;

        /// <summary>
        /// Disposing destroys the whole HUD GameObject, not just this component.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Hiding only deactivates the object, so all fields and bindings survive for
        /// ShowHUDUiObject.
        /// </summary>
        public void HideHUDUiObject()
        {
            gameObject.SetActive(false);
        }
        public void ShowHUDUiObject()
        {
            gameObject.SetActive(true);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/HUD/SurvivalHUD"; }
        }
    }
}
