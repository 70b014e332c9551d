/*
 * Holds one static list of SheetModel entries for the whole process. The getter returns that same
 * list, so callers change it in place.
 */
using GrapeCity.Documents.Excel;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class FunctionRegistry
    {
        public static List<SheetModel> Entries
        {
            get
            {
                return entries;
            }
        }
        private static readonly List<SheetModel> entries = new List<SheetModel>();
    }
}
