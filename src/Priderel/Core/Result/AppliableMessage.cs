using Priderel.Core.Interfaces;

namespace Priderel.Core.Result
{
    /// <summary>
    /// An appliable message is a CoreMessage that contains inferred information which must be stored when it is applied to system data.
    /// e.g. an item can create appliable messages about its own deletion from inventory, as well as standard messages informing the user of such.
    /// The inferred info is of no consequence for simply requesting or displaying data
    /// </summary>
    public abstract class AppliableMessage<T> : CoreMessage, IAppliableMessage
    {
        protected AppliableMessage() : base() { }

        public abstract T ApplyChanges(IChangeApplier changeApplier);
        /// <summary>
        /// Lets callers apply the message without knowing T.
        /// </summary>
        public void ApplyChangesNoReturn(IChangeApplier changeApplier) { ApplyChanges(changeApplier); }
    }
}
