/*
 * Tracks ownership of DlcItems, checks the system for DLC, and assigns the items.
 */
using Skyless.Assets.Code.Skyless.Game.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IDlcService
	{
		void InitDlcDictionary();
		void FlagDlcAsOwned(DlcItems item);
		void CheckSystemForDlc();
		void AssignDlcItems();
	}
}
