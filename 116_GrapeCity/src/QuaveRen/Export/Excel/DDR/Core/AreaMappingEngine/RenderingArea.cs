/*
 * Pairs a worksheet range with the overflow flags of the layout item it came from. The range is
 * added to the worksheet as soon as the object is constructed. The position and size properties
 * read from that range rather than from the constructor arguments. AreaMapper supplies the flags
 * from its clipping step; the shorter constructor marks no overflow.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using System;
using System.Collections.Generic;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine
{
    sealed internal class RenderingArea : IRenderingArea
    {
        readonly ExcelWorksheet _worksheet;
        readonly bool _hasOverflowVertical;
        readonly bool _hasOverflowHorizontal;
        readonly IExcelRange _range;

        public RenderingArea(int startRowNumber, int rowCount, int startColumnNumber, int columnCount, ExcelWorksheet worksheet)
            :this(startRowNumber, rowCount, startColumnNumber, columnCount, worksheet, false, false)
        {
        }

        public RenderingArea(int startRowNumber, int rowCount, int startColumnNumber, int columnCount, ExcelWorksheet worksheet, bool hasOverflowVertical, bool hasOverflowHorizontal)
        {
            _worksheet = worksheet;
            _hasOverflowVertical = hasOverflowVertical;
            _hasOverflowHorizontal = hasOverflowHorizontal;
            _range = _worksheet.AddRange(startRowNumber, rowCount, startColumnNumber, columnCount);
        }
        public int StartRowNumber => _range.StartRowNumber;

        public int RowCount => _range.RowCount;

        public int StartColumnNumber => _range.StartColumnNumber;

        public int ColumnCount => _range.ColumnCount;

        public IExcelRange Range => _range;

        public bool HasOverflowVertical => _hasOverflowVertical;
        public bool HasOverflowHorizontal => _hasOverflowHorizontal;
        public bool HasOverflow => _hasOverflowVertical || _hasOverflowHorizontal;

        /// <summary>
        /// The shape is cast with as, so anything that is not a Shape reaches the worksheet as
        /// null.
        /// </summary>
        public void AddShapeHyperlink(string address, object shape)
        {
            _worksheet.AddShapeHyperlink(address, shape as Shape);
        }
    }
}
