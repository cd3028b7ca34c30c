// Stand-in for Odin's utilities (Sirenix.Utilities): the extension methods the game calls.
using System;
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string str)
        {
            if (str == null) return true;
            foreach (var c in str) if (!char.IsWhiteSpace(c)) return false;
            return true;
        }
    }

    public static class LinqExtensions
    {
        /// <summary>Runs <paramref name="action"/> on each element at once, then returns the source.</summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }
    }
}
