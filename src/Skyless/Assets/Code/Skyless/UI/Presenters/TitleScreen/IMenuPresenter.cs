/*
 * Declares a menu screen, initialised without arguments, that exposes its button container object
 * and can destroy itself.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public interface IMenuPresenter : IPresenter
    {
        void DestroyMenuScreen();

        void Initialise();

        GameObject ButtonContainerObject { get; }
    }
}
