/*
 * Presenter for a character facet slot with a button and a hover flag.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface ICharacterFacetsPresenter : IPresenter
    {
        void Init(int level, bool available);
        /// <summary>
        /// The second Init form takes a possession presentation instead of a level and availability
        /// flag.
        /// </summary>
        void Init(PossessionPresentation presentation);
        
        Button Button { get; set; }
        bool HasHover { get; set; }
    }
}
