/*
 * Declares settable outline level, hidden and collapsed state; IRow, IRowData and IColumnInfo all
 * extend it.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IOutlineProperties
    {
        int OutLevel
        {
            get; set;
        }

        bool Hidden
        {
            get; set;
        }

        bool Collapsed
        {
            get; set;
        }
    }
}
