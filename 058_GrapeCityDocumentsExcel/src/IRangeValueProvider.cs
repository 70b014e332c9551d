/*
 * Exposes a cell set and yields formula objects for a given sheet.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface IRangeValueProvider
    {
        IntervalList Range { get; }
        IEnumerable<object> GetFormulas(IWorksheet3 sheet);
    }
}
