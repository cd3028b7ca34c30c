using System;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// A landmark of a scene as the chart shows it: a port, discovery, spectacle or label, at a
    /// position relative to its scene.
    /// </summary>
    [Serializable]
    public class LandmarkData
    {
        public string ID;
        public string Name;
        public string Description;
        public LandmarkType Type;
        public eIconType IconType;
        public LabelBehavior.LabelType LabelType;
        public string Label;
        public Vector2 Position;
        public int ExportQualityId;
        public int SettingId;
        public bool MajorPort;
    }
}
