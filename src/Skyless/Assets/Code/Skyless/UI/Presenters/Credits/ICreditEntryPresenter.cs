/*
 * Sets up one credits entry in a single call, with onDeathAction passed in as a callback.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{
    public interface ICreditEntryPresenter : IPresenter
    {
        void InitCreditEntry(string title, string names, Action onDeathAction, int gutter, ICreditsPresenter creditsPres);
    }
}
