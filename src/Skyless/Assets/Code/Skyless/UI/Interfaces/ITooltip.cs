/*
 * Tooltip binding contract. Each Bind attaches a tooltip to a GameObject, with a title and
 * optionally a body, lazy content, an image or an extended delay.
 */
using System;
using Skyless.Assets.Code.Unity.Extensions.RX;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ITooltip
    {
        void Init();
        void Bind(GameObject gameObject, string title);
        void Bind(GameObject gameObject, string title, Func<string> getContent);
        void Bind(GameObject gameObject, string title, string body);
        void Bind(GameObject gameObject, Sprite image, string title, string body);
        void Bind(GameObject gameObject, string title, string body, float extendedDelay);
        /// <summary>
        /// This is the only binding that returns its ObservableLongHoverTrigger, so the caller can
        /// subscribe to hover events itself.
        /// </summary>
        ObservableLongHoverTrigger BindReturnObservable(GameObject gameObject, string title, string body);
    }
}
