using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    /// <summary>
    /// What the naming modal's prefab wires: each edit of the name field tells the presenter, which
    /// enables the confirm button once there is a name.
    /// </summary>
    public class RenameLocomotiveViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var presenter = GetComponent<LocomotiveRenamingPresenter>();
            if (presenter != null)
            {
                presenter.Input.onValueChanged.AddListener(x => presenter.InputTextChange());
            }
        }
    }
}
