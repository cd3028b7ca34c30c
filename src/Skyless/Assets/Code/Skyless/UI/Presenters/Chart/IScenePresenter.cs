/*
 * Sets up a scene presenter from a name, a radius and a 2D position in one call.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{
    public interface IScenePresenter : IPresenter
    {
        void Initialize(string sceneName, float radius, Vector2 position);
    }
}
