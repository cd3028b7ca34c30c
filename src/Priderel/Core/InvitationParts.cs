namespace Priderel.Core
{
    public enum InvitationState
    {
        Active,
        Accepted,
        Cancelled,
        Expired
    }

    /// <summary>
    /// A user invited by an Invitation.
    /// </summary>
    public class InvitationRecipient : Entity
    {
    }

    /// <summary>
    /// A line posted to an invitation's feed.
    /// </summary>
    public class FeedMessage : Entity
    {
    }
}
