/*
 * Builds a new legacy character from the last major save and the old character. It computes
 * inherited equipment, affiliation possessions, money and experience, and returns the money and
 * experience as strings.
 */
using System.Collections.Generic;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface ILegacyService
	{
		void CreateNewLegacyCharacter( SkylessCharacter lastMajorSave, SkylessCharacter oldCharacter );

		Slot CalculateNewEquipment( SkylessCharacter oldCharacter, bool removeSlot);
		List<PossessionPresentation> CalculateInheritanceForAff(SkylessCharacter oldCharacter, AffiliationQualities affiliationQualities);
		string CalculateMoneyInherited(SkylessCharacter oldCharacter);
		string CalculateExpEarned( SkylessCharacter oldCharacter );
		SkylessCharacter LegacyCharacter { get; }
	}
}
