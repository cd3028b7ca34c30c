/*
 * Groups the values needed to place a scene: the SkylessScene, its SceneData, a 2D position and a
 * rotation, all set once by the constructor but kept as public writable fields.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{    
    public class SceneLoadingModel
    {      
        public SkylessScene SkylessScene;
        public SceneData SceneData;
        public Vector2 Position;
        public float Rotation;

        public SceneLoadingModel(SkylessScene skylessScene, SceneData sceneData, Vector2 position, float rotation)
        {
            SkylessScene = skylessScene;
            SceneData = sceneData;
            Position = position;
            Rotation = rotation;
        }      
    }
}
