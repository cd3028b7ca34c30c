/*
 * Bazaar panel presenter: title, description and currency display, item and decline containers,
 * and a settable prospect-accepting flag.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public interface IBazaarPresenter : IPresenter
    {
        void Initialize(string title, string description, int currency);
        void UpdateTitleAndDescription(string title, string description);
        void UpdateCurrency(int currency);
        RectTransform Container { get; }
        RectTransform DeclineContainer { get; }
        bool AcceptingProspect { get; set; }
    }
}
