using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Chart
{
    /// <summary>
    /// Makes chart landmark markers from their view through the container, under the chart's root.
    /// </summary>
    public class ChartLandmarkFactory
    {
        private const string _prefabPath = "Prefabs/UI/Views/Chart/ChartLandmark";
        private readonly DiContainer _diContainer;

        public ChartLandmarkFactory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public GameObject Create(Transform parent)
        {
            var prefab = Resources.Load<GameObject>(_prefabPath);
            return _diContainer.InstantiatePrefabForComponent<Transform>(prefab, parent).gameObject;
        }
    }
}
