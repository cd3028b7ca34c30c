using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterNamePresenter : IPresenter
    {
        void Initialise(Dictionary<string, int> titles);
        void Random();
    }
}
