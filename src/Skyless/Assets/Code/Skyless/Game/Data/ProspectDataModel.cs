using Newtonsoft.Json;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	/// <summary>
	/// A prospect offered to the character at a setting: whether it was accepted and how much of
	/// its demand is left. Only ProspectId is saved; Prospect is looked up again after loading.
	/// </summary>
	[System.Serializable]
	public class ProspectDataModel
	{
		public Setting Setting;
		/// <summary>Set when the prospect is accepted: the setting it must be delivered to.</summary>
		public Setting DestinationSetting;
		public int ProspectId;
		[JsonIgnore]
		public Prospect Prospect;
		public int DateTimer;
		public bool Accepted;
		public int DemandLeft;

		public ProspectDataModel(int prospectId, Prospect prospect, int dateTime, Setting setting, bool accepted, int demand)
		{
			ProspectId = prospectId;
			Prospect = prospect;
			DateTimer = dateTime;
			Setting = setting;
			Accepted = accepted;
			DemandLeft = demand;
		}
	}
}
