/*
 * Serializable record placing a SceneData in a segment at a 2D position, with a flag marking it
 * static.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [System.Serializable]
    public class EssentialScene
    {
        public SceneData Scene;
        public bool IsStatic;
        public SegmentPosition Segment;
        public Vector2 Position;
    }
}
