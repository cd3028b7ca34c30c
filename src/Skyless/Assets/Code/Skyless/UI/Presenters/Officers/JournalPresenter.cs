/*
 * Gives the journal view its prefab path and offers the presenter's own Trans as the container for
 * journal content.
 */
#region

using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
    public class JournalPresenter : Presenter, IJournalPresenter
    {
        RectTransform IJournalPresenter.Container
        {
            get { return Trans; }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Journal/Journal"; }
        }
    }
}
