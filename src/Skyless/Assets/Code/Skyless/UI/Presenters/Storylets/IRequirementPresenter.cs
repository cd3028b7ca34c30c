/*
 * Declares a requirement view. The same QRequirementPresentation can fill it for inline display
 * through Initialize or for a modal through InitializeForModal, and its Button is settable.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IRequirementPresenter : IPresenter
    {
        void Initialize(QRequirementPresentation requirement);

        void InitializeForModal(QRequirementPresentation requirement);

        Button Button { get; set; }
    }
}
