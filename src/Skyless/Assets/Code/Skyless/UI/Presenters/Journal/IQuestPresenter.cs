/*
 * Declares a collapsible journal quest entry. Init takes the quest presentation, the starting
 * expanded flag, the Character and an IStoryFormatter for its text. Header clicks arrive on the
 * OnClickHeader stream, Toggle and Expanded cover the collapse state, and subtasks are placed in
 * SubtaskContainer.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.Interfaces;
using UniRx;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public interface IQuestPresenter : IPresenter
    {
        RectTransform SubtaskContainer { get; }

        void Init(PossessionPresentation quest, bool expanded, Character character, IStoryFormatter formatter);

        IObservable<Unit> OnClickHeader { get; }

        bool Expanded { get; }

        void Toggle();

        Button Button { get; set; }
    }
}
