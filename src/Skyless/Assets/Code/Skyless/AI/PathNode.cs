using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// A point agents can travel to, in the node graph (Parent) that holds it.
    /// </summary>
    [Serializable]
    public class PathNode : AStarNode
    {
        public Vector3 Position;

        [NonSerialized, JsonIgnore]
        public NodeGraph Parent;

        public Vector3 GetPosition()
        {
            return Position;
        }
    }
}
