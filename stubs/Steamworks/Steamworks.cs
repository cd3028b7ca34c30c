// Stand-in for Steamworks.NET (Steamworks): the store client is never there, so Steam never initialises and no DLC is
// owned, unless a test grants one through SteamApps.GrantDlcForTest.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
        public override bool Equals(object obj) { return obj is AppId_t other && Equals(other); }
        public override int GetHashCode() { return m_AppId.GetHashCode(); }
        public override string ToString() { return m_AppId.ToString(); }
    }

    public static class SteamAPI
    {
        /// <summary>There is no Steam client: initialising fails.</summary>
        public static bool Init() { return false; }
    }

    public static class SteamApps
    {
        static readonly HashSet<AppId_t> granted = new HashSet<AppId_t>();

        public static bool BIsDlcInstalled(AppId_t appID) { return granted.Contains(appID); }

        /// <summary>Stand-in only: makes a test's DLC count as installed.</summary>
        public static void GrantDlcForTest(AppId_t appID) { granted.Add(appID); }
        /// <summary>Stand-in only: forgets every DLC granted by tests.</summary>
        public static void RevokeAllDlcForTest() { granted.Clear(); }
    }
}
