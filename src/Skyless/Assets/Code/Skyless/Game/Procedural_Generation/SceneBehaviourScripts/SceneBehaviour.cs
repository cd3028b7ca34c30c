using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Skyless.Assets.Code.Skyless.Procgen;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    /// <summary>
    /// The root of a loaded segment scene: its node graph and node zones, the data it was loaded
    /// for, and the SkylessScene that placed it.
    /// </summary>
    public class SceneBehaviour : MonoBehaviour
    {
        [Inject]
        private IAgentService _agentService;
        [Inject]
        private ICharacterService _characterService;
        [Inject]
        private ILocomotiveService _locomotiveService;
        [Inject]
        private IChartController _chartController;
        [Inject]
        private IFooterController _footerController;
        [Inject]
        private IPlaytestService _playtestService;

        public SceneData ScenesData;
        public Vector2 StartPosition;
        public NodeGraph NodeGraph;
        public List<NodeZone> NodeZones = new List<NodeZone>();

        public SkylessScene SkylessScene { get; private set; }

        public IDisposable Timer { get; set; }

        private void Awake()
        {
            if (NodeGraph == null)
            {
                NodeGraph = GetComponentInChildren<NodeGraph>(true);
            }
            if (NodeZones.Count == 0)
            {
                NodeZones.AddRange(GetComponentsInChildren<NodeZone>(true));
            }
            PlaceNodes();
            PlacePlayerAtSavedPort();
        }

        /// <summary>
        /// A scene opened on its own in the editor (no game around it) boots itself for playtesting.
        /// </summary>
        private void Start()
        {
            if (_playtestService.Playtesting())
            {
                _playtestService.InitialisePlaytesting(this);
            }
        }

        /// <summary>
        /// The node graph takes the path nodes of the scene's data, placed where the scene was put.
        /// </summary>
        private void PlaceNodes()
        {
            if (NodeGraph == null || ScenesData == null || NodeGraph.Nodes.Count > 0)
            {
                return;
            }
            foreach (var node in ScenesData.Nodes)
            {
                NodeGraph.Nodes.Add(new PathNode
                {
                    Index = NodeGraph.Nodes.Count,
                    ConnectedNodes = node.ConnectedNodes,
                    Position = transform.TransformPoint(node.Position),
                    Parent = NodeGraph
                });
            }
        }

        /// <summary>
        /// A game saved in port starts docked with the player awaiting placement (InitGame): once
        /// the scene holding the saved port is in, the locomotive is placed at that port, whose
        /// trigger docks it, and the rest of the start the undocked branch does is run.
        /// </summary>
        private void PlacePlayerAtSavedPort()
        {
            if (_characterService == null || _characterService.CurrentCharacter == null
                || !_characterService.CurrentCharacter.PlayerAwaitingPlacement)
            {
                return;
            }
            var portId = _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId;
            foreach (var port in GetComponentsInChildren<PortBehaviour>(true))
            {
                if (port.InstanceId != portId)
                {
                    continue;
                }
                var player = _locomotiveService.PlayerActor;
                player.EnablePlayer(port.transform.position);
                var rotation = player.transform.eulerAngles;
                player.transform.eulerAngles = new Vector3(rotation.x, rotation.y, port.transform.eulerAngles.z);
                _chartController.Initialise();
                _footerController.DisplayFooter();
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = false;
                return;
            }
        }

        /// <summary>
        /// Takes over the scene placed in a segment; each landmark gets an instance id made of the
        /// scene's name and its own, which saves (a docked port id) refer to, takes back the state
        /// its record keeps, and its record follows its state from then on.
        /// </summary>
        public void SceneDataHandover(SkylessScene skylessScene)
        {
            SkylessScene = skylessScene;
            foreach (var landmark in GetComponentsInChildren<LandmarkBehaviour>(true))
            {
                landmark.InstanceId = skylessScene.Name + "/" + landmark.LandmarkName;
                var record = skylessScene.Landmarks.FirstOrDefault(x => x.InstanceId == landmark.InstanceId);
                if (record != null)
                {
                    landmark.SetDiscoveryOnSceneLoad(record.IsDiscovered);
                }
                var behaviour = landmark;
                landmark.IsDiscovered.Subscribe(_ => KeepRecord(skylessScene, behaviour)).AddTo(landmark);
            }
        }

        private static void KeepRecord(SkylessScene skylessScene, LandmarkBehaviour landmark)
        {
            skylessScene.Landmarks.RemoveAll(x => x.InstanceId == landmark.InstanceId);
            skylessScene.Landmarks.Add(new Landmark(landmark));
        }

        /// <summary>
        /// Despawns the scene's agents, stops its timer and unloads the engine scene it lives in.
        /// </summary>
        public void UnloadScene()
        {
            _agentService.DespawnScene(this);
            if (Timer != null)
            {
                Timer.Dispose();
                Timer = null;
            }
            if (SkylessScene != null && SkylessScene.ScriptInstance == this)
            {
                SkylessScene.AssignScriptInstance(null);
            }
            var scene = gameObject.scene;
            if (scene.IsValid() && scene.isLoaded)
            {
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
