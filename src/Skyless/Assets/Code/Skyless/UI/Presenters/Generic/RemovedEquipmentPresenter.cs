using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.UI;
using UnityEngine;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Utilities;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// This is used to display a dialog that removed a certain piece of equipment during an encounter
    /// </summary>
    public class RemovedEquipmentPresenter : Presenter, IRemovedEquipmentPresenter
    {
        public HyperText Name;
        public Image Icon;
        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/RemovedEquipment";
            }
        }

        public void Init(Sprite icon, string qualityName)
        {
            Icon.sprite = icon;
            Name.text = qualityName;
        }
    }
}
