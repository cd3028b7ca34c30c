using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Steamworks;

namespace Skyless.Assets.Code
{
    /// <summary>
    /// The game's wrapper over the store client: whether it started, and which DLC the player owns there.
    /// </summary>
    public static class SteamManager
    {
        /// <summary>
        /// The store's app id of each DLC item. The ids are not in the source; an item without one is never owned.
        /// </summary>
        public static readonly Dictionary<DlcItems, AppId_t> DlcAppIds = new Dictionary<DlcItems, AppId_t>();

        private static bool _triedInit;
        private static bool _initialized;

        /// <summary>
        /// Tries to start the store client the first time it is asked.
        /// </summary>
        public static bool Initialized
        {
            get
            {
                if (!_triedInit)
                {
                    _triedInit = true;
                    _initialized = SteamAPI.Init();
                }
                return _initialized;
            }
        }

        /// <summary>
        /// Flags as owned each DLC item the store client reports installed; nothing when the client is not running.
        /// </summary>
        public static void DlcCheck(IDlcService dlcService)
        {
            if (!Initialized)
            {
                return;
            }

            foreach (KeyValuePair<DlcItems, AppId_t> pair in DlcAppIds)
            {
                if (SteamApps.BIsDlcInstalled(pair.Value))
                {
                    dlcService.FlagDlcAsOwned(pair.Key);
                }
            }
        }
    }
}
