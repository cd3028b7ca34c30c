/*
 * Keeps one reference to the region's skybox behaviour; ClearSkybox unloads the scene holding it
 * when that scene is valid and loaded, destroys just its game object otherwise, and then forgets
 * it.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    /// <summary>
    /// Remembers the region's loaded skybox; clearing unloads the scene it came in.
    /// </summary>
    public class SkyboxController : ISkyboxController
    {
        private SkyboxSceneBehaviour _skybox;

        public void LoadedSkybox(SkyboxSceneBehaviour skybox)
        {
            _skybox = skybox;
        }

        public void ClearSkybox()
        {
            // Unity's == also treats a destroyed object as null, so a skybox already destroyed is
            // just forgotten here.
            if (_skybox == null)
            {
                _skybox = null;
                return;
            }

            var scene = _skybox.gameObject.scene;
            if (scene.IsValid() && scene.isLoaded)
            {
                SceneManager.UnloadSceneAsync(scene);
            }
            else
            {
                Object.Destroy(_skybox.gameObject);
            }
            _skybox = null;
        }
    }
}
