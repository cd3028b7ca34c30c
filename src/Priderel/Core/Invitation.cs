using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.Result;
using Newtonsoft.Json;
using Priderel.Core.ExtensionMethods;

namespace Priderel.Core
{
	/// <summary>
	/// An Invitation allows groups of players to access events together.
	/// </summary>
	public class Invitation : Entity, IWorldContained
	{
		/// <summary>
		/// Recipients starts empty so invitees can be added at once. FeedMessages is not set here
		/// and stays null until assigned.
		/// </summary>
		public Invitation()
		{
			Recipients = new List<InvitationRecipient>();
		}

		#region Properties

		/// <summary>
		/// The act this invitation is for, along with the character and world it belongs to.
		/// </summary>
		public virtual Act Act { get; set; }

		/// <summary>
		/// The user who made this Invitation
		/// </summary>
		public virtual User Sender { get; set; }

		/// <summary>
		/// Is this Invitation active and still valid?
		/// </summary>
		public virtual InvitationState State { get; set;}

		/// <summary>
		/// The users who have been invited to this Invitation
		/// </summary>
		public virtual IList<InvitationRecipient> Recipients { get; set; }

		public virtual IList<FeedMessage> FeedMessages { get; set; }

		public virtual Character Character { get; set; }

		public virtual World World { get; set; }

		#endregion
	}
}
