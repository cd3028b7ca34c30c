/*
 * Loads a list of scenes one at a time: each async load's completion places the scene just loaded
 * and then starts the next load, so the chain runs through completion callbacks rather than a
 * loop. Placing moves and rotates every root, injects every MonoBehaviour beneath it, gives the
 * first SceneBehaviour found the model's data and SkylessScene, activates the roots and registers
 * the SkylessScene with the meta node graph. The _loading flag stays true from LoadSceneCollection
 * until the chain steps past the last index.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    /// <summary>
    /// Loads the engine scenes of a collection one after another, additively. The roots of each
    /// loaded scene come inactive: they are placed, injected, handed their SkylessScene and only
    /// then activated, so their Awake sees the injected services. Progress goes from 0 to 1,
    /// and 1 is reported once, when the last scene is in.
    /// </summary>
    public class SceneLoader : ISceneLoader
    {
        private readonly DiContainer _container;
        private readonly MetaNodeGraph _metaNodeGraph;
        private bool _loading;

        public SceneLoader(DiContainer container, MetaNodeGraph metaNodeGraph)
        {
            _container = container;
            _metaNodeGraph = metaNodeGraph;
        }

        public bool IsLoading()
        {
            return _loading;
        }

        public void LoadSceneCollection(List<SceneLoadingModel> scenesToLoad, Action<float> callbackAction)
        {
            _loading = true;
            // The list is copied, so a caller that changes its own list while loads are pending
            // does not shift what this chain walks.
            LoadNext(new List<SceneLoadingModel>(scenesToLoad), 0, callbackAction);
        }

        private void LoadNext(List<SceneLoadingModel> scenes, int index, Action<float> callbackAction)
        {
            // An empty list ends here at once: _loading is cleared and 1 is reported
            // synchronously. With four scenes, progress goes 0, 0.25, 0.5, 0.75 before each load
            // and then 1.
            if (index >= scenes.Count)
            {
                _loading = false;
                if (callbackAction != null)
                {
                    callbackAction(1f);
                }
                return;
            }

            if (callbackAction != null)
            {
                callbackAction((float)index / scenes.Count);
            }

            var model = scenes[index];
            var operation = SceneManager.LoadSceneAsync(model.SceneData.SceneName, LoadSceneMode.Additive);
            // A null operation is logged and skipped, so one bad name does not stall the rest of
            // the chain.
            if (operation == null)
            {
                Debug.LogError("Scene " + model.SceneData.SceneName + " could not be loaded");
                LoadNext(scenes, index + 1, callbackAction);
                return;
            }

            operation.completed += x =>
            {
                // The newest scene in the manager's list is taken as the one just loaded, which
                // holds because only one load of this chain is pending at a time.
                Place(SceneManager.GetSceneAt(SceneManager.sceneCount - 1), model);
                LoadNext(scenes, index + 1, callbackAction);
            };
        }

        private void Place(Scene scene, SceneLoadingModel model)
        {
            var roots = scene.GetRootGameObjects();
            foreach (var root in roots)
            {
                root.transform.position = model.Position;
                root.transform.rotation = Quaternion.Euler(0, 0, -model.Rotation);
                // Passing true includes inactive children, which matters while the roots are still
                // inactive.
                foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    _container.Inject(behaviour);
                }
            }

            SceneBehaviour sceneBehaviour = null;
            foreach (var root in roots)
            {
                // Only the first SceneBehaviour found, in root order, is used; any later ones get
                // no handover.
                sceneBehaviour = sceneBehaviour ?? root.GetComponentInChildren<SceneBehaviour>(true);
            }

            // The handover happens before activation, so the behaviour already holds its data when
            // activated.
            if (model.SkylessScene != null && sceneBehaviour != null)
            {
                sceneBehaviour.ScenesData = model.SceneData;
                model.SkylessScene.AssignScriptInstance(sceneBehaviour);
                sceneBehaviour.SceneDataHandover(model.SkylessScene);
            }

            foreach (var root in roots)
            {
                root.SetActive(true);
            }

            // Graph setup comes after activation, and only for a scene that received the handover
            // above.
            if (model.SkylessScene != null && sceneBehaviour != null)
            {
                _metaNodeGraph.Setup(model.SkylessScene);
            }
        }
    }
}
