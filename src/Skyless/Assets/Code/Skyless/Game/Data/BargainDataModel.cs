/*
 * Holds one bargain's saved state: setting, id, timer and remaining stock; Bargain is JsonIgnored,
 * so only BargainId survives JSON serialisation.
 */
using Priderel.Core;
using Newtonsoft.Json;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	[System.Serializable]
	public class BargainDataModel
	{
		public Setting Setting;
		public int BargainId;
		[JsonIgnore]
		public Bargain Bargain;
		public int DateTimer;
		public int StockLeft;

		public BargainDataModel(int bargainId, Bargain bargain, int dateTime, Setting setting, int stock)
		{
			Setting = setting;
			BargainId = bargainId;
			Bargain = bargain;
			DateTimer = dateTime;
			StockLeft = stock;
		}
	}
}
