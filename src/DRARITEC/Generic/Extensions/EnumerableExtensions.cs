using System;
using System.Collections.Generic;
using System.Linq;

namespace DRARITEC.Generic.Extensions
{
    public static class EnumerableExtensions
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// A random element, or the default when the sequence is empty.
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> source)
        {
            var items = source.ToArray();
            return items.Length == 0 ? default : items[_random.Next(items.Length)];
        }
    }
}
