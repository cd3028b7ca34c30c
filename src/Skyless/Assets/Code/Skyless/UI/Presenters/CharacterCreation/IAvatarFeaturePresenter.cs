/*
 * Collapsible avatar feature header. It has a name and title, an expanded grid, a header click
 * signal, and an expanded state that can be toggled or set.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface IAvatarFeaturePresenter : IPresenter
    {
        string Name { get; }
        void Init(string title, bool expanded);
        RectTransform ExpandedGrid { get; }
        IObservable<Unit> OnClickHeader { get; }
        bool Expanded { get; }
        void Toggle();
        /// <summary>
        /// Takes the target state directly, while Toggle takes none.
        /// </summary>
        void HardSetToggle(bool setEnabled);
    }
}
