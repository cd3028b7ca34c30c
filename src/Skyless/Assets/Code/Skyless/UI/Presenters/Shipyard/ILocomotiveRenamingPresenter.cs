/*
 * Declares the rename dialog. Initialise takes title and description text plus an onComplete
 * callback and a randomName callback, and RandomName receives a generated name string to show. The
 * view exposes its InputField and button container and accepts a menu button as its confirm
 * button.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public interface ILocomotiveRenamingPresenter : IPresenter
    {
        void Initialise(string title, string description, Action onComplete, Action randomName);

        void RandomName(string locoName);

        RectTransform ButtonContainer { get; }

        InputField Input { get; }

        void SetupConfirmButton(TitleScreen.IMenuButtonPresenter confirmBtn);

        void InputTextChange();
    }
}
