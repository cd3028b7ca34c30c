using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// A scene placed in a segment: the name of its SceneData, its offset from the region centre,
    /// the records of its landmarks' state (saved with the world) and, while loaded, the
    /// SceneBehaviour at its root.
    /// </summary>
    [Serializable]
    public class SkylessScene
    {
        public string Name;
        public Vector2 Position;
        public bool IsStatic;
        public List<Landmark> Landmarks = new List<Landmark>();

        [NonSerialized, JsonIgnore]
        public Segment ParentSegment;

        [NonSerialized, JsonIgnore]
        public SceneBehaviour ScriptInstance;

        public SkylessScene()
        {
        }

        public SkylessScene(Segment segment, SceneData sceneData, Vector2 position) : this(segment, sceneData, position, false)
        {
        }

        public SkylessScene(Segment segment, SceneData sceneData, Vector2 position, bool isStatic)
        {
            ParentSegment = segment;
            Name = sceneData.SceneName;
            Position = position;
            IsStatic = isStatic;
        }

        public void AssignScriptInstance(SceneBehaviour scene)
        {
            ScriptInstance = scene;
        }
    }
}
