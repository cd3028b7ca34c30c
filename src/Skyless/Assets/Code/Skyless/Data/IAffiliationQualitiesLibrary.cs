using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Data
{
	/// <summary>
	/// The affiliations a successor can inherit from, each with its qualities and quotes.
	/// </summary>
	public interface IAffiliationQualitiesLibrary
	{
		List<AffiliationQualities> GetAffiliationQualities();
	}
}
