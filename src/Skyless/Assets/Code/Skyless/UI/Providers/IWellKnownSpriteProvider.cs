/*
 * Supplies six fixed sprites, for iron, veils, mirrors, hearts, sovereigns and bank, plus a lookup
 * of any other sprite by name string.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Providers
{
    public interface IWellKnownSpriteProvider
    {
        Sprite Iron { get; }
        Sprite Veils { get; }
        Sprite Mirrors { get; }
        Sprite Hearts { get; }

        Sprite Sovereigns { get; }
        Sprite Bank { get; }

        Sprite GetByName(string name);
    }
}
