/*
 * A marker with no members; LivingStory, which has a World, implements it.
 */
namespace Priderel.Core.Interfaces
{
    public interface IWorldContained
    {
    }
}
