/*
 * Shows the game version and keeps a highlighter hidden until a menu item is targeted.
 * SetupFirstMenuItem selects an item in the event system, when one exists, and moves the
 * highlighter onto it. MoveHighlighter can be called again as the selection changes.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    /// <summary>
    /// The title menu: the game version, the column of title buttons and the highlighter that
    /// follows the selected one.
    /// </summary>
    public class TitleMenuPresenter : Presenter, ITitleMenuPresenter
    {
        public HyperText Version;
        public GameObject ButtonContainerObject;
        public RectTransform Highlighter;

        GameObject ITitleMenuPresenter.ButtonContainerObject => ButtonContainerObject;

        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/TitleMenu";

        public void Initialise(string gameVersion)
        {
            Version.text = gameVersion;
            // Hidden at the start so it is not seen at its prefab position before the first
            // MoveHighlighter.
            Highlighter.gameObject.SetActive(false);
        }

        public void MoveHighlighter(RectTransform target)
        {
            Highlighter.gameObject.SetActive(true);
            // World position is copied, so the highlighter lands on the target whatever their
            // parents are; its size is left as it was.
            Highlighter.position = target.position;
        }

        public void SetupFirstMenuItem(GameObject item)
        {
            // Without a current event system, only the highlighter moves.
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(item);
            }
            MoveHighlighter((RectTransform)item.transform);
        }

        public void DestroyMenuScreen()
        {
            Destroy();
        }
    }
}
