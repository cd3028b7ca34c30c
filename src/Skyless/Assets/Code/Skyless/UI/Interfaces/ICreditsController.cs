/*
 * Shows credits with an exit callback, hides them, and switches speed.
 */
using System;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ICreditsController : IController
    {
        void Show(Action exitCallback);
        void Hide();
        void Speedup(bool fast);
    }
}
