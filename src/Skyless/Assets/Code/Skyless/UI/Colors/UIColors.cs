using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Colors
{
    /// <summary>
    /// Colours the views share: the challenge dice go green, orange or red with the difficulty.
    /// </summary>
    public static class UIColors
    {
        public static readonly Color ChallengeGreen = new Color(0.45f, 0.75f, 0.35f, 1f);
        public static readonly Color ChallengeOrange = new Color(0.95f, 0.6f, 0.2f, 1f);
        public static readonly Color ChallengeRed = new Color(0.85f, 0.25f, 0.2f, 1f);
    }
}
