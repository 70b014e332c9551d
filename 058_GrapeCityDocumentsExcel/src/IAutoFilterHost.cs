/*
 * Supplies the overall used range and the used range for a given CellRange4.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IAutoFilterHost
    {
        CellRange4 UsedRange { get; }

        CellRange4 GetUsedRange(CellRange4 range);
    }
}
