using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// Definition of one scene that can fill a segment: the engine scene to load, its sound, the
    /// messages shown on entering it, the landmarks it holds for the chart, its tutorial prompts, and its
    /// path nodes and the zones among them where agents are spawned.
    /// </summary>
    [CreateAssetMenu(fileName = "SceneData", menuName = "Skyless Objects/Scenes/New Scene", order = 1)]
    public class SceneData : ScriptableObject
    {
        public string SceneName;
        public WorldRegion Region;
        public AudioClip Music;
        public AudioClip Ambience;
        public float AmbienceVolumeDb;
        public List<string> EntranceMessages = new List<string>();
        public List<LandmarkData> Landmarks = new List<LandmarkData>();
        public List<TutorialPromptData> Tutorials = new List<TutorialPromptData>();
        /// <summary>The path nodes of the scene's node graph, at positions relative to the scene.</summary>
        public List<PathNode> Nodes = new List<PathNode>();
        public List<NodeZoneData> NodeZones = new List<NodeZoneData>();
    }
}
