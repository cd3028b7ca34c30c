using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    /// <summary>
    /// A result message as shown to the player.
    /// </summary>
    public class ResultPresentation : IResultPresentation
    {
        public string Message { get; set; }
        public string Headline { get; set; }
        public string ImageName { get; set; }
        public string Tooltip { get; set; }

        public virtual bool IsQualityMessage
        {
            get { return false; }
        }
    }
}
