using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// A cell of a node graph's BSP tree: the area it covers, its depth (0 at the root) and the
    /// indices of the graph nodes inside it. Its child cells are the BSPLeafs on its children.
    /// </summary>
    public class BSPLeaf : MonoBehaviour
    {
        public int Depth;
        public Rect Area;
        public List<int> NodeIndices = new List<int>();

        public bool Contains(Vector2 pos)
        {
            return Area.Contains(pos);
        }

        /// <summary>
        /// The node indices of this cell and of every cell below it.
        /// </summary>
        public List<int> GetAllNodes()
        {
            var all = new List<int>(NodeIndices);
            foreach (var child in Children())
            {
                all.AddRange(child.GetAllNodes());
            }
            return all;
        }

        public IEnumerable<BSPLeaf> Children()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var leaf = transform.GetChild(i).GetComponent<BSPLeaf>();
                if (leaf != null)
                {
                    yield return leaf;
                }
            }
        }
    }
}
