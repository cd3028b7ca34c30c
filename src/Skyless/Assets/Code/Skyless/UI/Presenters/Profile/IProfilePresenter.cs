/*
 * Declares the captain profile view. Init takes a name, an avatar Texture2D and four
 * PossessionPresentations for iron, hearts, mirrors and veils, and four settable StatusWithNumber
 * properties carry the same names. Categories are placed in CategoriesContainer.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Profile
{
    public interface IProfilePresenter : IPresenter
    {
        void Init(string name, Texture2D avatar, PossessionPresentation iron, PossessionPresentation hearts, PossessionPresentation mirrors, PossessionPresentation veils);

        RectTransform CategoriesContainer { get; }

        StatusWithNumber Iron { get; set; }

        StatusWithNumber Hearts { get; set; }

        StatusWithNumber Mirrors { get; set; }

        StatusWithNumber Veils { get; set; }
    }
}
