/*
 * BaseQRequirement subtype with no members of its own; behaviour is inherited.
 */
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
    public class StoreItemQRequirement : BaseQRequirement
    {
    }
}
