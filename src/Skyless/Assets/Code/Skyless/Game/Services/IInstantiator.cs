/*
 * Instantiates a prefab, given directly or by path, optionally under a parent, and returns its
 * component of type T.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IInstantiator
	{
		T Instantiate<T>( Transform parent, GameObject prefab ) where T: Component;
		T Instantiate<T>( GameObject prefab ) where T : Component;
		T Instantiate<T>( Transform parent, string prefabPath ) where T : Component;
	}
}
