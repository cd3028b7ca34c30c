/*
 * Contract for the officer HUD. Init sets an avatar and a name, officer images are assigned to or
 * cleared from slots by category, and the level-up arrow's glow and experience progress are
 * updated through it.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IOfficerHudPresenter : IPresenter
    {
        Button CharProgArrowButton { get; }
        Button CharProgAvatarButton { get; }
        void Init(Texture2D avatarImage, string characterName);
        void AssignOfficer(Sprite image, string slotCategoryCategory, int storyletId);
        void ClearOfficer(string slotCategoryCategory);
        void OfficerToggle(IOfficerHudPresenter pres, bool hide);
        void LevelUpArrowShouldGlow(bool shouldGlow, int pointsAvailable, int level);
        void CurrentExpChanged(int currentXp, int nextLevelXpRequired);
    }
}
