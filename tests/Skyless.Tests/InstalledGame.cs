/*
 * Builds a Zenject container from the game's five installers on one GameObject, with Unity's
 * persistent data path pointed at a temporary folder, so tests can resolve services through Get.
 * The constructor redirects the path, binds the installers in a fixed order and then initialises
 * the repository manager. Dispose undoes this: it destroys the UI director's object and the
 * installers' object, restores the previous path and deletes the folder.
 */
using System;
using System.IO;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.UI;
using UnityEngine;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// The game's five installers in one container, as the host's project context joins them, over a fresh data
    /// folder, with the content loaded.
    /// </summary>
    public abstract class InstalledGame : IDisposable
    {
        private readonly GameObject _installers = new GameObject("Installers");
        private readonly string _previousDataPath = Application.persistentDataPath;
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "skyless-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly DiContainer Container = new DiContainer();

        protected InstalledGame()
        {
            // This is set before any installer binds, so anything that reads the path while
            // binding or initialising uses the temporary folder.
            Application.persistentDataPath = _dataPath;
            var installers = new MonoInstaller[]
            {
                _installers.AddComponent<DataInstaller>(), _installers.AddComponent<GameInstaller>(),
                _installers.AddComponent<WorldInstaller>(), _installers.AddComponent<ViewsInstaller>(), _installers.AddComponent<ControllersInstaller>()
            };
            foreach (var installer in installers)
            {
                // Each installer is injected only after the earlier ones have bound, and its
                // bindings are then added before the next one runs.
                Container.Inject(installer);
                installer.InstallBindings();
            }
            Container.Resolve<IRepositoryManager>().Initialise();
        }

        protected T Get<T>()
        {
            return Container.Resolve<T>();
        }

        public virtual void Dispose()
        {
            // The cast yields null when the bound director is not a UIDirector, and then no
            // director object is destroyed here.
            var director = Container.Resolve<IUIDirector>() as UIDirector;
            if (director != null)
            {
                UnityEngine.Object.DestroyImmediate(director.gameObject);
            }
            UnityEngine.Object.DestroyImmediate(_installers);
            Application.persistentDataPath = _previousDataPath;
            if (Directory.Exists(_dataPath))
            {
                Directory.Delete(_dataPath, true);
            }
        }
    }
}
