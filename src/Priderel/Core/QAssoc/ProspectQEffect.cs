using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
    /// <summary>
    /// An effect a prospect has on the character who accepts it.
    /// </summary>
    public class ProspectQEffect : BaseQEffect
    {
    }
}
