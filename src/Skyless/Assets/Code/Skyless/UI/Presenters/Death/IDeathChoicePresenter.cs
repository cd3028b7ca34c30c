/*
 * Contract for a death-choice view set up from a title, an availability flag and an image name,
 * with a button container.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
    public interface IDeathChoicePresenter : IPresenter
    {
        RectTransform ButtonContainer { get; }
        void Init(string title, bool available, string image);
    }
}
