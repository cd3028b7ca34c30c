/*
 * Maps the engine's result messages to presentation objects for the player and expands quality
 * tokens in story text. Every Get method starts from Fill, which copies the message text,
 * headline, image and image tooltip. Each then adds what its own message kind carries. Quality
 * changes take their levels from the message and their name, nature, category and quest completion
 * from the quality repository. Difficulty results take success, quality name and level.
 * ReplaceAllTokens runs three replacement passes over the text against one character.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result.DifficultyMessages;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData.ResultMessages;

namespace Priderel.Presentation.Services
{
    /// <summary>
    /// Turns result messages into presentations (looking up the changed quality for quality
    /// changes) and replaces quality tokens in story text.
    /// </summary>
    public class StoryFormatter : IStoryFormatter
    {
        /// <summary>
        /// May be null; GetQualityResult then leaves the looked-up fields at their defaults.
        /// </summary>
        readonly IQualityRepository _qualityRepository;

        public StoryFormatter(IQualityRepository qualityRepository)
        {
            _qualityRepository = qualityRepository;
        }

        public string ReplaceAllTokens(string text, Character character)
        {
            // Null or empty text, or no character to read levels from, returns the text unchanged.
            if (string.IsNullOrEmpty(text) || character == null)
                return text;
            // The three passes run in this order, each over the output of the one before.
            return text.ReplaceQAssocExpressionIdsForRelationshipLevel(character)
                .ReplaceQAssocExpressionIdsForEffectiveLevels(character)
                .ReplaceQAssocExpressionIdsForUnmodifiedLevels(character);
        }

        public IResultPresentation GetResult(ICoreMessage message)
        {
            return Fill(new ResultPresentation(), message);
        }

        public IResultPresentation GetQualityResult(IQualityChangeMessage message)
        {
            var presentation = Fill(new QResultPresentation(), message);
            presentation.QualityId = message.QualityId;
            presentation.LevelBefore = message.LevelBefore;
            presentation.LevelAfter = message.LevelAfter;
            presentation.LevelChange = message.LevelChange;
            presentation.IsNegative = message.IsNegative;
            presentation.Priority = message.Priority;

            // A quality that is not found leaves QualityName null, Nature and Category at their
            // defaults, and QuestCompleted false.
            var quality = _qualityRepository == null ? null : _qualityRepository.Get(message.QualityId);
            if (quality != null)
            {
                presentation.QualityName = quality.Name;
                presentation.Nature = quality.Nature;
                presentation.Category = quality.Category;
                // Complete once the level after the change reaches the cap: with a cap of 10, a
                // change to 10 or above counts, and a quality without a cap never completes.
                presentation.QuestCompleted = quality.Cap.HasValue && message.LevelAfter >= quality.Cap.Value;
            }
            return presentation;
        }

        public IResultPresentation GetFateChangeResult(ICurrencyChangeMessage message)
        {
            return Fill(new ResultPresentation(), message);
        }

        public IResultPresentation GetLivingStoryResult(ILivingStoryMessage message)
        {
            return Fill(new ResultPresentation(), message);
        }

        public IResultPresentation GetDifficultyResult(DifficultyResultMessage message)
        {
            var presentation = Fill(new DifficultyResultPresentation(), message);
            presentation.Succeeded = message.Success;
            presentation.QualityName = message.RelevantQualityName;
            presentation.DifficultyLevel = message.DifficultyLevel;
            return presentation;
        }

        /// <summary>
        /// Returns the same object with its concrete type, so callers can go on to set subclass
        /// fields.
        /// </summary>
        static T Fill<T>(T presentation, ICoreMessage message) where T : ResultPresentation
        {
            presentation.Message = message.Message;
            presentation.Headline = message.Headline;
            presentation.ImageName = message.Image;
            presentation.Tooltip = message.ImageTooltip;
            return presentation;
        }
    }
}
