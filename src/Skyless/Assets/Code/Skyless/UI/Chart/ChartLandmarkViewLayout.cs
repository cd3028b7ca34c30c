using System;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.UI.Chart
{
    /// <summary>
    /// What the chart landmark's prefab gives its marker: an icon for every icon type (the sprites
    /// under UI/Chart/Icons), the label's names in its label object, and no tooltip until the
    /// marker is first pressed. A click on the
    /// marker presses it when its collider is on (the ports'), as the chart camera's raycaster
    /// finds only enabled colliders.
    /// </summary>
    public class ChartLandmarkViewLayout : MonoBehaviour, IPointerClickHandler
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
            // the label's names sit in the label object, shown for labels only
            marker.MajorLabelMesh.transform.SetParent(marker.LabelObject.transform, false);
            marker.MinorLabelMesh.transform.SetParent(marker.LabelObject.transform, false);
            if (marker.TooltipPresenter != null)
            {
                DestroyImmediate(marker.TooltipPresenter.gameObject);
                marker.TooltipPresenter = null;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var marker = GetComponent<ChartLandmarkObject>();
            if (marker != null && marker.GetComponent<Collider>().enabled)
            {
                marker.Pressed();
            }
        }
    }
}
