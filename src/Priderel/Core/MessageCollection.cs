using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;

namespace Priderel.Core
{
    /// <summary>
    /// A set of ambient messages shown while the character meets its requirements. Weighting is
    /// its weight in the draw between collections; a Dominant open collection shuts out the
    /// others.
    /// </summary>
    [System.Serializable]
    public class MessageCollection : IRequiresQualities
    {
        public int Weighting = 1;
        public bool Dominant;
        public List<string> Messages = new List<string>();
        public List<EditableQualityRequirement> QualitiesRequired = new List<EditableQualityRequirement>();

        IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired
        {
            get { return QualitiesRequired.Select(x => x.AsQRequirement()); }
        }

        public bool OpenFor(IPossessesQualities c)
        {
            return ((IRequiresQualities)this).QualitiesRequired.OpenFor(c);
        }

        /// <summary>
        /// One of the messages at random, or string.Empty when there are none.
        /// </summary>
        public string ReturnRandomMessage(IRandomUtility randomUtility)
        {
            if (Messages == null || Messages.Count == 0)
                return string.Empty;
            return randomUtility.RandomTake(Messages);
        }
    }
}
