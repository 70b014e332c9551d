/*
 * Declares outline properties plus a settable column width as a double.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IColumnInfo : IOutlineProperties
    {
        double Width
        {
            get; set;
        }
    }
}
