/*
 * Names the HUD dock-button view prefab for the presenter base and holds a serialized Text
 * reference.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class DockButtonPresenter : Presenter, IDockButtonPresenter
    {
        public Text text;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/HUD/DockButton"; }
        }
    }
}
