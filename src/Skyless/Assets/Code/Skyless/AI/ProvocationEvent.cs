namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// What can provoke an agent; each has its own cooldown in the configuration.
    /// </summary>
    public enum ProvocationEvent
    {
        ActorEntersHeadlight,
        EntersActorsHeadlight,
        CollisionWithActor
    }
}
