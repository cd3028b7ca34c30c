namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// A scout the locomotive can carry, known by the quality that stands for it: its level (1 or
    /// 2) gives its search range and how many landmarks it finds (the configuration's Scouts), and
    /// an accurate scout shows what it found.
    /// </summary>
    [System.Serializable]
    public class Scout
    {
        public int QualityId;
        public int Level = 1;
        public bool Accurate;
    }
}
