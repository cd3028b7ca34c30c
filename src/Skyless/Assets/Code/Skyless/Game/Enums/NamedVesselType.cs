/*
 * Named vessel kinds, numbered implicitly from 0. Unnamed is first, so it is the default value,
 * and inserting a member shifts the number of every member after it.
 */
namespace Skyless.Assets.Code.Skyless.Game.Enums
{
	public enum NamedVesselType
	{
		Unnamed,
		TacketyScout,
		EnduringDreadnought,
		GloriousDreadnought,
		AlbionMarauder,
		DerangedDreadnought,
		Douser,
		GraveRobber,
		EmpyreanOutrider,
		ReachMarauder,
		StarMaddenedExplorer,
		StarSearedExplorer,
		Cantankeri,
		BullCantankeri,
		ChoristerBees,
		Curator,
		Griever,
		ScornFluke,
		ScriveSpinster,
		SeniorScriveSpinster,
		Undeparted,
		Wreck
	}
}
