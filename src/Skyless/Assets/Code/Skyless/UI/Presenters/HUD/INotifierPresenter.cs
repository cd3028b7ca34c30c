/*
 * Contract for a notifier that shows a count, can be shown or hidden, and takes a click action.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface INotifierPresenter : IPresenter
    {
        void UpdateNumber(int count);
        void Show();
        void Hide();
        void SetOnClick(Action action);
    }
}
