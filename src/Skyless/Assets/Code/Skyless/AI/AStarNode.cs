using System;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// A node of a graph that A* can search: its index in the graph's node list and the indices of
    /// the nodes it links to.
    /// </summary>
    [Serializable]
    public abstract class AStarNode
    {
        public int Index;
        public List<int> ConnectedNodes = new List<int>();
    }
}
