/*
 * Contract for a quality info modal set up from a title and content. It has requirement and button
 * containers, a nav info object, a setup flag, Close, and a store for buttons with descriptions.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IQualityInfoModalPresenter : IPresenter
    {
        bool SetupComplete { get; set; }
        GameObject NavInfo { get; set; }
        RectTransform RequirementContainer { get; }
        RectTransform ButtonContainer();
        void Init(string title, string content);
        void Close();
        void StoreButton(Button btn, string description);
    }
}
