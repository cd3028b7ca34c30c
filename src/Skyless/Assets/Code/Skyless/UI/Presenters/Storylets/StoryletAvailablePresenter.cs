/*
 * Fills the storylet list panel for one area. The title shows the area's name, and either the
 * no-events message or the storylet container is shown, never both.
 */
using Candlelight.UI;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    /// <summary>
    /// The panel listing the storylets of an area.
    /// </summary>
    public class StoryletAvailablePresenter : PanelPresenter, IStoryletAvailablePresenter
    {
        public HyperText Title;
        public RectTransform StoryletContainer;
        public GameObject NoEventsMessage;

        public override string PrefabPath => "Prefabs/UI/Views/Storylet/StoryletAvailable";

        /// <summary>
        /// The two objects are switched in opposite directions, so exactly one is active after the
        /// call. A null area throws when its Name is read.
        /// </summary>
        public void Initialize(Area area, bool noEvents)
        {
            Title.text = area.Name;
            NoEventsMessage.SetActive(noEvents);
            StoryletContainer.gameObject.SetActive(!noEvents);
        }
    }
}
