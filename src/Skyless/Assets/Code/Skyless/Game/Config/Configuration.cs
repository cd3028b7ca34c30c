/*
 * Holds the game's tunable settings as one Unity ScriptableObject asset, whose public fields are
 * serialized and edited in the Inspector under Odin TitleGroup headings and Range sliders. Code
 * that holds the asset as an IConfiguration reads each value through an explicit interface
 * property that returns the matching field. Those properties are reachable only through an
 * IConfiguration reference, not through a Configuration-typed variable. Every field except the
 * three provocation cooldowns has such a property. Those three are read through
 * ProvocationCooldown, which maps an event to its cooldown. EditorMode is the one interface member
 * with a setter.
 */
using System;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using Sirenix.OdinInspector;
using ProvocationEvent=Skyless.Assets.Code.Skyless.AI.ProvocationEvent;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    /// <summary>
    /// CreateAssetMenu adds an entry at this menu path under Assets &gt; Create, and a new asset is
    /// named "Skyless Configuration". Fields without initializers start a new asset at zero, null,
    /// false or a zero vector.
    /// </summary>
    [CreateAssetMenu(fileName = "Skyless Configuration", menuName = "Skyless Objects/Configuration/Skyless Configuration", order = 1)]
    public class Configuration : ScriptableObject, IConfiguration
    {
        public string GameVersion;

        public string DataDirectory;
        public string RootStorageDirectory;
        public string ResourcesDirectory;
        public string DataRootDirectoryUrl;

        /// <summary>
        /// The interface property returns this same array reference, so elements changed through it
        /// are changed on the asset itself.
        /// </summary>
        public RegionData[] BaseGameRegions;	

        /// <summary>
        /// HideInInspector keeps this public field serialized but out of the Inspector. Code can
        /// still change it through the setter on IConfiguration.EditorMode.
        /// </summary>
        [HideInInspector]
        public bool EditorMode;

        public Vector2 MinResolution;

        public int HighWildernessAreaId;
        public int HighWildernessSettingId;
        public string DefaultPlayerName;
        public int MaxPlayerLevel;
        public Vector2 PlayerStartLocation;
        public int DefaultSpawnPeriod;
        public int GlobalSpawnRate;
        public int LayoutDistance;
        public float CooldownBetweenDamage;
        public int BaseDamage;
        public int SomeDamageModifier;
        public int LotsDamageModifier;

        public float FuelConsumptionModifier;
        public float SupplyConsumptionModifier;

        public int TerrorUpdatePeriod;

        public int AgentTimeoutCheckSeconds;
        public float ThermalTerrorMultiplier;
        public int FogMaskTileWidth;
        public int ProspectsAllowed;
        public int SpawnDistance;
        public float CombatAggroRange;

        /// <summary>
        /// TitleGroup starts an Odin Inspector heading named Terror Periods. The positional
        /// arguments mean no subtitle, left alignment, a horizontal line, a bold title, no indent
        /// and order 0. Every later TitleGroup here passes the same arguments with its own title.
        /// </summary>
        [TitleGroup("Terror Periods", null, TitleAlignments.Left, true, true, false, 0)]
        public float BaseTerrorGain;
        public float MedTerrorGain;
        public float MaxTerrorGain;
        public float TerrorLoss;
        public float CameraClampDistance;

        [TitleGroup("Heat", null, TitleAlignments.Left, true, true, false, 0)]
        public float HeatPerBurstLateral;
        public float HeatDissipation;
        public float HeatHullDamage;
        public float OverheatingDuration;
        public float OverheatingHeatReduction;
        public float OverheatingExitPeriod;

        [TitleGroup("Wrath Chaining", null, TitleAlignments.Left, true, true, false, 0)]
        public float WrathChainingDistance;

        public float WrathUnchainingDistance;
        public int VengenceAmount;
        public float VengenceDistance;

        [TitleGroup("Provocations", null, TitleAlignments.Left, true, true, false, 0)]
        public int ProvocationTime;

        /// <summary>
        /// Range(0, 1) shows the field as a 0–1 slider in the Inspector only. It does not clamp
        /// values assigned from code, and the interface property returns the field as stored.
        /// </summary>
        [Range(0, 1)]
        [TitleGroup("DamageEffects", null, TitleAlignments.Left, true, true, false, 0)]
        public float Level1DamageTheshold;

        [Range(0, 1)]
        public float Level2DamageTheshold;

        /// <summary>
        /// From here on, field initializers only seed a newly created asset. Once an asset is
        /// saved, its stored values are what the getters return, and changing these literals does
        /// not alter assets that already exist.
        /// </summary>
        public float ProcGenPadding = 512;

        public float SuppliesConsumedByScout = 0.2f;
        public float DockAnimDuration = 3;
        public float AgentDistanceCheck = 4000;
        public int SpawnPlacementAttempts = 5;
        public float BaseFuelTime = 30;

        [TitleGroup("Combat", null, TitleAlignments.Left, true, true, false, 0)]
        public float InCombatCheckDistance = 2000f;
        public int SurroundingLeavesRadius = 350;

        [TitleGroup("Camera", null, TitleAlignments.Left, true, true, false, 0)]
        public float MinZoom = 490f;
        public float PunchoutIncrease = 0.2f;

        [TitleGroup("Leaving Region Distances", null, TitleAlignments.Left, true, true, false, 0)]
        public float LeavingDistance1 = 100;
        public float LeavingDistance2 = 200;


        /// <summary>
        /// Heat limits are integers while the heat rates above are floats. With the defaults,
        /// NearOverheat 70 is 70% of MaxHeat 100.
        /// </summary>
        public int MaxHeat = 100;
        public int NearOverheat = 70;

        
        /// <summary>
        /// Scout settings come as Level1/Level2 pairs, each read by its own interface property. The
        /// defaults give range 5000 with 1 item, and range 10000 with 3 items.
        /// </summary>
        [TitleGroup("Scouts", null, TitleAlignments.Left, true, true, false, 0)]
        public float SearchRangeLevel1 = 5000f;
        public float SearchRangeLevel2 = 10000f;
        public int ItemsFoundLevel1 = 1;
        public int ItemsFoundLevel2 = 3;

        public float ChartUpdateRadius = 550f;

        [TitleGroup("Halos", null, TitleAlignments.Left, true, true, false, 0)]
        public int HaloDamagePeriod = 1;

        public int HaloQEffectPeriod = 1;

        [TitleGroup("Physics", null, TitleAlignments.Left, true, true, false, 0)]
        public float ForceToMaxSpeedScaleDecrease = 0.004f;
        public float IncreaseSpeedScale = 2.5f;

        [TitleGroup("Provocation Cooldowns", null, TitleAlignments.Left, true, true, false, 0)]
        public float EnterAgentsLightCooldown = 10;

        public float ActorEntersLightCooldown = 10;
        public float CollisionCooldown = 10;
        public float CombatThreshold = 20;


        [TitleGroup("Chart", null, TitleAlignments.Left, true, true, false, 0)]
        public float MinChartZoom = 1;
        public float MaxChartZoom = 10;
        public float LabelFadeThreshold = 4f;

        [TitleGroup("Turret", null, TitleAlignments.Left, true, true, false, 0)]
        public float TurretDistanceThreshold = 50f;

        [TitleGroup("Agent Name", null, TitleAlignments.Left, true, true, false, 0)]
        public float AgentTypeNameCooldown = 120f;
        public float HideNameAfter = 16f;

        /// <summary>
        /// Each explicit property reads its field on every call with no cached copy, so a value
        /// changed on the asset is seen at the next read.
        /// </summary>
        string IConfiguration.GameVersion { get { return GameVersion; } }
        string IConfiguration.DataDirectory { get { return DataDirectory; } }
        string IConfiguration.RootStorageDirectory { get { return RootStorageDirectory; } }
        string IConfiguration.ResourcesDirectory { get { return ResourcesDirectory; } }
        string IConfiguration.DataRootDirectoryUrl { get { return DataRootDirectoryUrl; } }
        RegionData[] IConfiguration.BaseGameRegions { get { return BaseGameRegions; } }
        float IConfiguration.ProcGenPadding { get { return ProcGenPadding; } }
        /// <summary>
        /// The setter writes the serialized field itself, so the field and the interface property
        /// always report the same flag.
        /// </summary>
        bool IConfiguration.EditorMode { get { return EditorMode; } set { EditorMode = value; } }
        Vector2 IConfiguration.MinResolution { get { return MinResolution; } }
        int IConfiguration.HighWildernessAreaId  { get { return HighWildernessAreaId; }}
        int IConfiguration.HighWildernessSettingId  { get { return HighWildernessSettingId; }}
        string IConfiguration.DefaultPlayerName { get { return DefaultPlayerName; } }
        int IConfiguration.MaxPlayerLevel { get { return MaxPlayerLevel; } }
        Vector2 IConfiguration.PlayerStartLocation { get { return PlayerStartLocation; } }
        int IConfiguration.GlobalSpawnRate { get { return GlobalSpawnRate; } }
        int IConfiguration.SpawnDistance { get { return SpawnDistance; } }
        float IConfiguration.CooldownBetweenDamage { get { return CooldownBetweenDamage; } }
        int IConfiguration.BaseDamage { get { return BaseDamage; } }
        int IConfiguration.SomeDamageModifier { get { return SomeDamageModifier; } }
        int IConfiguration.LotsDamageModifier { get { return LotsDamageModifier; } }
        float IConfiguration.FuelConsumptionModifier { get { return FuelConsumptionModifier; } }
        float IConfiguration.SupplyConsumptionModifier { get { return SupplyConsumptionModifier; } }
        int IConfiguration.TerrorUpdatePeriod { get { return TerrorUpdatePeriod; } }
        int IConfiguration.AgentTimeoutCheckSeconds { get { return AgentTimeoutCheckSeconds; } }
        float IConfiguration.ThermalTerrorMultiplier { get { return ThermalTerrorMultiplier; } }
        float IConfiguration.HeatPerBurstLateral { get { return HeatPerBurstLateral; } }
        float IConfiguration.HeatDissipation { get { return HeatDissipation; } }
        int IConfiguration.ProvocationTime { get { return ProvocationTime; } }
        int IConfiguration.FogMaskTileWidth { get { return FogMaskTileWidth; } }
        float IConfiguration.CombatAggroRange  { get { return CombatAggroRange; } }
        float IConfiguration.SuppliesConsumedByScout { get { return SuppliesConsumedByScout; } }
        float IConfiguration.DockAnimDuration { get { return DockAnimDuration; } }
        int IConfiguration.ProspectsAllowed { get { return ProspectsAllowed; } }
        float IConfiguration.InCombatCheckDistance { get { return InCombatCheckDistance; } }
        int IConfiguration.LayoutDistance { get { return LayoutDistance; } }
        int IConfiguration.DefaultSpawnPeriod { get { return DefaultSpawnPeriod; } }
        float IConfiguration.BaseTerrorGain { get { return BaseTerrorGain; } }
        float IConfiguration.MedTerrorGain { get { return MedTerrorGain; } }
        float IConfiguration.MaxTerrorGain { get { return MaxTerrorGain; } }
        float IConfiguration.TerrorLoss { get { return TerrorLoss; } }
        /// <summary>
        /// The interface name AgentDisCheck differs from the field name AgentDistanceCheck, so a
        /// search or rename on one name will not find the other.
        /// </summary>
        float IConfiguration.AgentDisCheck { get { return AgentDistanceCheck; } }
        float IConfiguration.MinZoom { get { return MinZoom; } }
        float IConfiguration.PunchoutIncrease { get { return PunchoutIncrease; } }
        float IConfiguration.LeavingDistance1 { get { return LeavingDistance1; } }
        float IConfiguration.LeavingDistance2 { get { return LeavingDistance2; } }
        float IConfiguration.HeatHullDamage { get { return HeatHullDamage; } }
        float IConfiguration.OverheatingDuration { get { return OverheatingDuration; } }
        float IConfiguration.OverheatingHeatReduction { get { return OverheatingHeatReduction; } }
        float IConfiguration.OverheatingExitPeriod { get { return OverheatingExitPeriod; } }
        int IConfiguration.MaxHeat { get { return MaxHeat; } }
        int IConfiguration.NearOverheat { get { return NearOverheat; } }
        float IConfiguration.CameraClampDistance { get { return CameraClampDistance; } }

        int IConfiguration.HaloDamagePeriod { get { return HaloDamagePeriod; } }
        int IConfiguration.HaloQEffectPeriod { get { return HaloQEffectPeriod; } }


        int IConfiguration.SurroundingLeavesRadius { get { return SurroundingLeavesRadius; } }


        float IConfiguration.SearchRangeLevel1 { get { return SearchRangeLevel1; } }
        float IConfiguration.SearchRangeLevel2 { get { return SearchRangeLevel2; } }
        int IConfiguration.ItemsFoundLevel1 { get { return ItemsFoundLevel1; } }
        int IConfiguration.ItemsFoundLevel2 { get { return ItemsFoundLevel2; } }


        int IConfiguration.SpawnPlacementAttempts { get { return SpawnPlacementAttempts; } }

        float IConfiguration.IncreaseSpeedScale { get { return IncreaseSpeedScale; } }
        float IConfiguration.ForceToMaxSpeedScaleDecrease { get { return ForceToMaxSpeedScaleDecrease; } }

        /// <summary>
        /// This public method is callable on Configuration directly. A switch returns the cooldown
        /// field for each of three events; for example, CollisionWithActor yields
        /// CollisionCooldown, which is 10 by default.
        /// </summary>
        public float ProvocationCooldown(ProvocationEvent e)
        {
            switch (e)
            {
                case ProvocationEvent.ActorEntersHeadlight:  return ActorEntersLightCooldown;
                case ProvocationEvent.EntersActorsHeadlight: return EnterAgentsLightCooldown;
                case ProvocationEvent.CollisionWithActor:    return CollisionCooldown;

                // Any other event value returns -1. None of the three cooldowns has a negative
                // default (each defaults to 10), so a negative result marks an event with no
                // configured cooldown.
                default: return -1f;
            }
        }

        float IConfiguration.WrathChainingDistance { get { return WrathChainingDistance; } }
        float IConfiguration.WrathUnchainingDistance { get { return WrathUnchainingDistance; } }
        int IConfiguration.VengenceAmount { get { return VengenceAmount; } }
        float IConfiguration.VengenceDistance { get { return VengenceDistance; } }

        /// <summary>
        /// The interface spells this CombatTheshold while the field is CombatThreshold, so renaming
        /// either one means updating this mapping by hand.
        /// </summary>
        float IConfiguration.CombatTheshold { get { return CombatThreshold; } }

        float IConfiguration.Level1DamageTheshold { get { return Level1DamageTheshold; } }
        float IConfiguration.Level2DamageTheshold { get { return Level2DamageTheshold; } }
        float IConfiguration.ChartUpdateRadius { get { return ChartUpdateRadius; } }
        float IConfiguration.BaseFuelTime { get { return BaseFuelTime; } }



        float IConfiguration.MinChartZoom { get { return MinChartZoom; } }
        float IConfiguration.MaxChartZoom { get { return MaxChartZoom; } }
        float IConfiguration.LabelFadeThreshold { get { return LabelFadeThreshold; } }
        float IConfiguration.TurretDistanceThreshold { get { return TurretDistanceThreshold; } }

        float IConfiguration.AgentTypeNameCooldown { get { return AgentTypeNameCooldown; } }
        float IConfiguration.HideNameAfter { get { return HideNameAfter; } }



    }
}
