/*
 * Declares the title menu. It is initialised with a game version string, and it can move its
 * highlighter to a target RectTransform, take its first menu item and destroy itself.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public interface ITitleMenuPresenter : IPresenter
    {
        void DestroyMenuScreen();

        void Initialise(string gameVersion);

        void MoveHighlighter(RectTransform target);

        GameObject ButtonContainerObject { get; }
        
        void SetupFirstMenuItem(GameObject item);
    }
}
