using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    /// <summary>
    /// Extended OpenXml Row Excel interface.
    /// Should be used to read data for auto fit calculations.
    /// </summary>
    internal interface IExcelRowEx : ICollapsibleItem, IEnumerable<IExcelCellEx>
    {
        /// <summary>
        /// The height of the row.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Gets the index of the current row.
        /// </summary>
        int Index { get; }
    }
}
