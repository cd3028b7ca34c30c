using Priderel.Core.Result.DifficultyMessages;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Interfaces.PresentationInterfaces
{
    /// <summary>
    /// Turns result messages into presentations; each message picks its own method.
    /// </summary>
    public interface IResultFormatter
    {
        IResultPresentation GetResult(ICoreMessage message);
        IResultPresentation GetQualityResult(IQualityChangeMessage message);
        IResultPresentation GetFateChangeResult(ICurrencyChangeMessage message);
        IResultPresentation GetLivingStoryResult(ILivingStoryMessage message);
        IResultPresentation GetDifficultyResult(DifficultyResultMessage message);
    }
}
