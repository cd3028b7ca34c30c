/*
 * Supplies the HeatQualitativeConsequence entries as an enumerable for callers to read.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Player;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public interface IHeatConsequenceLibrary
    {
        IEnumerable<HeatQualitativeConsequence> GetConsequences();
    }
}
