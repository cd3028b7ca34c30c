/*
 * Storylet panel controller contract. It switches panel content through an Action, clears the
 * panel, and moves between available storylets, a single storylet and officer storylets. It also
 * checks for starting and must events and exposes a notifier presenter.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IStoryletController : IController
    {
        INotifierPresenter StoryletNotification { get; }
        void ClearPanel(bool keepSecondary);
        /// <summary>
        /// endAction defaults to null, so callers pass it only when something must run after the
        /// content switch.
        /// </summary>
        void SwitchContent(Action contentGeneration, bool instant, bool keepSecondary, Action endAction = null);
        void InitController();
        void CheckForStartingEvent();
        void StoreIndexButton(GameObject indexButton);
        void AvailableStorylets();
        void GoToIn(int storyletId);
        void DisposePresenter();
        void InStorylets();
        void OpenOfficerStorylet(int id, PanelOrder officersPanel);
        void EndStorylets();
        void StoryletCheck();
        void GoToDiscoveryMustEvent(int storyletId);
        void UpdateStoryletNotifierNumber();
        void ProcessIndexSwitching();
    }
}
