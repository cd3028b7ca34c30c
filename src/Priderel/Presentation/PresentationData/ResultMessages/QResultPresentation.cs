using Priderel.Interfaces.Enums;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    /// <summary>
    /// A quality change as shown to the player. For a quest, QuestId is the quest quality's id
    /// and QuestCompleted whether it has reached its cap.
    /// </summary>
    public class QResultPresentation : ResultPresentation
    {
        public override bool IsQualityMessage
        {
            get { return true; }
        }

        public int QualityId { get; set; }
        public string QualityName { get; set; }
        public Nature Nature { get; set; }
        public Category Category { get; set; }
        public int LevelBefore { get; set; }
        public int LevelAfter { get; set; }
        public int LevelChange { get; set; }
        public bool IsNegative { get; set; }
        public int Priority { get; set; }

        public int QuestId
        {
            get { return QualityId; }
        }

        public bool QuestCompleted { get; set; }
    }
}
