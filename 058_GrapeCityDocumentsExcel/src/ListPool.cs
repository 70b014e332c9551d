/*
 * Keeps one spare list per thread. Take hands out the cached list, or a new one, and empties the
 * slot. Return stores a list back, replacing any list already held.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static class ListPool
    {
        [ThreadStatic]
        private static List<FormatPart2> cachedList;

        public static List<FormatPart2> Take()
        {
            if (ListPool.cachedList == null)
                return new List<FormatPart2>();
            List<FormatPart2> list = ListPool.cachedList;
            ListPool.cachedList = (List<FormatPart2>) null;
            return list;
        }

        public static void Return(List<FormatPart2> list)
        {
            ListPool.cachedList = list;
        }
    }
}
