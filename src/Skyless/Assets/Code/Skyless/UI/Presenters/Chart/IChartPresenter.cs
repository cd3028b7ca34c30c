/*
 * Describes the chart view: its camera script, the character's transform, the zoom and close
 * buttons, and region changes.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{
    public interface IChartPresenter : IPresenter
    {
        ChartCamera ChartCameraScript { get; }
        Transform Character { get; }
        Button ZoomOutButton { get; }
        Button ZoomInButton { get; }
        Button CloseButton { get; }
        GameObject GamepadZoomout { get; set; }
        GameObject GamepadZoomin { get; set; }
        GameObject GamepadBack { get; set; }
        GridLayoutGroup ZoomGrid { get; set; }
        Transform GetSceneRoot();
        void SetPlayerPosition(Vector2 pos, float angle);
        void SetRegion(int region, bool cameraTween);
        /// <summary>
        /// The callback's int and bool parameters match SetRegion's region and cameraTween.
        /// </summary>
        void Show(Action<int, bool> regionChangeCallback);
        void Hide();
    }
}
