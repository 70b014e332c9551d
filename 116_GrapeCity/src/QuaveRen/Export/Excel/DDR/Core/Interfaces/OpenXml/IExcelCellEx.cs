using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    /// <summary>
    /// Extended OpenXml Cell Excel interface.
    /// Should be used to read data for auto fit calculations.
    /// </summary>
    internal interface IExcelCellEx
    {
        /// <summary>
        /// Gets the id of the style used by the cell.
        /// </summary>
        int StyleIndex { get; }

        /// <summary>
        /// Gets the value data type.
        /// </summary>
        ExcelCellValueType DataType { get; }

        /// <summary>
        /// Gets the value of the cell.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Gets the row of the cell.
        /// </summary>
        int Row { get; }

        /// <summary>
        /// Gets the column of the cell.
        /// </summary>
        int Column { get; }
    }
}
