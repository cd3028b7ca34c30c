using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Row of gamepad hint objects. Init switches each hint on or off from flags and always starts
    /// with the quantity hint hidden; ToggleQuantity shows or hides that hint later. After each
    /// change, ReadyToAdjust counts the active direct children into _visibleHints. Some hints and
    /// their texts are also exposed so callers can change them.
    /// </summary>
    public class GamepadNavInfoPresenter : Presenter, IGamepadNavInfoPresenter
    {
        public GameObject UpDownObj;
        public GameObject LeftRightObj;
        public GameObject AllDirectionsObj;
        public GameObject SelectObj;
        public GameObject InfoObj;
        public GameObject BackObj;
        public GameObject JettisonObj;
        public GameObject QuantityObj;
        public GameObject TitleScreenObj;
        public HyperText SelectText;
        public HyperText MoreInfoText;
        public HyperText BackText;

        /// <summary>
        /// Number of direct children whose own active flag is set, as of the last ReadyToAdjust
        /// call.
        /// </summary>
        private int _visibleHints;

        GameObject IGamepadNavInfoPresenter.SelectObj => SelectObj;
        GameObject IGamepadNavInfoPresenter.BackObj => BackObj;
        GameObject IGamepadNavInfoPresenter.InfoObj => InfoObj;
        HyperText IGamepadNavInfoPresenter.SelectText => SelectText;
        HyperText IGamepadNavInfoPresenter.MoreInfoText => MoreInfoText;
        HyperText IGamepadNavInfoPresenter.BackText => BackText;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/GamepadNavInfo";

        /// <summary>
        /// jettison and titleScreen default to false, so a caller passing six flags hides those two
        /// hints.
        /// </summary>
        public void Init(bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison = false, bool titleScreen = false)
        {
            UpDownObj.SetActive(updown);
            LeftRightObj.SetActive(leftright);
            AllDirectionsObj.SetActive(alldirections);
            SelectObj.SetActive(select);
            InfoObj.SetActive(moreinfo);
            BackObj.SetActive(back);
            JettisonObj.SetActive(jettison);
            TitleScreenObj.SetActive(titleScreen);
            // The quantity hint is always hidden here; in this class only ToggleQuantity shows it.
            QuantityObj.SetActive(false);
            ReadyToAdjust();
        }

        public void ToggleQuantity(bool visible)
        {
            QuantityObj.SetActive(visible);
            ReadyToAdjust();
        }

        public void ReadyToAdjust()
        {
            _visibleHints = 0;
            // Only direct children are counted, and activeSelf ignores whether this object is
            // active, so the count holds while the row is hidden. For example, if the hint objects
            // are the children and updown, select and back are on, the count is 3.
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    _visibleHints++;
                }
            }
        }
    }
}
