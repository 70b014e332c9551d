/*
 * Column outline state from ICollapsibleItem plus a settable column width.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IColumnInfo : ICollapsibleItem
    {
        double Width { get; set; }
    }
}
