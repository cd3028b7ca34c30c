/*
 * Builds a titled, scrollable list of index items. AddItem creates each item through the injected
 * factory under ScrollContent, wires its click stream to the given action and records it in
 * IndexItemPresenters. After each addition, UpdateScroll turns vertical scrolling on only once the
 * item count exceeds Height, which starts at five.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Candlelight.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class IndexPresenter : Presenter, IIndexPresenter
    {
        private const int DEFAULT_INDEX_HEIGHT = 5;

        private readonly List<IIndexItemPresenter> _indexItemPresenters;

        public HyperText Title;
        public GameObject ScrollView;
        public Transform ScrollContent;

        [Inject]
        private IPresenterFactory<IIndexItemPresenter> _indexItemPresenterFactory;

        public IndexPresenter()
        {
            _indexItemPresenters = new List<IIndexItemPresenter>();
            Height = DEFAULT_INDEX_HEIGHT;
        }

        public List<IIndexItemPresenter> IndexItemPresenters
        {
            get { return _indexItemPresenters; }
        }
        public int Height { get; set; }

        public void SetTitle(string title)
        {
            Title.text = title;
        }

        public void UpdateScroll()
        {
            // With the default Height of 5, five items leave scrolling off and a sixth turns it
            // on; changing Height takes effect only when this runs again.
            ScrollView.GetComponent<ScrollRect>().vertical = IndexItemPresenters.Count > Height;
        }

        public IIndexItemPresenter AddItem(int order, string text, Action action, bool hidden)
        {
            var indexItemPresenter = _indexItemPresenterFactory.Create(ScrollContent, string.Empty);
            indexItemPresenter.Order = order;
            indexItemPresenter.Text = text;
            // The action is invoked on every click of the item, so it must not be null.
            indexItemPresenter.WhenClicked.Subscribe(x => action());
            IndexItemPresenters.Add(indexItemPresenter);
            UpdateScroll();

            // Hidden is applied after the item is counted, so hidden items still count towards the
            // scroll threshold.
            indexItemPresenter.Hidden = hidden;

            return indexItemPresenter;
        }

        public override void Dispose()
        {
            // The second check uses Unity's overridden Equals, which also treats an already
            // destroyed object as null, so a repeated Dispose skips the Destroy call.
            if (gameObject != null && !gameObject.Equals(null))
            {
                GameObject.Destroy(gameObject);
            }
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/Index"; } }
    }
}
