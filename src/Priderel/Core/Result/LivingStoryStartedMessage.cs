/*
 * Builds a result message announcing that a character has started a living story. The constructor
 * copies the story's id, subscription message and image. When changes are applied, the pending
 * CharacterLivingStory is saved only if the repository holds no record for that character and
 * story. Otherwise the message and image are blanked, so a repeated start shows nothing. The
 * formatter builds its presentation through its living story result.
 */
using Priderel.Core.Interfaces;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Interfaces.PresentationInterfaces;
using System;

namespace Priderel.Core.Result
{
    class LivingStoryStartedMessage : AppliableMessage<object>, ILivingStoryMessage
    {
        public LivingStoryStartedMessage(CharacterLivingStory characterLivingStory)
        {
            LivingStoryId = characterLivingStory.LivingStory.Id;
            CharacterLivingStory = characterLivingStory;
            _message = characterLivingStory.LivingStory.SubscriptionMessage;
            Image = characterLivingStory.LivingStory.ImageName;
        }

        public int LivingStoryId { get; set; }

        protected CharacterLivingStory CharacterLivingStory;

        public override object ApplyChanges(IChangeApplier changeApplier)
        {
            if (changeApplier == null)
            {
                throw new ArgumentNullException("changeApplier");
            }
            // The existence check is keyed on the character and story pair, so a story that the
            // character already has is neither saved again nor shown.
            if (changeApplier.CharacterLivingStoryRepository.Exists(this.CharacterLivingStory.Character, this.CharacterLivingStory.LivingStory))
            {
                _message = string.Empty;
                this.Image = string.Empty;
            }
            else
            {
                // Saves the same entry that was passed to the constructor.
                changeApplier.CharacterLivingStoryRepository.SaveOrUpdate(GetCharacterLivingStory());
            }
            // Always returns null; the effect lies in the save or in the blanked text.
            return null;
        }

        public override IResultPresentation GetPresentation(IResultFormatter formatter)
        {
            return formatter.GetLivingStoryResult(this);
        }

        public CharacterLivingStory GetCharacterLivingStory()
        {
            return CharacterLivingStory;
        }
    }
}
