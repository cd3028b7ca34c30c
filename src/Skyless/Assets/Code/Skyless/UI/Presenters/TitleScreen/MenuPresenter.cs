using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    /// <summary>
    /// A plain menu screen holding a column of buttons.
    /// </summary>
    public class MenuPresenter : Presenter, IMenuPresenter
    {
        public GameObject ButtonContainerObject;

        GameObject IMenuPresenter.ButtonContainerObject => ButtonContainerObject;

        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/Menu";

        /// <summary>
        /// Starts with an empty column.
        /// </summary>
        public void Initialise()
        {
            foreach (Transform child in ButtonContainerObject.transform)
            {
                Destroy(child.gameObject);
            }
        }

        public void DestroyMenuScreen()
        {
            Destroy();
        }
    }
}
