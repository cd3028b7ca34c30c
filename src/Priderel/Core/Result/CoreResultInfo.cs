using System.Collections.Generic;
using System.Linq;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
    /// <summary>
    /// The outcome of enacting effects or other actions: whether anything happened, and the
    /// messages for the acting character (Messages) and for the other party (SecondaryMessages).
    /// Null messages are ignored, so callers can add whatever an enactment returns.
    /// </summary>
    public class CoreResultInfo
    {
        public CoreResultInfo() : this(true) { }

        public CoreResultInfo(bool success)
        {
            Success = success;
            Messages = new List<ICoreMessage>();
            SecondaryMessages = new List<ICoreMessage>();
        }

        public bool Success { get; set; }

        public IList<ICoreMessage> Messages { get; private set; }

        public IList<ICoreMessage> SecondaryMessages { get; private set; }

        public void AddMessage(ICoreMessage message)
        {
            if (message != null)
                Messages.Add(message);
        }

        public void AddMessages(IEnumerable<ICoreMessage> messages)
        {
            foreach (var message in messages)
                AddMessage(message);
        }

        public void AddSecondaryMessage(ICoreMessage message)
        {
            if (message != null)
                SecondaryMessages.Add(message);
        }

        /// <summary>
        /// Adds the other result's messages to this one; this result succeeds if either did.
        /// </summary>
        public void Merge(CoreResultInfo other)
        {
            if (other == null)
                return;
            Success = Success || other.Success;
            AddMessages(other.Messages);
            foreach (var message in other.SecondaryMessages)
                AddSecondaryMessage(message);
        }

        public IEnumerable<ICoreMessage> GetMessages()
        {
            return Messages;
        }

        /// <summary>
        /// The primary messages' texts, one a line, skipping empty ones.
        /// </summary>
        public string GetMessagesAsString()
        {
            return string.Join("\n", Messages.Select(x => x.Message).Where(x => !string.IsNullOrEmpty(x)).ToArray());
        }
    }
}
