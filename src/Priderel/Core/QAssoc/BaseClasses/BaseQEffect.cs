using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
    /// <summary>
    /// A change to one quality (see IQEffect); usable on one character or between two.
    /// </summary>
    public class BaseQEffect : BaseQAssocWithLevel, IQEffectWithMirroring, IQEffectWithRelationship
    {
        public virtual int? SetToExactly { get; set; }

        public virtual string ChangeByAdvanced { get; set; }

        public virtual string SetToExactlyAdvanced { get; set; }

        public virtual int? OnlyIfAtLeast { get; set; }

        public virtual int? OnlyIfNoMoreThan { get; set; }

        public virtual int? TargetLevel { get; set; }

        public virtual string CompletionMessage { get; set; }

        public virtual bool Mirroring { get; set; }

        /// <summary>
        /// Orders the effect's message among others: the level reached, so bigger holdings come
        /// first.
        /// </summary>
        public virtual int GetPriority(int level)
        {
            return level;
        }
    }
}
