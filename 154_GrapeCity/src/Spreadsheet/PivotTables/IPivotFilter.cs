/*
 * Read view of one pivot filter: its field, its type, an optional data field and up to two
 * comparison values. Only WholeDayFilter can be changed.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotFilter
    {
        IPivotField PivotField { get; }

        PivotFilterType FilterType { get; }

        bool WholeDayFilter { get; set; }

        IPivotField DataField { get; }

        IReadonlyPrimitiveValue Value1 { get; }

        IReadonlyPrimitiveValue Value2 { get; }
    }
}
