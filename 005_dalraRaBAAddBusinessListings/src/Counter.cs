/*
 * Counts how often each distinct element occurs in a list and exposes the counts ordered from most
 * to least frequent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.BAAddBusinessListings
{
    class Counter<T>
    {
        public IList<KeyValuePair<T, int>>  ElementsWithCountsStartingFromMostCommon { get; private set; }
        public Counter(IList<T> elems)
        {
            var v = new HashSet<T>(elems).ToList();
            // The default Sort needs T to be comparable.
            v.Sort();
            // Each distinct element starts at zero, so the increment loop never meets a missing
            // key.
            IDictionary<T, int> dict = v.map(uniqElem => Utils.pair(uniqElem, 0)).ToDictionary();         
            foreach (var elem in elems)
                dict[elem]++;
            // Input a, b, a yields (a,2) then (b,1).
            ElementsWithCountsStartingFromMostCommon =
                dict
                    .OrderByDescending(kvp => kvp.Value)
                    .ToArray();
        }
    }
}
