using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.BAAddBusinessListings
{
    /// <summary>The list helpers the online search code calls as methods of its lists.</summary>
    internal static class CounterExt
    {
        public static Counter<T> getCounter<T>(this IList<T> elems)
        {
            return Utils.getCounter(elems);
        }

        public static T firstOrDefault<T>(this IEnumerable<T> elems, Func<T, bool> predicate)
        {
            return elems.FirstOrDefault(predicate);
        }
    }
}
