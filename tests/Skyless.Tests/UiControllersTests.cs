using System.Collections.Generic;
using Skyless.Assets.Code;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Steamworks;
using Xunit;

namespace Skyless.Tests
{
    public class UiControllersTests
    {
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
