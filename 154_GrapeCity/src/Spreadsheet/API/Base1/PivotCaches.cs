/*
 * Wraps another pivot cache collection so callers index it from 1. The indexer subtracts one
 * before delegating, while Count and every Create overload pass straight through.
 */
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.API.Base1
{
    internal sealed class PivotCaches : IPivotCaches
    {
        private IPivotCaches _pivotCaches;

        public PivotCaches(IPivotCaches pivotCaches)
        {
            _pivotCaches = pivotCaches;
        }

        /// <summary>
        /// Index 1 reads wrapped element 0 and index 3 reads element 2. The cache is returned as
        /// the wrapped collection gives it, with no further wrapping.
        /// </summary>
        public IPivotCache this[int index] => _pivotCaches[index - 1];

        public int Count => _pivotCaches.Count;


        public IPivotCache Create(ITable table) => _pivotCaches.Create(table);

        public IPivotCache Create(IRange range) => _pivotCaches.Create(range);


        public IPivotCache Create(string range) => _pivotCaches.Create(range);
    }
}
