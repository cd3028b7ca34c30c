/*
 * Equips and unequips IEquipment in character Slots and returns a Result for each attempt. It
 * lists owned and unslotted equipment and checks that locomotive and character slots agree.
 */
using Priderel.Core.Result;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;
using System.Collections.Generic;
using Priderel.Interfaces.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IEquipmentService
	{
		IEnumerable<IEquipment> GetUnslottedEquipment( SkylessCharacter character );
		IEnumerable<IEquipment> ReturnAllOwnedEquipment(SkylessCharacter character);
		Result TryEquip(Slot slot, IEquipment equipment);
		Result TryUnequip(Slot slot);
		/// <summary>
		/// Takes an ICharacterService. ICharacterUpdateHandler.Initialise receives this service, so
		/// the two are connected at setup.
		/// </summary>
		void Initialise( ICharacterService characterService );
		IEnumerable<Slot> GetSlots();
		bool IsSlotCategory( Category cat );
		int CurrentlySlottedQuantityGivenCharacterAndId( SkylessCharacter character, int id );

		void VerifyCharacterSlots();
		void EnsureLocoAndCharacterSlotsMatch();
		bool ScoutEquipped();
	}
}
