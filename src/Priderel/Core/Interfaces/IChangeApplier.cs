using Priderel.Core.DataInterfaces;

namespace Priderel.Core.Interfaces
{
    /// <summary>
    /// What an appliable message needs to store its inferred changes.
    /// </summary>
    public interface IChangeApplier
    {
        ICharacterLivingStoryRepository CharacterLivingStoryRepository { get; }
        ICurrencyLogger CurrencyLogger { get; }
    }

    /// <summary>
    /// A message carrying changes that must be stored when it is applied.
    /// </summary>
    public interface IAppliableMessage
    {
    }
}
