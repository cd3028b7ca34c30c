/*
 * A ScriptableObject asset, made from the editor's asset menu, that holds an inspector-filled
 * array of heat consequences and returns that array unchanged through IHeatConsequenceLibrary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.Game.Player;

[CreateAssetMenu(fileName = "ConsequenceLibrary", menuName = "Skyless Objects/Heat/New HeatC Library", order = 1)]
public class HeatConsequenceLibrary : ScriptableObject, IHeatConsequenceLibrary
{
    public HeatQualitativeConsequence[] Consequences;

    #region IHeatConsequenceLibrary Members

    public IEnumerable<HeatQualitativeConsequence> GetConsequences()
    {
        return Consequences;
    }

    #endregion
}
