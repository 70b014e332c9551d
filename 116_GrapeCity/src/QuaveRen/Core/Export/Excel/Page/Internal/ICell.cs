/*
 * Declares a styled cell that also carries a value and its ExcelCellValueType, with ShareString
 * taking an ordered shared-string dictionary.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ICell : IStyledCell
    {
        ExcelCellValueType DataType { get; }
        object Value { get; set; }

        void ShareString(IOrderedDictionary sharedStrings);
    }
}
