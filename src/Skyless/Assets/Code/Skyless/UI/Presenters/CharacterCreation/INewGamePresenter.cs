/*
 * Exposes the new game view's parts as GameObjects that callers can fill or toggle, while
 * Initialise sets the view's four texts.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface INewGamePresenter : IPresenter
    {
        GameObject ContainerObject { get; }
        GameObject FooterObject { get; }
        GameObject SaveExample { get; }
        GameObject LegacyButtonContainer { get; }
        GameObject MercifulButtonContainer { get; }
        void Initialise(string title, string legacyTitle, string mercifulTitle, string dividerText);
    }
}
