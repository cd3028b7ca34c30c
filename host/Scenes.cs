// The host's scene list: each scene the game loads by name, as the root objects the code needs there.
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Tutorial;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.Procgen;
using Skyless.Assets.Code.Skyless.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Skyless.Host
{
    public static class Scenes
    {
        /// <summary>The world's scene definitions (the game's SceneData assets) that the host builds scenes from.</summary>
        public const string WorldScenesPath = "World/Scenes";
        /// <summary>What is loaded once the run has ended.</summary>
        public const string NoScene = "(none)";
        /// <summary>The port trigger's size, from the port's own outline (PortBehaviour.OnDrawGizmos).</summary>
        static readonly Vector2 PortSize = new Vector2(70f, 120f);
        /// <summary>The area of a label's name, which the ship flies through to read it.</summary>
        static readonly Vector2 LabelSize = new Vector2(1200f, 300f);
        /// <summary>How close the ship comes to a discovery or a spectacle to find it.</summary>
        const float DiscoveryRadius = 250f;
        /// <summary>The area of a tutorial prompt's text, which the ship flies through to read it.</summary>
        static readonly Vector2 TutorialSize = new Vector2(800f, 200f);
        /// <summary>The clip a port plays as the ship docks.</summary>
        const string DockingClipPath = "Audio/SFX/Docking";

        /// <summary>
        /// The project context, which outlives scene loads: the project's installers and the UI director with its
        /// event system. The game's services and controllers are single for the whole run, as the title screen hands
        /// the new captain on to "Init Game".
        /// </summary>
        public static void StartProject()
        {
            if (ProjectContext.HasInstance) Object.DestroyImmediate(ProjectContext.Instance.transform.root.gameObject);
            var go = new GameObject("ProjectContext");
            go.SetActive(false);
            var context = go.AddComponent<ProjectContext>();
            context.Installers.Add(go.AddComponent<DataInstaller>());
            context.Installers.Add(go.AddComponent<GameInstaller>());
            context.Installers.Add(go.AddComponent<WorldInstaller>());
            context.Installers.Add(go.AddComponent<ViewsInstaller>());
            context.Installers.Add(go.AddComponent<ControllersInstaller>());
            var ui = new GameObject("UI");
            ui.transform.SetParent(go.transform, false);
            UIDirectorSetup.Prepare(ui.AddComponent<UIDirector>());
            go.SetActive(true);
        }

        public static void Register()
        {
            SceneManager.Scenes["Title Screen"] = () =>
            {
                Context();
                // the advert shows once one has loaded (AdvertHandler.SetNewAdvert)
                new GameObject("Title Screen").AddComponent<TitleScreen>().AdvertHandler.gameObject.SetActive(false);
            };
            SceneManager.Scenes["CharacterCreation"] = () => Context();
            SceneManager.Scenes["Init Game"] = () =>
            {
                Context();
                MainCamera();
                new GameObject("Init Game").AddComponent<InitGame>();
            };
            foreach (var asset in Resources.LoadAll<SceneData>(WorldScenesPath))
            {
                var data = asset;
                SceneManager.Scenes[data.SceneName] = () => WorldScene(data);
            }
            SceneManager.Scenes["Reach Skybox"] = () => Inactive("Skybox").AddComponent<SkyboxSceneBehaviour>();
        }

        /// <summary>The scene context that injects the scene's roots; the bindings are the project context's.</summary>
        static void Context()
        {
            new GameObject("SceneContext").AddComponent<SceneContext>();
        }

        /// <summary>
        /// Makes the world scene of that name open on its own, as the editor plays a scene opened in it: its scene
        /// context injects it and its root is active from the start, with no scene loader to place it. False if no
        /// world scene has that name.
        /// </summary>
        public static bool OpenOnItsOwn(string sceneName)
        {
            var data = Resources.LoadAll<SceneData>(WorldScenesPath).FirstOrDefault(d => d.SceneName == sceneName);
            if (data == null) return false;
            SceneManager.Scenes[sceneName] = () =>
            {
                Context();
                // the camera that follows the ship, which the game keeps in "Init Game"
                MainCamera();
                WorldScene(data).SetActive(true);
            };
            return true;
        }

        /// <summary>A segment's scene: its root waits inactive until the scene loader has injected and placed it.</summary>
        static GameObject WorldScene(SceneData data)
        {
            var root = Inactive(data.SceneName);
            // the scene's sound source: its ports' docking clips (RandomClip) play through copies of it
            root.AddComponent<AudioSource>();
            // the scene's own data, as its SceneBehaviour holds it in the scene
            var scene = root.AddComponent<SceneBehaviour>();
            scene.ScenesData = data;
            // the scene's node graph is the root's, where its node zones find it
            Object.DestroyImmediate(scene.NodeGraph.gameObject);
            scene.NodeGraph = root.AddComponent<NodeGraph>();
            root.AddComponent<BSPTree>();
            foreach (var landmark in data.Landmarks ?? new List<LandmarkData>())
            {
                var child = new GameObject(landmark.Name);
                child.transform.SetParent(root.transform, false);
                child.transform.localPosition = landmark.Position;
                if (landmark.Type == LandmarkType.Port)
                {
                    var port = Landmark<PortBehaviour>(child, landmark);
                    port.SettingId = landmark.SettingId;
                    port.IsMajorPort = landmark.MajorPort;
                    port.ExportQualityId = landmark.ExportQualityId;
                    port.ListofAreas = landmark.Areas ?? new List<int>();
                    port.BazaarItemTags = landmark.BazaarItemTags ?? string.Empty;
                    // the docking sound the port's RandomClip picks from
                    port.DockingAudio.Clips = new[] { Resources.Load<AudioClip>(DockingClipPath) };
                    Trigger(child).size = PortSize;
                }
                else if (landmark.Type == LandmarkType.Label)
                {
                    var label = Landmark<LabelBehavior>(child, landmark);
                    label.LType = landmark.LabelType;
                    label.textMesh.text = landmark.Label;
                    Trigger(child).size = LabelSize;
                }
                else if (landmark.Type == LandmarkType.Discovery)
                {
                    Discovery(child, landmark, scene);
                }
                else if (landmark.Type == LandmarkType.Spectacle)
                {
                    Landmark<SpectacleBehaviour>(child, landmark);
                    Circle(child);
                }
            }
            foreach (var prompt in data.Tutorials ?? new List<TutorialPromptData>())
            {
                var child = new GameObject("Tutorial " + prompt.TutorialId);
                child.transform.SetParent(root.transform, false);
                child.transform.localPosition = prompt.Position;
                var tutorial = child.AddComponent<TutorialBehaviour>();
                tutorial.TutorialId = prompt.TutorialId;
                tutorial.Text.text = prompt.Text;
                // the text's mesh, which the cameras see
                child.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, TutorialSize);
                Trigger(child).size = TutorialSize;
            }
            NodeZones(root, data);
            return root;
        }

        /// <summary>
        /// A discovery the ship flies to: its storylet, and no harvest animation (its effects follow the interaction at
        /// once); it belongs to the scene it lies in.
        /// </summary>
        static void Discovery(GameObject child, LandmarkData landmark, SceneBehaviour scene)
        {
            var discovery = Landmark<DiscoveryBehaviour>(child, landmark);
            discovery.StoryletId = landmark.StoryletId;
            discovery.InteractVerb = string.Empty;
            Object.DestroyImmediate(discovery.AnimationManager.gameObject);
            discovery.AnimationManager = null;
            Object.DestroyImmediate(discovery.SceneBehaviour.gameObject);
            discovery.SceneBehaviour = scene;
            Circle(child);
        }

        /// <summary>The landmark's behaviour of its type, with its name, description and icon from the scene data.</summary>
        static T Landmark<T>(GameObject child, LandmarkData landmark) where T : LandmarkBehaviour
        {
            var behaviour = child.AddComponent<T>();
            behaviour.LandmarkName = landmark.Name;
            behaviour.LandmarkDescription = landmark.Description;
            behaviour.IconType = landmark.IconType;
            return behaviour;
        }

        static BoxCollider2D Trigger(GameObject child)
        {
            var trigger = child.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            return trigger;
        }

        static void Circle(GameObject child)
        {
            var trigger = child.AddComponent<CircleCollider2D>();
            trigger.radius = DiscoveryRadius;
            trigger.isTrigger = true;
        }

        /// <summary>The scene's node zones, each with the agent spawner that fills its path nodes.</summary>
        static void NodeZones(GameObject root, SceneData data)
        {
            foreach (var zoneData in data.NodeZones ?? new List<NodeZoneData>())
            {
                var zone = new GameObject("NodeZone");
                zone.transform.SetParent(root.transform, false);
                zone.transform.localPosition = zoneData.Position;
                zone.AddComponent<NodeZone>().Radius = zoneData.Radius;
                zone.AddComponent<NodeZoneAgentSpawn>().SpawnGroups = zoneData.SpawnGroups;
            }
        }

        static void MainCamera()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<PlayerCamera>();
        }

        static GameObject Inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }
    }
}
