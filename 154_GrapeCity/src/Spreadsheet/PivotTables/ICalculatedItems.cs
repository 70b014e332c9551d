/*
 * Item list of a pivot field that can also create a calculated item from a name and a formula.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface ICalculatedItems : IPivotItems
    {
        IPivotItem Add(string name, string formula);
    }
}
