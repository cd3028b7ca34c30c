/*
 * Names the hold prospect view prefab for the presenter base and adds no other behaviour.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class ProspectPresenter : Presenter, IProspectPresenter
    {
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/ProspectPresenter"; }
        }
    }
}
