/*
 * Contract for an index list with a title, to which entries are added with an order, label, action
 * and hidden flag.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IIndexPresenter : IPresenter
    {
        void SetTitle(string title);
        IIndexItemPresenter AddItem(int order, string text, Action action, bool hidden);
    }
}
