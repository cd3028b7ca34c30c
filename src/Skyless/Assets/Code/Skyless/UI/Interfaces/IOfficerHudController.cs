/*
 * Officer HUD contract: display with a footer, clear the presenter, and assign an officer's image,
 * slot category and storylet id.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IOfficerHudController : IController
    {
        void DisplayHud(IFooterController footer);
        void ClearOutOfficerHudPresenter();
        void AssignNewOfficer(Sprite image, string slotCategoryCategory, int storyletId);
    }
}
