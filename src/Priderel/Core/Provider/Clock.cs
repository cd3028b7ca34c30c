using System;

namespace Priderel.Core.Provider
{
    /// <summary>
    /// The framework's one source of the current time. Replace Instance (e.g. with a fixed
    /// clock) to control time.
    /// </summary>
    public class Clock
    {
        static Clock _instance = new Clock();

        public static Clock Instance
        {
            get { return _instance; }
            set { _instance = value ?? new Clock(); }
        }

        public virtual DateTime Now()
        {
            return DateTime.Now;
        }
    }
}
