namespace Skyless.Assets.Code.Skyless.Audio.Enums
{
    /// <summary>
    /// The mixer snapshots of a SnapshotList: the usual mix, and the one that dips the
    /// environment while a region loads.
    /// </summary>
    public enum SnapshotType
    {
        Default,
        DipEnvironment
    }
}
