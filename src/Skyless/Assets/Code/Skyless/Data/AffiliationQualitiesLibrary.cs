/*
 * Stores a designer-edited list of affiliation qualities as a Unity asset and hands it out through
 * the library interface.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Data
{
	[CreateAssetMenu(fileName = "AffiliationQualitiesLibrary", menuName = "Skyless Objects/AffiliationQualitiesLibrary", order = 21)]
	public class AffiliationQualitiesLibrary : ScriptableObject, IAffiliationQualitiesLibrary
	{
		public List<AffiliationQualities> Affiliations;

		public List<AffiliationQualities> GetAffiliationQualities()
		{
			// Returns the asset's own list, not a copy, so caller edits change the asset's data.
			return Affiliations;
		}// end method GetAffiliationQualities

	}// end class AffiliationQualitiesLibrary

}// end namespace
