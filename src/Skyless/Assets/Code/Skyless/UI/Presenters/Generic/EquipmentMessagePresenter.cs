/*
 * Modal view that sets a title and a message. It hands out two RectTransforms that callers fill
 * with equipment entries and with buttons.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class EquipmentMessagePresenter : Presenter, IEquipmentMessagePresenter
    {
        public HyperText Title;
        public HyperText Message;
        public RectTransform Equipment;
        public RectTransform Buttons;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/EquipmentMessage";

        public void Init(string title, string message)
        {
            Title.text = title;
            Message.text = message;
        }

        public RectTransform EquipmentContainer()
        {
            return Equipment;
        }

        public RectTransform ButtonContainer()
        {
            return Buttons;
        }

        /// <summary>
        /// Close calls the base Destroy, so the whole view goes away rather than just being hidden.
        /// </summary>
        public void Close()
        {
            Destroy();
        }
    }
}
