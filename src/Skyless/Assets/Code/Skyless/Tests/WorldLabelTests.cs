/*
 * Moves the ship down 100 units per second in local space each frame and passes the integration
 * test once the label reports itself discovered.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Tests
{
    public class WorldLabelTests : MonoBehaviour
    {
        public LabelBehavior label;
        public Transform ship;

        void Update()
        {
            ship.localPosition -= new Vector3(0,Time.deltaTime * 100);
            if (label.IsDiscovered.Value)
            {
                IntegrationTest.Pass();
            }
        }
    }
}
