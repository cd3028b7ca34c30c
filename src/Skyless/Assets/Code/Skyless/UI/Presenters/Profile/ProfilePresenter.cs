/*
 * Fills the profile panel: Init sets the name, hands each of the four stat widgets its
 * PossessionPresentation through Setup, and applies the avatar if one is given. The explicit
 * IProfilePresenter members expose the stat widgets with setters that swap the component
 * references themselves, and expose the categories container read-only.
 */
#region

using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Profile
{
    public class ProfilePresenter : Presenter, IProfilePresenter
    {
        

        public HyperText Name;

        public RawImage Avatar;

        public StatusWithNumber Iron;

        public StatusWithNumber Hearts;

        public StatusWithNumber Mirrors;

        public StatusWithNumber Veils;

        public RectTransform StatsLeft;

        public RectTransform StatsRight;

        public RectTransform CategoriesContainer;

        /// <summary>
        /// Assigning through this setter replaces which widget the field points at; later Init
        /// calls then set up the new one.
        /// </summary>
        StatusWithNumber IProfilePresenter.Iron
        {
            get { return Iron; }
            set { Iron = value; }
        }

        StatusWithNumber IProfilePresenter.Hearts
        {
            get { return Hearts; }
            set { Hearts = value; }
        }

        StatusWithNumber IProfilePresenter.Mirrors
        {
            get { return Mirrors; }
            set { Mirrors = value; }
        }

        StatusWithNumber IProfilePresenter.Veils
        {
            get { return Veils; }
            set { Veils = value; }
        }

        RectTransform IProfilePresenter.CategoriesContainer
        {
            get { return CategoriesContainer; }
        }

        public void Init(string name, Texture2D avatar, PossessionPresentation iron, PossessionPresentation hearts, PossessionPresentation mirrors, PossessionPresentation veils)
        {
            Name.text = name;
            Iron.Setup(iron);
            Hearts.Setup(hearts);
            Mirrors.Setup(mirrors);
            Veils.Setup(veils);

            // A null avatar leaves the RawImage's existing texture in place.
            if (avatar != null)
            {
                Avatar.texture = avatar;
            }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Profile/Profile"; }
        }
    }
}
