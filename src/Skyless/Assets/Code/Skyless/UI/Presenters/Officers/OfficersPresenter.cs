/*
 * Gives the officers view its prefab path and offers the presenter's own Trans as the container
 * for officer content.
 */
#region

using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
    public class OfficersPresenter : Presenter, IOfficersPresenter
    {
        RectTransform IOfficersPresenter.Container
        {
            get { return Trans; }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Officers/Officers"; }
        }
    }
}
