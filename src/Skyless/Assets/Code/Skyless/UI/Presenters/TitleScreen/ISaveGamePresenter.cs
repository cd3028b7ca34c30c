/*
 * Declares one save-game entry. All four details arrive as strings, so any formatting, for example
 * of the save time, is done by the caller. Unlike the other presenters here, its CurrentlySelected
 * is settable.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public interface ISaveGamePresenter : IPresenter
    {
        void InitSaveGameProperties(string captainsName, string location, string savedOn, string gameVersion);

        GameObject ControlsObject { get; }

        Candlelight.UI.HyperText CaptainsName { get; }

        Candlelight.UI.HyperText Details { get; }

        RawImage Image { get; set; }

        bool CurrentlySelected { get; set; }
    }
}
