/*
 * Serializable record that pairs an integer affiliation with two quote strings and a list of
 * integer quality values.
 */
using System;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Data
{
    [Serializable]
    public class AffiliationQualities
    {
        public int                  Affiliation;
        public string               AffiliationInheritenceQuote;
        public string               AffiliationVictoryGiftQuote;
        public List<int>            Qualities;
    }
}
