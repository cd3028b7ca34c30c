/*
 * Marker attribute with no data; as a PropertyAttribute it can be paired with a custom Unity
 * property drawer.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game
{
    public class UniqueIdentifierAttribute : PropertyAttribute
    {
        public UniqueIdentifierAttribute() { }
    }
}
