using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
    /// <summary>
    /// A test of the associated quality against DifficultyLevel (see ChallengeArbiter).
    /// </summary>
    public class Challenge : BaseQAssoc
    {
        public virtual int DifficultyLevel { get; set; }
    }
}
