/*
 * Column info that also exposes the column's read-only Index.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IColumnInfoEx : IColumnInfo
    {
        int Index { get; }
    }
}
