using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The d-pad hint beside the port index: what up/down and left/right do.
    /// </summary>
    public interface IDpadNavPresenter : IPresenter
    {
        void Init(string upDownText, string leftRightText);
        void ClearDisposables();
    }
}
