/*
 * Marks the naming view's presenter; it adds nothing beyond IPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterNamePresenter : IPresenter
    {
    }
}
