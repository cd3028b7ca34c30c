/*
 * Declares the possessions view, which shows a currency quantity given by the caller and exposes
 * the RectTransform that holds category groups.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
 
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Possessions
{
    public interface IPossessionsPresenter : IPresenter
    {
        void SetCurrency(int quantity);
        
        RectTransform CategoryContainer { get; }
    }
}
