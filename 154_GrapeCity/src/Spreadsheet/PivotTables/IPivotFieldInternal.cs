/*
 * Gives code inside the assembly the concrete PivotField behind an IPivotField; the interface has
 * no access modifier, so it is internal.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    interface IPivotFieldInternal : IPivotField
    {
        PivotField PivotField { get; }
    }
}
