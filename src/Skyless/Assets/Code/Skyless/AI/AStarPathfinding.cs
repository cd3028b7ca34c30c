/*
 * Finds routes over PathNodes by A*: FindPath snaps two world points to the nearest unblocked
 * nodes and hands them, with the blocked set, to the private search, while the public AStar
 * searches between given nodes with nothing blocked. The search keeps a cost-so-far map, a
 * predecessor map and open and closed sets, and Route rebuilds the path from the predecessor map
 * once the end is taken from the open list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// A* over path nodes whose links are indices into the node list; the cost of a link is the
    /// distance between its nodes.
    /// </summary>
    public static class AStarPathfinding
    {
        /// <summary>
        /// The route from start to end, both included, or null when end cannot be reached.
        /// </summary>
        public static List<PathNode> AStar(List<PathNode> nodes, PathNode start, PathNode end)
        {
            return AStar(nodes, start, end, null);
        }

        /// <summary>
        /// The route between the nodes nearest to the two points, leaving out the blocked nodes.
        /// </summary>
        public static List<PathNode> FindPath(Vector3 start, Vector3 end, IEnumerable<PathNode> blocked, List<PathNode> nodes)
        {
            var blockedSet = new HashSet<PathNode>(blocked ?? Enumerable.Empty<PathNode>());
            var open = nodes.Where(x => !blockedSet.Contains(x)).ToList();
            if (open.Count == 0)
            {
                return null;
            }
            // Nearness is measured on x and y only, as both Vector3s convert to Vector2; of
            // equally near nodes the earliest in the list wins.
            var startNode = open.OrderBy(x => Vector2.Distance(x.GetPosition(), start)).First();
            var endNode = open.OrderBy(x => Vector2.Distance(x.GetPosition(), end)).First();
            return AStar(nodes, startNode, endNode, blockedSet);
        }

        private static List<PathNode> AStar(List<PathNode> nodes, PathNode start, PathNode end, HashSet<PathNode> blocked)
        {
            var cameFrom = new Dictionary<PathNode, PathNode>();
            var cost = new Dictionary<PathNode, float> { { start, 0f } };
            var open = new List<PathNode> { start };
            var closed = new HashSet<PathNode>();

            while (open.Count > 0)
            {
                // A linear pick of the open node with the lowest cost so far plus straight-line
                // distance to the end; nodes are matched by reference.
                var current = open.OrderBy(x => cost[x] + Distance(x, end)).First();
                if (current == end)
                {
                    return Route(cameFrom, current);
                }
                open.Remove(current);
                closed.Add(current);

                foreach (var index in current.ConnectedNodes)
                {
                    // Link indices outside the node list are skipped rather than thrown on.
                    if (index < 0 || index >= nodes.Count)
                    {
                        continue;
                    }
                    var next = nodes[index];
                    if (closed.Contains(next) || (blocked != null && blocked.Contains(next)))
                    {
                        continue;
                    }
                    // E.g. current at cost 3 and a neighbour 4 away gives 7; a neighbour already
                    // known at 9 is updated to 7 with current as its predecessor, while one known
                    // at 6 is left alone.
                    var nextCost = cost[current] + Distance(current, next);
                    float known;
                    if (!cost.TryGetValue(next, out known) || nextCost < known)
                    {
                        cost[next] = nextCost;
                        cameFrom[next] = current;
                        if (!open.Contains(next))
                        {
                            open.Add(next);
                        }
                    }
                }
            }
            return null;
        }

        private static float Distance(PathNode a, PathNode b)
        {
            return Vector3.Distance(a.GetPosition(), b.GetPosition());
        }

        private static List<PathNode> Route(Dictionary<PathNode, PathNode> cameFrom, PathNode last)
        {
            var route = new List<PathNode> { last };
            PathNode previous;
            // The start has no predecessor entry, so the walk stops there; when start equals end
            // the route is that single node.
            while (cameFrom.TryGetValue(last, out previous))
            {
                route.Insert(0, previous);
                last = previous;
            }
            return route;
        }
    }
}
