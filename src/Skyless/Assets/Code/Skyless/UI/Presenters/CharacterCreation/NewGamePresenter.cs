/*
 * Fills the new-game screen. Initialise sets its four header texts. SetupSaveObject writes one
 * save file's name, mode, location, region, save time and game version into the template save
 * entry, then clones that entry under the same parent. Dispose destroys the whole screen object,
 * and the containers and the template are exposed read-only through INewGamePresenter.
 */
using System.Globalization;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class NewGamePresenter : Presenter, INewGamePresenter
    {
        public GameObject ContainerObject;
        public GameObject FooterObject;
        public GameObject LegacyButtonContainer;
        public GameObject MercifulButtonContainer;
        public GameObject SaveExample;

        public HyperText Title;
        public HyperText LegacyTitle;
        public HyperText MercifulTitle;
        public HyperText DividerText;

        public HyperText SaveName;
        public HyperText SaveDescription;

        public RawImage SaveImage;

        GameObject INewGamePresenter.ContainerObject => ContainerObject;
        GameObject INewGamePresenter.FooterObject => FooterObject;
        GameObject INewGamePresenter.SaveExample => SaveExample;
        GameObject INewGamePresenter.LegacyButtonContainer => LegacyButtonContainer;
        GameObject INewGamePresenter.MercifulButtonContainer => MercifulButtonContainer;

        public void Initialise(string title, string legacyTitle, string mercifulTitle, string dividerText)
        {
            Title.text = title;
            LegacyTitle.text = legacyTitle;
            MercifulTitle.text = mercifulTitle;
            DividerText.text = dividerText;
        }

        public void SetupSaveObject(SaveFileSnippet snippet, Texture2D avatarImage)
        {
            string modeString = string.Empty;
            // An empty LegacyMode falls back to a fixed mode label; otherwise the snippet's own
            // mode text is appended directly after the name.
            if(string.IsNullOrEmpty(snippet.LegacyMode))
            {
                modeString = "(仁慈模式)";
            }
            else
            {
                modeString = snippet.LegacyMode;
            }

            // Without an avatar, the template keeps whatever texture it already has.
            if (avatarImage != null)
            { 
                SaveImage.texture = avatarImage;
            }
            // The text is written into the template itself before cloning, so the clone carries
            // this save's data and the template keeps it until the next call overwrites it.
            SaveName.text = snippet.Name + modeString;
            // The save time is formatted with the current culture, so its layout follows the
            // player's locale.
            SaveDescription.text = "<b>地点：</b>" + snippet.Location + ", " + snippet.Region + "\n<b>最近保存：</b>" + snippet.SavedOn.ToString(CultureInfo.CurrentCulture) 
                + "\n<i>游戏版本：" + snippet.GameVersion + "</i>";

            var save = GameObject.Instantiate(SaveExample, SaveExample.transform.position, SaveExample.transform.rotation);
            // Setting transform.parent keeps the world position, so the clone sits at the
            // template's spot; scale is then set back to 1 because reparenting adjusts local
            // scale.
            save.transform.parent = SaveExample.transform.parent.transform;
            save.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        public override void Dispose()
        {
            // Disposal destroys this presenter's GameObject, which Unity removes at the end of the
            // frame.
            GameObject.Destroy(gameObject);
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/NewGameContainer";

    }
}
