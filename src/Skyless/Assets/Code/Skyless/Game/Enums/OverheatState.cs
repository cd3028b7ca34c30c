namespace Skyless.Assets.Code.Skyless.Game.Enums
{
    /// <summary>
    /// Where the locomotive stands on heat: normal, overheated (heat at its maximum), or recovering
    /// after an overheat.
    /// </summary>
    public enum OverheatState
    {
        Normal,
        Overheat,
        Recover
    }
}
