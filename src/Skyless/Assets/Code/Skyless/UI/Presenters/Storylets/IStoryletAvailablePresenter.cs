/*
 * Declares the available-storylets panel, initialised with an Area and a flag for having no
 * events.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IStoryletAvailablePresenter : IPanelPresenter
    {
        void Initialize(Area area, bool noEvents);
    }
}
