/*
 * Covariant factory: Create builds a T under a Transform with an optional prefab suffix, or from a
 * GameObject.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPresenterFactory<out T>
    {
        T Create(Transform transform, string prefabSuffix = "");
        T Create(GameObject transform);
    }
}
