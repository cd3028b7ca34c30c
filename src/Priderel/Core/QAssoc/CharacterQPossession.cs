using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
    /// <summary>
    /// A quality held by a character. For a slot quality, EquippedPossession is the item
    /// possession equipped into it. Name is a name the player gave this possession (e.g. a
    /// ship's), or null.
    /// </summary>
    public class CharacterQPossession : BaseQPossession
    {
        public virtual CharacterQPossession EquippedPossession { get; set; }

        public virtual string Name { get; set; }
    }
}
