using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    /// <summary>
    /// Tag checks by TagName: an object carries the tag spelled as the enum value.
    /// </summary>
    public static class TagExtensions
    {
        public static bool HasTag(this GameObject gameObject, TagName tag)
        {
            return gameObject != null && gameObject.tag == tag.ToString();
        }

        public static bool HasTag(this Component component, TagName tag)
        {
            return component != null && component.gameObject.HasTag(tag);
        }
    }
}
