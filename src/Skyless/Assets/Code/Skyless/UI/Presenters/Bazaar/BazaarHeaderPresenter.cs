/*
 * Bazaar section header view that writes the given text into its HyperText and names its prefab
 * path.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;


namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
	public class BazaarHeaderPresenter : Presenter, IBazaarHeaderPresenter
	{
		#region Unity Hookups
		public HyperText Header;
		#endregion

		public void Initialize(string header)
		{
			Header.text = header;
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Bazaar/BazaarHeader"; }
		}
	}
}
