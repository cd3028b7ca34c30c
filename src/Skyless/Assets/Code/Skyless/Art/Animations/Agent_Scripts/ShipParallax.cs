using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Agent_Scripts
{
    /// <summary>
    /// Shifts a ship's layers against each other as it turns and thrusts: each layer moves
    /// sideways by the offset times its own depth, so deeper layers move further.
    /// </summary>
    public class ShipParallax : MonoBehaviour
    {
        public Transform[] Layers = new Transform[0];
        public float[] Depths = new float[0];
        public float MaxShift = 0.2f;

        private Vector3[] _restPositions;

        private void Awake()
        {
            _restPositions = new Vector3[Layers.Length];
            for (int i = 0; i < Layers.Length; i++)
            {
                _restPositions[i] = Layers[i].localPosition;
            }
        }

        /// <summary>
        /// The offset is clamped to -1..1.
        /// </summary>
        public void SetOffset(float offset)
        {
            offset = Mathf.Clamp(offset, -1f, 1f);
            if (_restPositions == null)
            {
                Awake();
            }
            for (int i = 0; i < Layers.Length; i++)
            {
                var depth = i < Depths.Length ? Depths[i] : 1f;
                Layers[i].localPosition = _restPositions[i] + Vector3.right * (offset * depth * MaxShift);
            }
        }
    }
}
