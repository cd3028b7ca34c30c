/*
 * Contract for a removed-equipment entry set up from an icon and a quality name.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IRemovedEquipmentPresenter : IPresenter
    {
        void Init(Sprite icon, string qualityName);
    }
}
