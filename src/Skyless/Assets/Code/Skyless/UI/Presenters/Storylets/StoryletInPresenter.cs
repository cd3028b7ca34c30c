using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    /// <summary>
    /// A storylet being played: its name, text and the branches to choose from, kept in view as the
    /// selection moves down the list.
    /// </summary>
    public class StoryletInPresenter : Presenter, IStoryletInPresenter
    {
        public HyperText Title;
        public HyperText Description;
        public RectTransform BranchContainer;

        private ChromelessScrollRect _scrollRect;
        private List<IBranchPresenter> _branches = new List<IBranchPresenter>();

        RectTransform IStoryletInPresenter.BranchContainer => BranchContainer;

        public override string PrefabPath => "Prefabs/UI/Views/Storylet/StoryletIn";

        public void Initialize(EventPresentation eventPresentation)
        {
            Title.text = eventPresentation.Name;
            Description.text = eventPresentation.Description;
        }

        public void StorePanel(ChromelessScrollRect scrollRect, List<IBranchPresenter> items)
        {
            _scrollRect = scrollRect;
            _branches = items.Where(x => x != null && !x.Equals(null)).ToList();
        }

        /// <summary>
        /// With 5 branches, selecting the third puts the list half way (1 is the top).
        /// </summary>
        private void Update()
        {
            if (_scrollRect == null || _branches.Count < 2)
                return;
            var selected = _branches.FindIndex(x => !x.Equals(null) && x.CurrentlySelected);
            if (selected < 0)
                return;
            _scrollRect.verticalNormalizedPosition = 1f - (float)selected / (_branches.Count - 1);
        }
    }
}
