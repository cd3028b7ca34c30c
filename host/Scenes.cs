// The host's scene list: each scene the game loads by name, as the root objects the code needs there.
using Skyless.Assets.Code.Skyless.Installers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Skyless.Host
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Scenes["Title Screen"] = () => Context("Title Screen");
        }

        /// <summary>The scene context with the project's installer, started once the scene's other roots exist.</summary>
        static GameObject Context(string sceneName)
        {
            var go = new GameObject("SceneContext");
            go.SetActive(false);
            var context = go.AddComponent<SceneContext>();
            context.Installers.Add(go.AddComponent<GameInstaller>());
            go.SetActive(true);
            return go;
        }
    }
}
