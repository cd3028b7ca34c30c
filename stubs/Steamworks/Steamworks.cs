// Stand-in for Steamworks.NET (Steamworks): the store client is never there, so Steam never initialises and no DLC is
// owned.
using System;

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
        /// <summary>There is no Steam client: no DLC is installed.</summary>
        public static bool BIsDlcInstalled(AppId_t appID) { return false; }
    }
}
