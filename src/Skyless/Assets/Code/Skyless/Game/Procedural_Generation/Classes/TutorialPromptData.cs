using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// A tutorial prompt of a scene (a TutorialBehaviour): its id, its text (controls written as
    /// "[ControlOption]" tokens) and its position relative to the scene.
    /// </summary>
    [Serializable]
    public class TutorialPromptData
    {
        public int TutorialId;
        public string Text;
        public Vector2 Position;
    }
}
