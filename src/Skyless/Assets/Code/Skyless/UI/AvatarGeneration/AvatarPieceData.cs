using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
    /// <summary>
    /// One piece of the captain's face: the sprites to choose from and the renderer that shows the
    /// chosen one.
    /// </summary>
    [Serializable]
    public class AvatarPieceData
    {
        public Sprite[] Options;
        public SpriteRenderer Sprite;
    }
}
