/*
 * Holds a quality id and a victory GameObject. As a struct it is copied on assignment, and its
 * default value gives 0 and null.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public struct AmbitionCompleteData
    {
        public int qualityId;

        public GameObject VictoryGameObject;
    }
}
