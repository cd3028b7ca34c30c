namespace Priderel.Presentation.PresentationData.ResultMessages
{
    /// <summary>
    /// The outcome of a challenge as shown to the player.
    /// </summary>
    public class DifficultyResultPresentation : ResultPresentation
    {
        public bool Succeeded { get; set; }
        public string QualityName { get; set; }
        public int DifficultyLevel { get; set; }
    }
}
