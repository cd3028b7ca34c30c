namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// The manager a LandmarkHandler keeps for its decorations. Nothing in the game asks it for
    /// anything yet, so it holds no state.
    /// </summary>
    public class LandmarkManager
    {
    }
}
