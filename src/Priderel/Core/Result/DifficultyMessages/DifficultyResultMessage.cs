/*
 * Records whether a difficulty roll on one quality succeeded and fixes its player-facing sentence
 * when it is built. For display it passes itself to the formatter's difficulty method.
 */
using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Core.Result.DifficultyMessages
{
    /// <summary>
    /// The outcome of a difficulty roll against one quality.
    /// </summary>
    public abstract class DifficultyResultMessage : CoreMessage
    {
        protected DifficultyResultMessage(Quality q, bool success)
        {
            // q must not be null, since its Name is read directly. The sentence is fixed here from
            // that name; QualityLevel and DifficultyLevel are left for the caller to fill.
            StoreQualityInfo(q);
            RelevantQualityName = q.Name;
            Success = success;
            _message = success
                ? "You succeeded in your challenge of " + q.Name + "!"
                : "You failed your challenge of " + q.Name + ".";
        }

        public bool Success { get; private set; }

        public int QualityLevel { get; set; }

        public int DifficultyLevel { get; set; }

        public bool RecentlyHadSecondChance { get; set; }

        public override IResultPresentation GetPresentation(IResultFormatter formatter)
        {
            return formatter.GetDifficultyResult(this);
        }
    }
}
