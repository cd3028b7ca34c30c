/*
 * Three rarity tiers numbered 0 to 2, with Common as the default value.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
	public enum ProcRarity
	{
		Common,
		Rare,
		Unique
	}
}
