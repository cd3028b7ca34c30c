/*
 * Keeps a list of path nodes and a registry of actors, and answers spatial queries against the
 * BSPTree on the same object. Each query locates the leaf containing a position, climbs to parent
 * leaves while a leaf holds no nodes, then scans that leaf's node indices into Nodes. Start caches
 * the BSPTree, so the lookup methods rely on Start having run. Combat queries sample points on
 * circles around two positions and collect nodes from leaves two levels higher up. Destroying the
 * graph calls Remove on every registered actor.
 */
namespace Skyless.Assets.Code.Skyless.AI
{
	using System;
	using System.Collections.Generic;
	using global::Skyless.Assets.Code.Skyless.Game.Data;
	using global::Skyless.Assets.Code.Skyless.Game.Services;
	using global::Skyless.Assets.Code.Skyless.Utilities.Logging;
	using UnityEngine;
	using Zenject;

	public class NodeGraph : MonoBehaviour
	{
		public System.Collections.Generic.List<PathNode> Nodes;
		public List<PathNode> ExitNodes;
		private BSPTree bspTree;

		public List<Actor> Actors { get; private set; }

		private void Start()
		{
			this.bspTree = this.GetComponent<BSPTree>();
			this.RefreshNodes();
		}

		public void RefreshNodes()
		{
			// Only ExitNodes is replaced with an empty list; Nodes is left as it is.
			this.ExitNodes = new List<PathNode>();
		}

		public void RegisterActor(Actor actor)
		{
			// Actors is created on the first registration and stays null until then. Adding the
			// same actor twice stores it twice.
			if (this.Actors == null)
			{
				this.Actors = new List<Actor>();
			}

			this.Actors.Add(actor);
		}

		public void Unregister(Actor actor)
		{
			if (this.Actors.Contains(actor))
			{
				this.Actors.Remove(actor);
			}
			else
			{
				Debug.LogWarning("Tried to remove actor that did not exist in nodegraph. ");
			}
		}

		public PathNode GetClosestNode(Vector2 pos)
		{
			PathNode closest = null;
			var targetLeaf = bspTree.GetLeaf(pos)
				.GetComponent<BSPLeaf>();

			var allNodes = targetLeaf.GetAllNodes();
			// While the leaf holds no nodes, move to the parent leaf; once the parent has no
			// BSPLeaf component, the search gives up and returns null.
			while (allNodes.Count == 0)
			{
				targetLeaf = targetLeaf.transform.parent.GetComponent<BSPLeaf>();
				if (targetLeaf == null)
				{
					return null;
				}

				allNodes = targetLeaf.GetAllNodes();
			}

			if (targetLeaf != null)
			{
				var dist = float.MaxValue;
				// Leaf node lists hold indices into Nodes, and this keeps the node nearest to pos
				// by straight-line distance.
				foreach (var i in allNodes)
				{
					var vec = (Vector2)this.Nodes[i].GetPosition() - pos;
					var magnitude = vec.magnitude;
					if (dist > magnitude)
					{
						dist = magnitude;
						closest = this.Nodes[i];
					}
				}
			}

			return closest;
		}

		public PathNode GetClosestNodeLOS(Vector2 pos)
		{
			PathNode closest = null;
			var targetLeaf = bspTree.GetLeaf(pos)
				.GetComponent<BSPLeaf>();

			var allNodes = targetLeaf.GetAllNodes();
			while (allNodes.Count == 0)
			{
				targetLeaf = targetLeaf.transform.parent.GetComponent<BSPLeaf>();
				if (targetLeaf == null)
				{
					return null;
				}

				allNodes = targetLeaf.GetAllNodes();
			}

			var tries = 0;
			// Runs up to five rounds. Only nodes that are nearer than the current best and have an
			// unobstructed raycast from pos on the Default layer are accepted. When a round finds
			// nothing, the search moves up one leaf (unless already at depth 0) and retries over
			// its wider node set. After five empty rounds the method returns null.
			while (closest == null && tries < 5)
			{
				if (targetLeaf != null)
				{
					var dist = float.MaxValue;
					foreach (var i in allNodes)
					{
						var vec = (Vector2)this.Nodes[i].GetPosition() - pos;
						var magnitude = vec.magnitude;
						if (dist > magnitude)
						{
							var hit = Physics2D.Raycast(pos, vec.normalized, magnitude, LayerMask.GetMask("Default"));
							if (hit.collider == null)
							{
								dist = magnitude;
								closest = this.Nodes[i];
							}
						}
					}
				}

				if (closest == null)
				{
					tries++;
					if (targetLeaf.Depth > 0)
					{
						targetLeaf = targetLeaf.transform.parent.GetComponent<BSPLeaf>();
					}

					allNodes = targetLeaf.GetAllNodes();
				}
			}

			return closest;
		}

		public List<PathNode> GetCombatNodes(Vector3 pos, Vector3 pos2, int radius)
		{
			var leafs = new List<BSPLeaf>();
			leafs.AddRange(GetSurroundingLeafs(pos, radius));
			leafs.AddRange(GetSurroundingLeafs(pos2, radius));
			var p = new List<PathNode>();
			var added = new HashSet<int>();

			for (var j = 0; j < leafs.Count; j++)
			{
				var leaf = leafs[j];

				// Each sampled leaf is raised up to two levels, stopping at depth 0, to gather
				// nodes from a wider area. The added set drops node indices shared by overlapping
				// leaves.
				for (var i = 0; i < 2; i++)
				{
					if (leaf.Depth > 0)
					{
						leaf = leaf.transform.parent.GetComponent<BSPLeaf>();
					}
				}

				var leafNodes = leaf.GetAllNodes();
				foreach (var node in leafNodes)
				{
					if (!added.Contains(node))
					{
						p.Add(this.Nodes[node]);
						added.Add(node);
					}
				}
			}

			return p;
		}

		public List<BSPLeaf> GetSurroundingLeafs(Vector3 pos, int radius)
		{
			HashSet<Transform> closestLeafSet = new HashSet<Transform>();
			// Samples eight points at 45-degree steps on a circle around pos, not pos itself. For
			// example, radius 100 gives (100,0), (70.7,70.7), (0,100) and so on. Leaves are kept
			// in a set, so a leaf hit by several points is returned once.
			for (int i = 0; i < 8; i++)
			{
				int rot = 45 * i;
				Vector3 vecToCheck = pos + new Vector3(
					(radius * Mathf.Cos(rot * Mathf.Deg2Rad)),
					(radius * Mathf.Sin(rot * Mathf.Deg2Rad)));

				var leaf = bspTree.GetLeaf(vecToCheck);
				if (leaf != null)
				{
					closestLeafSet.Add(leaf);
				}
			}

			var closestLeafs = new List<BSPLeaf>();

			foreach (var item in closestLeafSet)
			{
				closestLeafs.Add(item.GetComponent<BSPLeaf>());
			}

			return closestLeafs;
		}

		public void OnDrawGizmosSelected()
		{
			if (this.Nodes != null)
			{
				foreach (var node in this.Nodes)
				{
					Gizmos.color = Color.red;
					Gizmos.DrawSphere(node.GetPosition(), 200);

					Gizmos.color = Color.blue;
					foreach (var connectedNode in node.ConnectedNodes)
					{
						Gizmos.DrawLine(node.GetPosition(), this.Nodes[connectedNode].GetPosition());
					}
				}
			}
		}

		private void OnDestroy()
		{
			if (this.Actors != null)
			{
				// Loops over a copy of Actors, so changes made to Actors while each actor's Remove
				// runs do not disturb the loop.
				var agentsToRemove = new List<Actor>();
				this.Actors.ForEach(x => agentsToRemove.Add(x));
				agentsToRemove.ForEach(x => x.Remove());
			}
		}
	}
}
