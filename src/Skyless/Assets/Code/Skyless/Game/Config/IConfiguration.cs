/*
 * Declares two getter-only contracts. ILevelProgression supplies an array of LevelProperties.
 * IConfiguration gathers game-wide values in one place: data paths and version, base regions,
 * spawn and damage tuning, heat, terror, camera, chart and combat values. Callers read tuning
 * through this interface rather than through fixed constants.
 */
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
	public interface ILevelProgression
	{
		/// <summary>
		/// The interface sets no rule for array order or length; those are up to the
		/// implementation.
		/// </summary>
		LevelProperties[] LevelProgression { get; }
	}

	public interface IConfiguration
	{
		string GameVersion { get; }
		string DataDirectory { get; }
		string RootStorageDirectory { get; }
		string ResourcesDirectory { get; }
		string DataRootDirectoryUrl { get; }
		RegionData[] BaseGameRegions { get; }
		float ProcGenPadding { get; }
		/// <summary>
		/// EditorMode is the only member in IConfiguration with a setter, so it is the one value
		/// that callers can change through this interface.
		/// </summary>
		bool EditorMode { get; set; }
		Vector2 MinResolution { get; }
		int HighWildernessAreaId { get; }
		int HighWildernessSettingId { get; }
		string DefaultPlayerName { get; }
		int MaxPlayerLevel { get; }

		Vector2 PlayerStartLocation { get; }
		int DefaultSpawnPeriod { get; }
		int GlobalSpawnRate { get; }
		int SpawnDistance { get; }
		int LayoutDistance { get; }
		float CooldownBetweenDamage { get; }
		int BaseDamage { get; }
		int SomeDamageModifier { get; }
		int LotsDamageModifier { get; }
		float FuelConsumptionModifier { get; }
		float SupplyConsumptionModifier { get; }
		int TerrorUpdatePeriod { get; }
		int AgentTimeoutCheckSeconds { get; }
		float ThermalTerrorMultiplier { get; }
		float HeatPerBurstLateral { get; }
		float HeatDissipation { get; }
		int ProvocationTime { get; }
		float HeatHullDamage { get; }
		float OverheatingDuration { get; }
		float OverheatingHeatReduction { get; }
		float OverheatingExitPeriod { get; }
		/// <summary>
		/// Heat limits are ints, which matches ICharacterUpdateHandler.HeatIncrease and
		/// ICharacterObservable.WhenHeatChange; the per-burst and dissipation rates above are
		/// floats.
		/// </summary>
		int MaxHeat { get; }
		int NearOverheat { get; }
		int FogMaskTileWidth { get; }
		float CombatAggroRange { get; }
		float SuppliesConsumedByScout { get; }
		float DockAnimDuration { get; }

		int ProspectsAllowed { get; }
		float AgentDisCheck { get; }
		float InCombatCheckDistance { get; }
		int SpawnPlacementAttempts { get; }

		/// <summary>
		/// Terror rates are floats, while ICharacterUpdateHandler has both a float-time
		/// TerrorIncrease and an overload taking a single int.
		/// </summary>
		float BaseTerrorGain { get; }
		float MedTerrorGain { get; }
		float MaxTerrorGain { get; }
		float TerrorLoss { get; }


		float MinZoom { get; }
		float PunchoutIncrease { get; }
		float LeavingDistance1 { get; }
		float LeavingDistance2 { get; }
		float CameraClampDistance { get; }

		int HaloDamagePeriod { get; }
		int HaloQEffectPeriod { get; }
		int SurroundingLeavesRadius { get; }
		/// <summary>
		/// Search range and items found each come as a Level1 and Level2 pair, as do the damage
		/// thresholds below; adding a third level would need new members.
		/// </summary>
		float SearchRangeLevel1 { get; }
		float SearchRangeLevel2 { get; }
		int ItemsFoundLevel1 { get; }
		int ItemsFoundLevel2 { get; }

		float IncreaseSpeedScale { get; }
		float ForceToMaxSpeedScaleDecrease { get; }

		/// <summary>
		/// This is the only member that takes an argument, so the cooldown can differ for each
		/// ProvocationEvent instead of being one value.
		/// </summary>
		float ProvocationCooldown(ProvocationEvent e);
		float WrathChainingDistance { get; }
		float WrathUnchainingDistance { get; }
		int VengenceAmount { get; }
		float VengenceDistance { get; }
		float CombatTheshold { get; }
		float Level1DamageTheshold { get; }
		float Level2DamageTheshold { get; }
		float ChartUpdateRadius { get; }
		float BaseFuelTime { get; }
		float MinChartZoom { get; }
		float MaxChartZoom { get; }
		float LabelFadeThreshold { get; }
		float TurretDistanceThreshold { get; }

		float AgentTypeNameCooldown { get; }
		float HideNameAfter { get; }
	}
}
