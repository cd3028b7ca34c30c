/*
 * Contract for the credits view: a container for blocks, two caller-set flags, and Init taking the
 * block-adding callback.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{
    public interface ICreditsPresenter : IPresenter
    {
        RectTransform Container { get; }
        bool CanAdd { get; set; }
        bool ShouldSpeedup { get; set; }
        void Init(Action addBlock);
    }
}
