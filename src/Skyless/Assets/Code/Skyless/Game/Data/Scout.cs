namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// A scout the locomotive can carry, known by the quality that stands for it.
    /// </summary>
    [System.Serializable]
    public class Scout
    {
        public int QualityId;
    }
}
