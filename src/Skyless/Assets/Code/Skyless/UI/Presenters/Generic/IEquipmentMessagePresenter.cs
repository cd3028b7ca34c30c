using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// A modal message with a title, a text, an optional list of equipment and a row of buttons.
    /// </summary>
    public interface IEquipmentMessagePresenter : IPresenter
    {
        void Init(string title, string message);
        RectTransform EquipmentContainer();
        RectTransform ButtonContainer();
        void Close();
    }
}
