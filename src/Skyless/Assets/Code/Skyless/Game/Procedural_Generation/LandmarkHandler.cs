/*
 * Keeps lists of LandmarkInfo grouped as decorations, ports, discoveries and agents, plus a
 * LandmarkManager reference. Each LandmarkInfo describes a landmark by position, sprite name and a
 * major-port flag.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class LandmarkHandler
    {
        public List<LandmarkInfo> DecorationsAvailable;
        public List<LandmarkInfo> PortsAvailable;
        public List<LandmarkInfo> DiscoveryAvailable;
        public List<LandmarkInfo> AgentAvailable;
        public LandmarkManager DecoManager;
        

        /// <summary>
        /// Private constructor: only code inside this class can create instances, and every list
        /// starts empty rather than null.
        /// </summary>
        private LandmarkHandler()
        {
            DecorationsAvailable = new List<LandmarkInfo>();
            PortsAvailable = new List<LandmarkInfo>();
            DiscoveryAvailable = new List<LandmarkInfo>();
            AgentAvailable = new List<LandmarkInfo>();
        }

        /// <summary>
        /// Assigns new lists instead of clearing the old ones, so a caller still holding an old
        /// list keeps its contents.
        /// </summary>
        public void ClearScenes()
        {
            DecorationsAvailable = new List<LandmarkInfo>();
            PortsAvailable = new List<LandmarkInfo>();
            DiscoveryAvailable = new List<LandmarkInfo>();
            AgentAvailable = new List<LandmarkInfo>();
        }
    }

    public class LandmarkInfo
    {
        public Vector3 Position;
        public string SpriteName;
        public bool IsMajorPort;

        /// <summary>
        /// IsMajorPort stays false with this overload.
        /// </summary>
        public LandmarkInfo(Vector3 pos, string name)
        {
            Position = pos;
            SpriteName = name;
        }

        public LandmarkInfo(Vector3 pos, string name, bool isMajorPort)
        {
            Position = pos;
            SpriteName = name;
            IsMajorPort = isMajorPort;
        }
    }
}
