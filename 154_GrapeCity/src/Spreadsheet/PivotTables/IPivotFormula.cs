/*
 * One pivot formula, with a settable index and formula text.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotFormula
    {
        int Index { get; set; }

        string Formula { get; set; }
    }
}
