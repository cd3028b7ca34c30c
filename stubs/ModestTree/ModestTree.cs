// Stand-in for ModestTree (the helper library shipped with Zenject): Assert, the collection helpers the code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace ModestTree
{
    /// <summary>Checks that throw a ZenjectException when they fail.</summary>
    public static class Assert
    {
        public static void That(bool condition, string message, params object[] args)
        {
            if (!condition) throw new ZenjectException("Assert hit! " + message.Fmt(args));
        }
    }

    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable) { return !enumerable.Any(); }
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action) { foreach (var item in enumerable.ToList()) action(item); }
    }

    public static class MiscExtensions
    {
        /// <summary>string.Format, leaving the text as it is when there are no arguments.</summary>
        public static string Fmt(this string s, params object[] args)
        {
            return args == null || args.Length == 0 ? s : string.Format(s, args);
        }
    }
}

namespace ModestTree.Util
{
    public delegate void Action<T1, T2, T3, T4, T5, T6, T7, T8, T9>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7, T8 p8, T9 p9);
}
