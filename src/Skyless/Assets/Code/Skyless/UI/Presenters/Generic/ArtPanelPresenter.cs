/*
 * Panel view with a background image and a foreground image over it, both taken from the ArtPanel
 * prefab.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class ArtPanelPresenter : PanelPresenter, IArtPanelPresenter
    {
        public Image Background;
        public Image Foreground;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/ArtPanel";

        /// <summary>
        /// A background alone hides the foreground picture.
        /// </summary>
        public void SetBackground(Sprite background)
        {
            Background.sprite = background;
            Foreground.gameObject.SetActive(false);
        }

        /// <summary>
        /// A null foreground hides the foreground object, so passing null looks like SetBackground,
        /// except that the foreground sprite is also cleared.
        /// </summary>
        public void SetImages(Sprite background, Sprite foreground)
        {
            Background.sprite = background;
            Foreground.sprite = foreground;
            Foreground.gameObject.SetActive(foreground != null);
        }
    }
}
