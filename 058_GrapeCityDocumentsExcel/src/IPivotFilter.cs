/*
 * Describes one PivotTable filter: its type, up to two values and the fields involved; Delete
 * removes it.
 */
namespace GrapeCity.Documents.Excel;

public interface IPivotFilter
{
    void Delete();

    IPivotField DataField { get; }
    string Description { get; }
    PivotFilterType FilterType { get; }
    string Name { get; }
    IPivotField PivotField { get; }
    object Value1 { get; }
    object Value2 { get; }
    bool WholeDayFilter { get; set; }
}
