/*
 * Builds a tree of child GameObjects with BSPLeaf components over the NodeGraph on the same
 * object, and answers which cell lies under a point. Build first stamps each graph node with its
 * list index and the graph, then fits a root cell to the nodes' bounding box and splits it
 * recursively. Only cells where splitting stops get node indices; inner cells keep empty lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// Splits the area of a node graph into nested cells (BSPLeaf children), halving the longer
    /// side until a cell holds few nodes, so the cell under a point gives the nodes near it.
    /// </summary>
    public class BSPTree : MonoBehaviour
    {
        /// <summary>
        /// A cell with this many nodes or fewer is not split further.
        /// </summary>
        public int MaxNodesPerLeaf = 4;
        /// <summary>
        /// Caps recursion, so at 6 there are at most 64 terminal cells; it also ends splitting when
        /// nodes cannot be separated, e.g. five nodes at one point give zero-size cells that
        /// contain nothing, so all five pass to the second half at each level until depth 6.
        /// </summary>
        public int MaxDepth = 6;

        private BSPLeaf _root;

        /// <summary>
        /// The deepest cell holding the point; outside the tree, the root cell. The tree is built
        /// from the graph's nodes on first use.
        /// </summary>
        public Transform GetLeaf(Vector2 pos)
        {
            if (_root == null)
            {
                Build();
            }
            var leaf = _root;
            var found = true;
            while (found)
            {
                // A child is entered only if the point lies in it; Rect.Contains excludes the
                // maximum edges, so a point on the top or right edge of a cell's area can stop at
                // that cell.
                found = false;
                foreach (var child in leaf.Children())
                {
                    if (child.Contains(pos))
                    {
                        leaf = child;
                        found = true;
                        break;
                    }
                }
            }
            return leaf.transform;
        }

        public void Build()
        {
            var graph = GetComponent<NodeGraph>();
            var nodes = graph != null && graph.Nodes != null ? graph.Nodes : new List<PathNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Index = i;
                nodes[i].Parent = graph;
            }

            // With no nodes the root is a zero-size cell at this object's position.
            var area = new Rect(transform.position.x, transform.position.y, 0, 0);
            if (nodes.Count > 0)
            {
                var minX = nodes.Min(x => x.Position.x);
                var minY = nodes.Min(x => x.Position.y);
                area = Rect.MinMaxRect(minX, minY, nodes.Max(x => x.Position.x), nodes.Max(x => x.Position.y));
            }

            _root = MakeLeaf(transform, area, 0);
            Split(_root, nodes, Enumerable.Range(0, nodes.Count).ToList());
        }

        private void Split(BSPLeaf leaf, List<PathNode> nodes, List<int> indices)
        {
            if (indices.Count <= MaxNodesPerLeaf || leaf.Depth >= MaxDepth)
            {
                leaf.NodeIndices = indices;
                return;
            }

            var area = leaf.Area;
            Rect first, second;
            // Ties go to a vertical cut, e.g. a 10 by 4 area gives two 5 by 4 cells side by side.
            if (area.width >= area.height)
            {
                first = new Rect(area.xMin, area.yMin, area.width / 2, area.height);
                second = new Rect(area.xMin + area.width / 2, area.yMin, area.width / 2, area.height);
            }
            else
            {
                first = new Rect(area.xMin, area.yMin, area.width, area.height / 2);
                second = new Rect(area.xMin, area.yMin + area.height / 2, area.width, area.height / 2);
            }

            var inFirst = indices.Where(i => first.Contains(nodes[i].Position)).ToList();
            // Everything not in the first half goes to the second, so nodes on the shared line or
            // on the far edges still land in a cell.
            var inSecond = indices.Except(inFirst).ToList();
            Split(MakeLeaf(leaf.transform, first, leaf.Depth + 1), nodes, inFirst);
            Split(MakeLeaf(leaf.transform, second, leaf.Depth + 1), nodes, inSecond);
        }

        private static BSPLeaf MakeLeaf(Transform parent, Rect area, int depth)
        {
            var go = new GameObject("Leaf " + depth);
            go.transform.SetParent(parent, false);
            var leaf = go.AddComponent<BSPLeaf>();
            leaf.Area = area;
            leaf.Depth = depth;
            return leaf;
        }
    }
}
