namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// What a DLC's marker file holds: the name of the DLC it unlocks.
    /// </summary>
    [System.Serializable]
    public class DlcItemData
    {
        public string Name;
    }
}
