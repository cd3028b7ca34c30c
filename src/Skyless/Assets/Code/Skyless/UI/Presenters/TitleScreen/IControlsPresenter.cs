/*
 * Declares the controls screen. Init takes a title and a back callback, and SetUniqueKeybindings
 * takes keyboard, mouse and controller parent objects. It also exposes the done Button plus done
 * and back handlers.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public interface IControlsPresenter : IPresenter
    {
        Button DoneButton { get; }

        void Init(string title, System.Action backFromControls);

        void SetUniqueKeybindings(GameObject keyboardParent, GameObject mouseParent, GameObject controllerParent);

        void StoreControllers();

        void OnClickDone();

        void BackFromControls();
    }
}
