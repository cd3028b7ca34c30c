/*
 * Generic hold slot view that names its prefab and exposes its container to ISlotPresenter as
 * QualityContainer.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class SlotPresenter : Presenter, ISlotPresenter
    {
        public RectTransform Container;

        RectTransform ISlotPresenter.QualityContainer
        {
            get { return Container; }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/SlotPresenter"; }
        }
    }
}
