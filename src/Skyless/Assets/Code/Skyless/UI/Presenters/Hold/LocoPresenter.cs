/*
 * Holds the anchor rects of a locomotive diagram and maps a slot category and slot type to the
 * rect where that slot's presenter belongs.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Interfaces.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class LocoPresenter : Presenter, ILocoPresenter
    {
        public Image BluePrint;
        /// <summary>
        /// Small and large weapons both use this pair: Primary maps to Weapon1 and Secondary to
        /// Weapon2.
        /// </summary>
        public RectTransform Weapon1;
        public RectTransform Weapon2;
        public RectTransform Scout;
        public RectTransform Bridge;
        public RectTransform Plating;
        public RectTransform Auxiliary;

        Sprite ILocoPresenter.Blueprint
        {
            get { return BluePrint.sprite; }
            set { BluePrint.sprite = value;}
        }

        /// <summary>
        /// Only the two weapon categories accept Secondary. Every other category resolves only with
        /// Primary, so for example Scout with Secondary, or any category not listed, returns null.
        /// </summary>
        public RectTransform GetSlotRect(Category cat, SlotType type)
        {
            if (cat == Category.SmallWeapon || cat == Category.LargeWeapon)
            {
                if (type == SlotType.Primary)
                {
                    return Weapon1;
                }
            }
            if (cat == Category.SmallWeapon || cat == Category.LargeWeapon)
            {
                if (type == SlotType.Secondary)
                {
                    return Weapon2;
                }
            }
            if (cat == Category.Scout && type == SlotType.Primary)
            {
                return Scout;
            }
            if (cat == Category.Bridge && type == SlotType.Primary)
            {
                return Bridge;
            }   
            if (cat == Category.Plating && type == SlotType.Primary)
            {
                return Plating;
            }
            if (cat == Category.Auxiliary && type == SlotType.Primary)
            {
                return Auxiliary;
            }
            return null;
        }

        public override string PrefabPath
        {
            // Gives a folder with a trailing slash rather than a single prefab file.
            get { return "Prefabs/UI/Views/Ship Hold Images/"; }
        }
    }
}
