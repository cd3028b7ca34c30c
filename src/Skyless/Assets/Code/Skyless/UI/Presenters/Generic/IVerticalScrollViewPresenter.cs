/*
 * Contract for a vertical scroll view that exposes its container and footer objects and stores a
 * list of menu buttons.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IVerticalScrollViewPresenter : IPresenter
    {
        GameObject ContainerObject { get; }
        GameObject FooterObject { get; }
        void StorePanel(List<IMenuButtonPresenter> items);
    }
}
