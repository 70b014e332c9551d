/*
 * Pivot formulas, indexed by position or by name.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotFormulas
    {
        int Count { get; }

        IPivotFormula this[int index] { get; }

        IPivotFormula this[string name] { get; }
    }
}
