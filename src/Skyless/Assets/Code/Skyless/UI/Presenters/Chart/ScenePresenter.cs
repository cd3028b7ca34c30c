/*
 * Places a scene marker on the chart: moves it to a local position, sizes its indicator and sets
 * its label.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Candlelight.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{
	public class ScenePresenter : Presenter, IScenePresenter {

        public RectTransform SizeInidicator;
        public HyperText Text;

        public override string PrefabPath => "Prefabs/UI/Views/Chart/Scene";

        public void Initialize(string sceneName, float radius, Vector2 position)
        {
            Trans.localPosition = position;
            // The same value sets width and height, so a radius of 50 gives a 50 × 50 indicator.
            SizeInidicator.sizeDelta = new Vector2(radius, radius);
            Text.text = sceneName;
        }
    }
}
