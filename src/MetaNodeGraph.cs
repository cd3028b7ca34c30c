/*
 * Builds a coarse graph with one PathNode per placed scene's local NodeGraph, linking scenes in
 * neighbouring segments of a region, so routes can be planned first between scene graphs and then
 * inside one. Setup registers each scene once, records its graph under the hash of its segment
 * position and spawns its node zones. LongDistancePathFind uses the coarse route to pick the exit
 * node of the current graph that faces the next graph, then searches only inside the current
 * graph. Init must run before any other call, because it creates the collections and subscribes to
 * the returning-to-title signal that clears the lookups.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using UniRx;
using UnityEngine;
using Zenject;

#endregion

public class MetaNodeGraph : MonoBehaviour
{
    [Inject] private IWorldDataRepository _worldDataRepository;
    [Inject] private IGameState _gameState;
    private IList<IDisposable> _disposables = new List<IDisposable>();
    private Dictionary<NodeGraph, PathNode> _localGraphToMetanode;
    private Dictionary<int, NodeGraph> _positionHashToNodeGraph;
    private HashSet<SkylessScene> _placedScenes;
    /// <summary>
    /// Metanodes in creation order; a node's Index is its position in this list, and ConnectedNodes
    /// store these indices.
    /// </summary>
    private List<PathNode> _nodes;

    public void Init()
    {
        // Only true emissions clear the lookups; false ones are filtered out.
        _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y =>
        {
            ClearMetaNodeGraph();
        }));
        _positionHashToNodeGraph = new Dictionary<int, NodeGraph>();
        _localGraphToMetanode = new Dictionary<NodeGraph, PathNode>();
        _placedScenes = new HashSet<SkylessScene>();
        _nodes = new List<PathNode>();
    }

    private void OnDestroy()
    {
        _disposables.ForEach(x => { x.Dispose(); });
    }

    public void Setup( SkylessScene scene )
    {
        // The scene is marked as placed before the graph check, so a scene without a graph logs
        // its error once and is skipped on later calls until the lookups are cleared.
        if ( _placedScenes.Contains( scene ) )
            return;
        _placedScenes.Add( scene );

        if ( scene.ScriptInstance.NodeGraph == null )
        {
            Debug.LogError( scene.Name + " Is missing a nodegraph" );
            return;
        }
        var localNodeGraph = scene.ScriptInstance.NodeGraph;
        // Index takes the count before the add below, so _nodes[Index] is this node.
        var metaNodeGraphNode = new PathNode
        {
            ConnectedNodes = new List<int>(),
            Position = localNodeGraph.transform.position,
            Index = _nodes.Count
        };

        _localGraphToMetanode.Add( localNodeGraph, metaNodeGraphNode );
        _nodes.Add( metaNodeGraphNode );

        var currentRegion = scene.ParentSegment.ParentRegion;

        var positions = RegionLocationHelper.GetNeighbours( scene.ParentSegment.Position,
            _worldDataRepository.GetRegion( currentRegion ) );
        foreach ( var neighbour in positions )
        {
            // A playtest's world holds the one segment (PlaytestService): its neighbours are not there.
            if ( neighbour.Ring >= currentRegion.Segments.Count || neighbour.Index >= currentRegion.Segments[neighbour.Ring].Count )
                continue;
            var otherScene = currentRegion.Segments[neighbour.Ring][neighbour.Index].SkylessScene.ScriptInstance;
            // A neighbour with no scene instance or graph yet gets no link now; its own Setup
            // later finds this scene and adds the pair. Links go both ways, so adjacency stays
            // symmetric.
            if ( otherScene != null && otherScene.NodeGraph != null )
            {
                metaNodeGraphNode.ConnectedNodes.Add( _localGraphToMetanode[otherScene.NodeGraph].Index );
                _localGraphToMetanode[otherScene.NodeGraph].ConnectedNodes.Add( metaNodeGraphNode.Index );
            }
        }
        if ( _positionHashToNodeGraph.ContainsKey( scene.ParentSegment.Position.GetHashCode() ) )
        {
            Debug.Log( scene.Name + " Already in dictionary" );
        }
        _positionHashToNodeGraph.Add( scene.ParentSegment.Position.GetHashCode(), localNodeGraph );


        // Zones spawn only after the graph and its metanode are registered; null entries are
        // logged and skipped.
        foreach ( var nodezone in scene.ScriptInstance.NodeZones )
        {
            if ( nodezone != null )
            {
                nodezone.Spawn();
            }
            else
            {
                Debug.Log( "Null nodezone in " + scene.Name );
            }

        }
    }

    public void ClearMetaNodeGraph()
    {
        _localGraphToMetanode.Clear();
        _placedScenes.Clear();
        _positionHashToNodeGraph.Clear();
    }

    public List<AStarNode> GetNodes()
    {
        return _localGraphToMetanode.Select( x => x.Value ).Cast<AStarNode>().ToList();
    }

    void OnDrawGizmosSelected()
    {
    }

    public PathNode GetExitNode( Vector3 pos, NodeGraph start, NodeGraph destination )
    {
        // Direction between the two graph centres, with z dropped by the Vector2 cast. It is zero
        // when both graphs share a position, and then every exit node of both graphs becomes a
        // candidate.
        var direction = ( Vector2 ) ( destination.transform.position - start.transform.position );

        // filter lists based on vectors
        // Filters by angle towards each other - can be made more robust
        var startCanditates = new List<PathNode>();
        // A dot product above 0.8 between unit vectors means the exit node's normalized position
        // lies within about 37 degrees of the travel direction.
        foreach ( var node in start.ExitNodes )
        {
            if ( Vector2.Dot( node.GetPosition().normalized, direction.normalized ) > 0.8f ||
                 direction == Vector2.zero )
                startCanditates.Add( node );
        }

        var endCandidates = new List<PathNode>();
        foreach ( var node in destination.ExitNodes )
        {
            // Destination exit nodes must point the other way, within about 37 degrees of the
            // reverse direction.
            if ( Vector2.Dot( node.GetPosition().normalized, direction.normalized ) < -0.8f ||
                 direction == Vector2.zero )
                endCandidates.Add( node );
        }

        PathNode desiredNode = null;
        var currentStartEndDistance = float.MaxValue;
        var currentAgentStartDistance = float.MaxValue;

        // First pass: take the start candidate from the closest start/end pair. If either
        // candidate list is empty, the result stays null.
        foreach ( var start1 in startCanditates )
        {
            foreach ( var end in endCandidates )
            {
                var tempStartEndDistance = Vector2.Distance( start1.GetPosition(), end.GetPosition() );
                if ( tempStartEndDistance < currentStartEndDistance )
                {
                    currentAgentStartDistance = Vector2.Distance( start1.GetPosition(), pos );
                    desiredNode = start1;
                    currentStartEndDistance = tempStartEndDistance;
                }
            }
        }

        // Second pass: among pairs whose distance is within 20% of the best, prefer the start node
        // nearest the agent. With a best pair at 10 units, pairs between 8 and 12 qualify; a start
        // node 3 units from pos beats a choice 5 units away, and the window then re-centres on the
        // new pair's distance.
        var tolerance = 0.2f;
        foreach ( var start1 in startCanditates )
        {
            foreach ( var end in endCandidates )
            {
                var tempStartEndDistance = Vector2.Distance( start1.GetPosition(), end.GetPosition() );
                if ( ( tempStartEndDistance > ( currentStartEndDistance * ( 1 - tolerance ) ) ) &&
                     ( tempStartEndDistance < currentStartEndDistance * ( 1 + tolerance ) ) )
                {
                    var dist = Vector2.Distance( start1.GetPosition(), pos );
                    if ( currentAgentStartDistance > dist )
                    {
                        currentAgentStartDistance = dist;
                        desiredNode = start1;
                        currentStartEndDistance = tempStartEndDistance;
                    }
                }
            }
        }

        if ( desiredNode != null )
            Debug.DrawLine( pos, desiredNode.GetPosition(), Color.red );

        return desiredNode;
    }

    public List<PathNode> LongDistancePathFind( PathNode start, PathNode end )
    {
        if ( start == null || end == null )
            return null;
        // The points lie in different graphs, so plan over the metanodes and take the second route
        // entry as the graph to head for next. End then becomes the exit node of start's graph
        // that faces that graph.
        if ( start.Parent != end.Parent )
        {
            var routeForRegions = AStarPathfinding.AStar( _nodes, _localGraphToMetanode[start.Parent],
                _localGraphToMetanode[end.Parent] );
            end = GetExitNode( start.GetPosition(), start.Parent,
                    _localGraphToMetanode.First( x => x.Value == routeForRegions[1] ).Key )
                ;
        }

        // The returned path stays inside start's own graph; a null end, for example when no exit
        // node qualified, gives null.
        return end == null
            ? null
            : AStarPathfinding.FindPath( start.GetPosition(), end.GetPosition(), null, start.Parent.Nodes );
    }

    public List<PathNode> MetaNodePathFind( NodeGraph startGraph, NodeGraph endGraph )
    {
        // Both graphs must have gone through Setup, since the dictionary indexer throws
        // KeyNotFoundException for unknown keys.
        return AStarPathfinding.AStar( _nodes, _localGraphToMetanode[startGraph], _localGraphToMetanode[endGraph] );
    }

    public void RegisterSceneNodeGraph( SceneBehaviour scene )
    {
    }

    public NodeGraph GetGraphForPoint( Vector2 pos )
    {
        if ( _positionHashToNodeGraph == null )
        {
            return null;
        }
        // Resolves the region and occupied segment for the point, then looks up its hash; the
        // segment value must hash the same way as the ParentSegment.Position that Setup used as
        // the key.
        var region = RegionLocationHelper.GetRegion( pos, _worldDataRepository.GetAllRegions() );
        var segment = RegionLocationHelper.GetOccupiedSegment( pos, region );
        if ( _positionHashToNodeGraph.ContainsKey( segment.GetHashCode() ) )
        {
            return _positionHashToNodeGraph[segment.GetHashCode()];
        }
        return null;
    }

    public NodeGraph GetNodeGraphForScene( SkylessScene scene )
    {
        return null;
    }

    public PathNode GetMetaNode( NodeGraph nodeGraph )
    {
        if ( _localGraphToMetanode == null )
        {
            return null;
        }
        // Returns null before Init and for graphs never passed to Setup.
        if ( _localGraphToMetanode.ContainsKey( nodeGraph ) )
        {
            return _localGraphToMetanode[nodeGraph];
        }
        return null;
    }

    public NodeGraph GetGraphFromMetaNode( PathNode pathFindingNode )
    {
        // Linear scan over the map; First throws InvalidOperationException when no graph owns the
        // node.
        return _localGraphToMetanode.First( x => x.Value == pathFindingNode ).Key;
    }
}
