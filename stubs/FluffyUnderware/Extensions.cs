// Stand-in for the Curvy asset's DevTools extensions: ForEach over a sequence.
using System;
using System.Collections.Generic;

namespace FluffyUnderware.DevTools.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}
