using Newtonsoft.Json;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
    /// <summary>
    /// A quality held at a level, with the change points gathered towards the next level and the
    /// modifier that equipment adds.
    /// </summary>
    public class BaseQPossession : BaseQAssocWithLevel, IQPossession
    {
        public virtual int XP { get; set; }

        [JsonIgnore]
        public virtual int EffectiveLevelModifier { get; set; }

        [JsonIgnore]
        public virtual int EffectiveLevel
        {
            get { return Level + EffectiveLevelModifier; }
        }
    }
}
