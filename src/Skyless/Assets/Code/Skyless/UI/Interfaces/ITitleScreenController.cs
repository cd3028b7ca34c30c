/*
 * Title screen contract. It sets up from save file snippets and starts new or legacy games. It
 * stores a death controller reference and holds one advert as an image and url.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ITitleScreenController : IController
    {
        /// <summary>
        /// Returns an Action after setting up the title screen from save snippets and the
        /// TitleScreen script.
        /// </summary>
        Action InitTitleScreen(List<SaveFileSnippet> snippets, TitleScreen titleScreenScript);
        void NewGame();
        void CreateNewGameFromLegacyScreen(global::Skyless.Game.Data.SkylessCharacter legacyCharacter);
        void DestroyTitleScreen();
        void StoreDeathControllerReference(IDeathInterstitialController deathController);
        bool NewAdvertExists();
        void StoreNewAdvert(Sprite image, string url);
        Sprite ReturnNewAdvertsImage();
        string ReturnNewAdvertsUrl();
    }
}
