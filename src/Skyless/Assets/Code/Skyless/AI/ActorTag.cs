namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// Tags that tell agents what kind of actor another actor is.
    /// </summary>
    public enum ActorTag
    {
        Player,
        Agent,
        Predator,
        Prey,
        Scavenger
    }
}
