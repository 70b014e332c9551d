/*
 * Holds one sparkline as RangeLinker captures it: sheet, group, item, original data reference
 * (Layout) and location (Span).
 */
using System;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    internal class SpanContext
    {
        public Worksheet4 Sheet;
        public SparklineGroup2 Group;
        public SparklineItem Item;
        public CellReference Layout;
        public CellRange4 Span;
    }
}
