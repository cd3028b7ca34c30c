/*
 * Stores a journal entry as a header and a description, plus a linked Quality.
 */
using Priderel.Core.ExtensionMethods;

namespace Priderel.Core
{
    public class JournalEntry : Entity
	{
		public JournalEntry()
		{ }

		#region Properties

		public virtual string Header { get; set; }
		public virtual string Description { get; set; }
		public virtual Quality LinkedQuality { get; set; }
		#endregion

	}
}
