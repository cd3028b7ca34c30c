/*
 * Creates wrath notification presenters: each Create loads the prefab from Resources and
 * instantiates it under the given parent through the Zenject container, so its injected members
 * are filled.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
    public class WrathNotificationFactory : Factory<WrathNotificationPresenter>
    {
        private readonly DiContainer _diContainer;
        /// <summary>
        /// Path under a Resources folder, without a file extension.
        /// </summary>
        private const string _prefabPath = "Prefabs/UI/Views/HUD/wrath crescent";

        public WrathNotificationFactory( DiContainer diContainer )
        {
            _diContainer = diContainer;
        }

        public WrathNotificationPresenter Create( RectTransform parent )
        {
            var prefab = Resources.Load<WrathNotificationPresenter>( _prefabPath );
            return _diContainer.InstantiatePrefabForComponent<WrathNotificationPresenter>( prefab, parent );
        }

    }
}
