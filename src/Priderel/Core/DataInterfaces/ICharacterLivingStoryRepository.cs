namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// Stores the living stories characters are subscribed to.
    /// </summary>
    public interface ICharacterLivingStoryRepository
    {
        bool Exists(Character character, LivingStory livingStory);
        void SaveOrUpdate(CharacterLivingStory characterLivingStory);
    }
}
