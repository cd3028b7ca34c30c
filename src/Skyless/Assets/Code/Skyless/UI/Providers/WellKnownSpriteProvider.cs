/*
 * Stores sprites that are assigned in the Unity inspector on a ScriptableObject asset and exposes
 * them through IWellKnownSpriteProvider. Each interface property returns the public field of the
 * same name. GetByName maps a string onto only the four highway-quality sprites.
 */
namespace Skyless.Assets.Code.Skyless.UI.Providers
{
    using UnityEngine;

    public class WellKnownSpriteProvider : ScriptableObject, IWellKnownSpriteProvider
    {
        [Header("Highway Qualities")]
        public Sprite Iron;
        public Sprite Mirrors;
        public Sprite Veils;
        public Sprite Hearts;

        [Header("Goods")]
        public Sprite Sovereigns;
        public Sprite Bank;

        /// <summary>
        /// The interface properties are implemented explicitly because a class cannot also declare
        /// a public member with the same name as each field.
        /// </summary>
        Sprite IWellKnownSpriteProvider.Iron
        {
            get
            {
                return this.Iron;
            }
        }

        Sprite IWellKnownSpriteProvider.Mirrors
        {
            get
            {
                return this.Mirrors;
            }
        }

        Sprite IWellKnownSpriteProvider.Veils
        {
            get
            {
                return this.Veils;
            }
        }

        Sprite IWellKnownSpriteProvider.Hearts
        {
            get
            {
                return this.Hearts;
            }
        }

        Sprite IWellKnownSpriteProvider.Sovereigns
        {
            get
            {
                return this.Sovereigns;
            }
        }

        Sprite IWellKnownSpriteProvider.Bank
        {
            get
            {
                return this.Bank;
            }
        }

        /// <summary>
        /// Matching is exact, case-sensitive equality. "Sovereigns", "Bank", "iron", an empty
        /// string and null all fall through to null, so only Iron, Mirrors, Veils and Hearts can be
        /// fetched by name.
        /// </summary>
        public Sprite GetByName(string name)
        {
            if (name == "Iron")
            {
                return this.Iron;
            }
            if (name == "Mirrors")
            {
                return this.Mirrors;
            }
            if (name == "Veils")
            {
                return this.Veils;
            }
            if (name == "Hearts")
            {
                return this.Hearts;
            }
            return null;
        }
    }
}
