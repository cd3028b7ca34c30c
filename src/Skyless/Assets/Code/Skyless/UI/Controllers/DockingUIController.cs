/*
 * Creates and removes one dock button in the world layer, placed above a given dock object.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class DockingUIController : Controller, IDockingUIController
	{
		private readonly IPresenterFactory<IDockButtonPresenter> _dockButtonPresenterFactory;
		private IDockButtonPresenter _dockButton;

		public DockingUIController(IPresenterFactory<IDockButtonPresenter> dockButtonPresenterFactory)
		{
			_dockButtonPresenterFactory = dockButtonPresenterFactory;
		}

		public void DisplayDockingButton(GameObject dock)
		{
			_dockButton = _dockButtonPresenterFactory.Create(Director.World, string.Empty);
			// Keeps the dock's x, lifts y by 300 and fixes z at 1, so a dock at (100, 50) puts the
			// button at (100, 350, 1). A second call replaces the stored reference, so
			// RemoveDockingButton destroys only the latest button.
			_dockButton.Trans.position = new Vector3(dock.transform.position.x, dock.transform.position.y + 300, 1f);
		}

		public void RemoveDockingButton()
		{
			_dockButton.Destroy();
			_dockButton = null;
		}
	}
}
