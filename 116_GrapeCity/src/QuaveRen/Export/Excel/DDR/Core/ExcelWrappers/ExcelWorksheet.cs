/*
 * Wraps one SharpCells worksheet created inside the owning ExcelWorkbook's data. It lets the
 * renderer size rows and columns, add image and line shapes, create ExcelRange objects over its
 * cells and apply outline levels for collapsible report items. Ranges keep a reference back to
 * this worksheet and call AddImage and AddLine with their own bounds. Outline data is looked up by
 * report item in the workbook's shared ToggleMap.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using System.Collections.Generic;
using System.Linq;
using Shape = GrapeCity.SharpCells.Shape;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
    /// <summary>
    ///     Wrapper for the <see cref="Worksheet" /> from SharpCells.
    /// </summary>
    internal class ExcelWorksheet : ICollapsibleWorksheet
    {
        private readonly ExcelWorkbook _workbook;

        private readonly Worksheet _worksheetImpl;

        private Range _worksheetRows;
        private Range _worksheetColumns;

        public int Order { get; }

        /// <summary>
        /// Maps shape implementations to link addresses, and Dictionary.Add throws if the same
        /// shape is added twice.
        /// </summary>
        private readonly IDictionary<GrapeCity.SharpCells.Implementation.Shape, string> _shapesHyperlinks = new Dictionary<GrapeCity.SharpCells.Implementation.Shape, string>();

        public ExcelWorksheet(ExcelWorkbook workbook, string name = null, int order = 0)
        {
            _workbook = workbook;
            // Creates the sheet in the workbook data with the given name and order before wrapping
            // it.
            _worksheetImpl = new Worksheet(_workbook.WorkbookData.AddWorksheet(name, order));
            Order = order;
        }

        public void AddShapeHyperlink(string address, Shape shape)
        {
            _shapesHyperlinks.Add(shape.impl, address);
        }

        public ExcelWorkbook Workbook => _workbook;

        internal WorksheetData WorksheetData => _worksheetImpl.wsImpl;

        public int LastColumn => _worksheetImpl.wsImpl.MaxCol;
        public int LastRow => _worksheetImpl.wsImpl.MaxRow;

        public ToggleMap ToggleMap => Workbook.ToggleMap;

        public void UpdateCollapsibleData(IReportItem reportItem, IExcelRange excelRange)
        {
            // Items with no entry in the ToggleMap leave the outline untouched.
            if (!ToggleMap.TryGetToggleItem(reportItem, out var toggleItem))
                return;

            // Range numbers are turned into zero-based indexes: StartRowNumber 3 with 2 rows
            // visits RowInfos 2 and 3.
            for (var i = excelRange.StartRowNumber - 1; i < excelRange.StartRowNumber + excelRange.RowCount - 1; i++)
            {
                var rowInfo = WorksheetData.RowInfos[i];
                // Rows already at this level or deeper keep their outline, hidden and collapsed
                // settings, so only shallower rows are raised and an outer item does not overwrite
                // a nested one.
                if (rowInfo.OutLevel >= toggleItem.RowLevel)
                    continue;

                rowInfo.OutLevel = toggleItem.RowLevel;
                rowInfo.Hidden = toggleItem.Hidden;
                rowInfo.Collapsed = toggleItem.Collapsed;
            }
            // Columns follow the same rule, using the column level.
            for (var i = excelRange.StartColumnNumber - 1; i < excelRange.StartColumnNumber + excelRange.ColumnCount - 1; i++)
            {
                var colInfo = WorksheetData.ColumnInfos[i];
                if (colInfo.OutLevel >= toggleItem.ColumnLevel)
                    continue;

                colInfo.OutLevel = toggleItem.ColumnLevel;
                colInfo.Hidden = toggleItem.Hidden;
                colInfo.Collapsed = toggleItem.Collapsed;
            }
        }

        public PageSetup PageSetup => _worksheetImpl.PageSetup;

        public Hyperlinks Hyperlinks => _worksheetImpl.Hyperlinks;

        /// <summary>
        /// Returns a snapshot array holding only the line shapes. Other shapes are filtered out,
        /// and shapes added later are not reflected.
        /// </summary>
        public IList<LineShape> Lines =>
            _worksheetImpl.Shapes.Cast<Shape>().Select(x => x.impl).OfType<LineShape>().ToArray();

        /// <summary>
        /// The Rows and Columns ranges are fetched once and cached for later calls.
        /// </summary>
        private Range WorksheetRows => _worksheetRows ?? (_worksheetRows = _worksheetImpl.Rows);

        private Range WorksheetColumns => _worksheetColumns ?? (_worksheetColumns = _worksheetImpl.Columns);

        public void SetWidth(int column, float width, float charsPerInch)
        {
            // Width is in twips: dividing by TwipsPerInch and multiplying by charsPerInch gives a
            // character count, which the fixed factors scale to the value set as ColumnWidth.
            var columnWidth = width * charsPerInch / Utils.TwipsPerInch * 256f / 307.2829;
            // Addresses the column through row 1 of the cached Columns range.
            WorksheetColumns[1, column].ColumnWidth = columnWidth;
        }

        public void SetHeight(int row, float height)
        {
            // Converts twips to points for RowHeight.
            var rowHeight = height / Utils.TwipsPerPoint;
            WorksheetRows[row, 1].RowHeight = rowHeight;
        }

        public Shape AddImage(byte[] imageData, int startRowNumber, int startColumnNumber, int endRowNumber, int endColumnNumber, bool autoSize = true)
        {
            // Start row and column are reduced by one, ends are passed unchanged, and all offsets
            // are zero.
            var result = _worksheetImpl.Shapes.AddImage(imageData, startRowNumber - 1, 0, startColumnNumber - 1, 0, endRowNumber, 0, endColumnNumber, 0, autoSize);
            return result;
        }

        public void AddLine(int colorIndex, int lineStyle, int lineCap, float lineWidth, bool flip, int startRowNumber,
            int startColumnNumber, int endRowNumber, int endColumnNumber, int compoundStyle)
        {
            // Here the starts pass unchanged and the ends gain one, the reverse of AddImage.
            _worksheetImpl.Shapes.AddLine(colorIndex, lineStyle, lineCap, lineWidth, flip, false, false,
                startRowNumber, startColumnNumber, endRowNumber + 1, endColumnNumber + 1, compoundStyle);
        }

        public IExcelRange AddRange(int startRowNumber, int rowCount, int startColumnNumber, int columnCount)
        {
            return new ExcelRange(startRowNumber, rowCount, startColumnNumber, columnCount, this);
        }
    }
}
