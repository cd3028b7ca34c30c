using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Bank;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class UiControllersTests : InstalledGame
    {
        [Fact]
        public void BankToggleOpensTheBankWithTheBankedItemsAndClosesIt()
        {
            var characters = Get<ICharacterService>();
            characters.SetCurrentCharacter(characters.CreateCharacter("Banker", false));
            var supplies = Get<IWellKnownQualityProvider>().Supplies();
            characters.CurrentCharacter.BankedItems[supplies] = 3;
            var bank = Get<IBankController>();

            bank.Toggle();

            Assert.True(Get<IGameState>().BankInterfaceOpen);
            var presenter = UnityEngine.Object.FindObjectOfType<BankPresenter>();
            Assert.NotNull(presenter);
            var banked = ((IBankPresenter)presenter).GetBankContainer().GetComponentsInChildren<ThingPossessionPresenter>();
            var item = Assert.Single(banked);
            Assert.Equal(supplies.Id, item.Possession.QualityId);
            Assert.Equal(3, item.Possession.Level);

            bank.Toggle();
            EngineLoop.Frame(0.02f);

            Assert.False(Get<IGameState>().BankInterfaceOpen);
            Assert.True(presenter == null);
        }

        [Fact]
        public void AlertActionButtonClosesTheAlertThenRunsTheAction()
        {
            var ran = false;
            Get<IAlertController>().WithTwoButtons("Title", "Message", "Go", () => ran = !Get<IGameState>().InModal, "Close");
            Assert.True(Get<IGameState>().InModal);

            var go = Get<IUIDirector>().Modal.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == "Go");
            go.onClick.Invoke();
            EngineLoop.Frame(0.02f);

            Assert.True(ran);
            Assert.Empty(Get<IUIDirector>().Modal.GetComponentsInChildren<Button>());
        }

        [Fact]
        public void JettisonConfirmThrowsTheChosenGoodsOverboard()
        {
            var characters = Get<ICharacterService>();
            characters.SetCurrentCharacter(characters.CreateCharacter("Trader", false));
            var supplies = Get<IWellKnownQualityProvider>().Supplies();
            characters.CurrentCharacter.AcquireQualityAtExplicitLevel(supplies, 2);
            var jettison = Get<JettisonController>();

            jettison.OpenJettison(1, 2);
            Assert.True(Get<IGameState>().InJettisonModal.Value);
            var hold = UnityEngine.Object.FindObjectsOfType<ThingPossessionPresenter>();
            hold.First().MoveItem.onClick.Invoke();
            var confirm = Get<IUIDirector>().Modal.GetComponentsInChildren<Button>().First(b => b.name.Contains("Confirm"));
            confirm.onClick.Invoke();

            Assert.Equal(1, characters.CurrentCharacter.GetEffectiveQualityLevel(supplies));
            Assert.False(Get<IGameState>().InJettisonModal.Value);
        }

        [Fact]
        public void SteamCheckOwnsNoDlcWithoutTheStoreClient()
        {
            var dlc = new RecordingDlcService();
            SteamManager.DlcAppIds[DlcItems.OwlScout] = new AppId_t(1);
            SteamApps.GrantDlcForTest(new AppId_t(1));
            try
            {
                SteamManager.DlcCheck(dlc);
            }
            finally
            {
                SteamApps.RevokeAllDlcForTest();
                SteamManager.DlcAppIds.Clear();
            }

            Assert.False(SteamManager.Initialized);
            Assert.Empty(dlc.Owned);
        }

        private class RecordingDlcService : IDlcService
        {
            public readonly List<DlcItems> Owned = new List<DlcItems>();
            public void InitDlcDictionary() { }
            public void FlagDlcAsOwned(DlcItems item) { Owned.Add(item); }
            public void CheckSystemForDlc() { }
            public void AssignDlcItems() { }
        }
    }
}
