/*
 * Declares one prospect slot. Init receives the Prospect, a demand figure and a callback that
 * takes a Prospect. The view exposes its container and a settable Button for navigation or
 * listeners.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IProspectSlotPresenter : IPresenter
    {
        RectTransform ProspectContainer { get; }

        Button Button { get; set; }

        void Init(Prospect prospect, Action<Prospect> removeProspect, int demand);
    }
}
