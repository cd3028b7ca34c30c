/*
 * Contract for one entry of an index list. It has a button whose clicks come as an observable
 * stream, a place in the order, the Area or Shop it stands for, and its label, icon, enabled and
 * hidden state.
 */
using System;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IIndexItemPresenter : IPresenter
    {
        Button Button { get; set; }
        IObservable<Unit> WhenClicked { get; }
        int Order { get; set; }
        Area Area { get; set; }
        Shop Shop { get; set; }
        bool ButtonEnabled { get; set; }
        bool Hidden { get; set; }
        Sprite ButtonIcon { get; set; }
        string Text { get; set; }
    }
}
