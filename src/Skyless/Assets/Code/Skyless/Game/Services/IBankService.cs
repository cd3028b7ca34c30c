/*
 * Stores the hold and bank UI controllers, reports whether the hold is open, redraws either view,
 * and moves a Quality into a character's hold.
 */
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IBankService
	{
		void StoreHoldController( HoldController holdController );
		void StoreBankController( BankController bankController );
		bool HoldIsOpen();
		void RedrawHold();
		void RedrawBank();
		void TransferItemToHold( Quality item, SkylessCharacter character );
	}
}
