using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    /// <summary>
    /// One save slot on the load screen: the captain, where and when the game was saved, and a
    /// place for its load and delete buttons.
    /// </summary>
    public class SaveGamePresenter : Presenter, ISaveGamePresenter
    {
        public HyperText CaptainsName;
        public HyperText Details;
        public RawImage Image;
        public GameObject ControlsObject;

        GameObject ISaveGamePresenter.ControlsObject => ControlsObject;
        HyperText ISaveGamePresenter.CaptainsName => CaptainsName;
        HyperText ISaveGamePresenter.Details => Details;

        RawImage ISaveGamePresenter.Image
        {
            get { return Image; }
            set { Image = value; }
        }

        public bool CurrentlySelected { get; set; }

        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/SaveGame";

        public void InitSaveGameProperties(string captainsName, string location, string savedOn, string gameVersion)
        {
            CaptainsName.text = captainsName;
            Details.text = location + "\n" + savedOn + "\n" + gameVersion;
        }
    }
}
