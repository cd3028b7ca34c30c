using System;
using System.Collections.Generic;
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
        /// <summary>A discovery's storylet (DiscoveryBehaviour.StoryletId); -1 for none.</summary>
        public int StoryletId = -1;
        public int ExportQualityId;
        public int SettingId;
        public bool MajorPort;
        /// <summary>A port's areas (PortBehaviour.ListofAreas): the first is where docking puts the captain.</summary>
        public List<int> Areas = new List<int>();
        /// <summary>A port's comma separated bazaar item tags (PortBehaviour.BazaarItemTags).</summary>
        public string BazaarItemTags = string.Empty;
    }
}
