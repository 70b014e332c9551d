/*
 * A shape anchored from one cell to another by row and column ids.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IShape: ICellRange
    {
        int FromColumnId { get; }
        int FromRowId { get; }
        int ToColumnId { get; }
        int ToRowId { get; }
    }
}
