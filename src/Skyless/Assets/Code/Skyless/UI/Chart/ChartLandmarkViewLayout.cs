using System;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Chart
{
    /// <summary>
    /// What the chart landmark's prefab gives its marker: an icon for every icon type (the sprites
    /// under UI/Chart/Icons) and no tooltip until the marker is first pressed.
    /// </summary>
    public class ChartLandmarkViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var marker = GetComponent<ChartLandmarkObject>();
            if (marker == null)
            {
                return;
            }
            foreach (eIconType type in Enum.GetValues(typeof(eIconType)))
            {
                if (!marker.icons.ContainsKey(type))
                {
                    marker.icons.Add(type, Resources.Load<Sprite>("UI/Chart/Icons/" + type));
                }
            }
            if (marker.TooltipPresenter != null)
            {
                DestroyImmediate(marker.TooltipPresenter.gameObject);
                marker.TooltipPresenter = null;
            }
        }
    }
}
