/*
 * Serializable record of tutorials viewed, by int id, plus a flag that disables them.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [System.Serializable]
    public class TutorialState
    {
        public List<int> TutorialsViewed;
        public bool TutorialsDisabled;

        public TutorialState()
        {
            // Starts empty rather than null, so ids can be added at once.
            TutorialsViewed = new List<int>();
        }
    }
}
