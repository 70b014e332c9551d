using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    /// <summary>
    /// OpenXml based Excel cell interface.
    /// </summary>
    internal interface IExcelCell : IStyledCell
    {
        /// <summary>
        /// The cell value type: string, int, decimal or other.
        /// </summary>
        ExcelCellValueType DataType { get; }

        /// <summary>
        /// The cell value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Moves supplied string data to the shared string table and 
        /// uses index as the cell string mark.
        /// </summary>
        /// <param name="sharedStrings">Shared string table.</param>
        void ShareString(IOrderedDictionary sharedStrings);
    }
}
