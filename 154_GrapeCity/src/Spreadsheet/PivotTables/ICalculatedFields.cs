/*
 * Field list of a pivot table that can also create a calculated field from a name and a formula.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface ICalculatedFields : IPivotFields
    {
        IPivotField Add(string name, string formula);
    }
}
