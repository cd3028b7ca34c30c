using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Interfaces.ResultInterfaces
{
    /// <summary>
    /// A message telling the player what happened; a formatter turns it into a presentation.
    /// </summary>
    public interface ICoreMessage
    {
        string Message { get; }
        string Headline { get; }
        string Image { get; }
        string ImageTooltip { get; }
        IResultPresentation GetPresentation(IResultFormatter formatter);
    }

    /// <summary>
    /// A change of one quality: levels and change points before and after.
    /// </summary>
    public interface IQualityChangeMessage : ICoreMessage
    {
        int QualityId { get; }
        int LevelBefore { get; }
        int LevelAfter { get; }
        int LevelChange { get; }
        int XPChange { get; }
        int Priority { get; }
        bool IsNegative { get; }
        bool IsSetToExactly { get; }
        ForceCapped ForceCapped { get; }
        int Cap { get; }
    }

    public interface ICurrencyChangeMessage : ICoreMessage
    {
    }

    public interface ILivingStoryMessage : ICoreMessage
    {
    }

    /// <summary>
    /// Whether a change was held back by the quality's cap.
    /// </summary>
    public enum ForceCapped
    {
        False,
        True
    }
}
