using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    /// <summary>
    /// Exposes only its icon button, which can be set from outside.
    /// </summary>
    public interface IStatusWithNumber : IPresenter
    {
        Button IconButton { get; set; }
    }
}
