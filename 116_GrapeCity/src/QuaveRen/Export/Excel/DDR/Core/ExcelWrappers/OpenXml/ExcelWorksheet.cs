/*
 * Builds an in-memory worksheet model from a list of column infos, a list of rows, and
 * range-indexed collections of merged cells, hyperlinks, images and lines, plus a map from shapes
 * to hyperlink addresses. The constructor registers the sheet with its workbook. Callers then grow
 * it with AddColumn, AddRow, InsertColumn and the Add methods. At the worksheet limits, growth
 * stops and an overflow flag is set instead. SetColumnsWidth runs once the grid is built: it
 * assigns widths and, if either flag is set, turns the last column or last row into an overflow
 * banner. UpdateCollapsibleData copies outline levels from the workbook's ToggleMap onto the rows
 * and columns a range covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.Banners;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using IShape = GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml.IShape;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class ExcelWorksheet : IExcelWorksheet, ICollapsibleWorksheet
    {
        private readonly IList<IColumnInfo> _columnInfos = new List<IColumnInfo>();
        private readonly IList<IExcelRow> _rows = new List<IExcelRow>();

        private readonly CellsRangeCollection<ICellRange> _mergeCells = new CellsRangeCollection<ICellRange>();
        private readonly Hyperlinks _hyperlinks = new Hyperlinks();
        private readonly IDictionary<IShape, string> _shapesHyperlinks = new Dictionary<IShape, string>();
        private readonly CellsRangeCollection<IImageShape> _images = new CellsRangeCollection<IImageShape>();
        private readonly CellsRangeCollection<ILineShape> _lines = new CellsRangeCollection<ILineShape>();
        private readonly ImageTable _uniqueImages = new ImageTable();
        /// <summary>
        /// Static, so every instance shares both limits; each constructor reloads them from
        /// WorksheetLimits.
        /// </summary>
        private static int _maxColumnsCount;
        private static int _maxRowsCount;

        public ExcelWorksheet(IExcelWorkbook workbook, Page.ExcelPageSettings pageSettings = null, bool rowSummaryBelow = true, string preferredSheetName = "", Page.PaperSizes reportPaperSize = Page.PaperSizes.Default)
        {
            Workbook = workbook;
            Workbook.AddWorksheet(this, preferredSheetName);
            RowSummaryBelow = rowSummaryBelow;
            PageSetup = new PageSetup(pageSettings, reportPaperSize);
            _maxRowsCount = WorksheetLimits.MaxRowsCount;
            _maxColumnsCount = WorksheetLimits.MaxColumnsCount;
        }

        public string Name { get; set; }

        public bool FitToPage => false;

        public bool RowSummaryBelow { get; }
        public int FirstColumn => 0;

        public int FirstRow => 0;

        /// <summary>
        /// These are counts, so with FirstColumn 0 a sheet of three columns reports 0 to 3.
        /// </summary>
        public int LastColumn => _columnInfos.Count;

        public int LastRow => _rows.Count;

        public bool ProtectionMode => false;

        public bool RightToLeft { get; set; }

        public IExcelWorkbook Workbook { get; }

        public IEnumerable<IColumnInfoEx> ColumnInfos
        {
            get
            {
                // Column indices are yielded 1-based, so two columns give 1 and 2; Rows below
                // starts its indices at 0.
                var columnIndex = 1;
                foreach (var item in _columnInfos)
                {
                    yield return new ColumnInfoEx(columnIndex++, item);
                }
            }
        }

        public IEnumerable<IExcelRowEx> Rows
        {
            get
            {
                var rowIndex = 0;
                foreach (var item in _rows)
                {
                    yield return new ExcelRowEx(rowIndex++, item as ExcelRow);
                }
            }
        }

        public IReadOnlyList<ICellRange> MergeCells => _mergeCells;

        public IEnumerable<IHyperlink> Hyperlinks => _hyperlinks;

        public IPageSetup PageSetup { get; }

        public IReadOnlyList<IImageShape> Images => _images;

        public IReadOnlyList<ILineShape> Lines => _lines;

        public void AddShapeHyperlink(string address, IShape image)
        {
            // Dictionary.Add throws if the same shape is registered twice.
            _shapesHyperlinks.Add(image, address);
        }

        public string GetShapeHyperlink(IShape image)
        {
            // A shape with no registered address yields null.
            if (_shapesHyperlinks.TryGetValue(image, out var address))
            {
                return address;
            }

            return null;
        }

        public int ColumnCount => _columnInfos.Count;

        public void AddColumn()
        {
            // At the limit the column is not added; only HorizontalOverflow records it, and
            // SetColumnsWidth later reacts to the flag.
            if (_columnInfos.Count < _maxColumnsCount)
            {
                _columnInfos.Add(new ColumnInfo());
            }
            else
            {
                HorizontalOverflow = true;
            }
        }

        public void AddRow(IExcelRow row)
        {
            // At the limit the row is dropped and only VerticalOverflow records it.
            if (_rows.Count < _maxRowsCount)
            {
                _rows.Add(row);
            }
            else
            {
                VerticalOverflow = true;
            }
        }

        /// <summary>
        /// Both indices are zero-based; rowIndex must be below LastRow or the list indexer throws.
        /// </summary>
        public IStyledCell GetOrCreateStyledCell(int rowIndex, int colIndex) => _rows[rowIndex].GetOrCreateStyledCell(colIndex);

        public IExcelCell GetOrCreateCell(int rowIndex, int colIndex) => _rows[rowIndex].GetOrCreateCell(colIndex);

        public void Merge(ICellRange range) => _mergeCells.Add(range);

        /// <summary>
        /// Removes the shared border at a split. The left cell loses its right border. The right
        /// cell takes the left cell's current style, with the original borders minus the left one.
        /// </summary>
        private void MergeCellStyles(IStyledCell leftCell, IStyledCell rightCell)
        {
            var oldBorders = leftCell.Style.CellBorders;
            var newBorders = Workbook.ClearBorder(oldBorders, Common.BorderIndex.Right);
            if (newBorders != oldBorders)
            {
                // A new style is requested only when clearing changed the borders, so a cell with
                // no right border keeps its style object.
                leftCell.Style = Workbook.GetOrCreateCellStyle(leftCell.Style, newBorders);
            }

            newBorders = Workbook.ClearBorder(oldBorders, Common.BorderIndex.Left);
            rightCell.Style = Workbook.GetOrCreateCellStyle(leftCell.Style, newBorders);
        }

        public void InsertColumn(int colIndex)
        {
            // colIndex is zero-based, but these collections use 1-based column numbers; for
            // colIndex 2 they are told column 3.
            _hyperlinks.InsertColumn(colIndex + 1);
            _lines.InsertColumn(colIndex + 1);
            _images.InsertColumn(colIndex + 1);
            // The returned set holds 1-based row numbers that the loop below treats as already
            // merged.
            var mergedRangesEnds = _mergeCells.InsertColumn(colIndex + 1);

            for (var i = 0; i < _rows.Count; i++)
            {
                var row = _rows[i];
                row.SplitColumn(colIndex);

                var oldCell = row[colIndex];
                // A row with no cell at the split column gets neither a style copy nor a merge.
                if (oldCell == null)
                {
                    continue;
                }

                if (oldCell.Style != null)
                {
                    MergeCellStyles(oldCell, row.GetOrCreateStyledCell(colIndex + 1));
                }

                // Other rows get a one-row merge over the split cell and its new neighbour; with
                // colIndex 2, row index 0 gets CellRange(1, 3, 1, 4).
                if (!mergedRangesEnds.Contains(i + 1))
                {
                    Merge(new CellRange(i + 1, colIndex + 1, i + 1, colIndex + 2));
                }
            }

            // The column info is inserted after rows and collections have shifted; if that pushes
            // the count past the limit, the last column is deleted so the count stays at
            // _maxColumnsCount.
            _columnInfos.Insert(colIndex, new ColumnInfo());
            if (_columnInfos.Count > _maxColumnsCount)
            {
                HorizontalOverflow = true;
                DeleteLastColumn();
            }
        }

        /// <summary>
        /// Deletes the last column everywhere: hyperlinks and shapes ending in it are removed,
        /// merges go through DeleteColumn, and each row drops its cell. Collections take the
        /// 1-based number, rows the zero-based index.
        /// </summary>
        private void DeleteLastColumn()
        {
            var lastColIndex = _columnInfos.Count - 1;
            _hyperlinks.RemoveIf(link => link.Column == lastColIndex + 1);
            _lines.RemoveIf(line => line.EndColumnNumber == lastColIndex + 1);
            _images.RemoveIf(image => image.EndColumnNumber == lastColIndex + 1);
            _mergeCells.DeleteColumn(lastColIndex + 1);
            foreach (var row in _rows)
            {
                row.DeleteColumn(lastColIndex);
            }

            _columnInfos.RemoveAt(lastColIndex);
        }

        /// <summary>
        /// Unlike DeleteLastColumn, this keeps the column with its hyperlinks and shapes; it only
        /// passes the column to the merge collection's DeleteColumn and clears each row's cell, so
        /// the column can hold the banner.
        /// </summary>
        private void ClearLastColumn()
        {
            int lastColIndex = _columnInfos.Count - 1;
            _mergeCells.DeleteColumn(lastColIndex + 1);
            foreach (var row in _rows)
            {
                row.ClearColumn(lastColIndex);
            }
        }

        private void ClearLastRow()
        {
            // _rows.Count is also the 1-based number of the last row.
            _mergeCells.DeleteRow(_rows.Count);
            _rows.Last().Clear();
        }

        public object AddImage(byte[] imageData, int startRowNumber, int startColumnNumber, int endRowNumber,
            int endColumnNumber, bool autoSize)
        {
            // Every image on the sheet registers its data in the one _uniqueImages table.
            var image = new ImageShape(imageData, startRowNumber, startColumnNumber, endRowNumber, endColumnNumber, autoSize, _uniqueImages);
            _images.Add(image);
            return image;
        }

        public void AddHyperLink(IHyperlink hyperlink)
        {
            _hyperlinks.Add(hyperlink);
        }

        public void AddLine(ILineShape lineShape)
        {
            _lines.Add(lineShape);
        }

        public bool VerticalOverflow { get; private set; }
        public bool HorizontalOverflow { get; private set; }

        public void SetColumnsWidth(IEnumerable<float> items)
        {
            var columnIndex = 0;
            foreach (var item in items)
            {
                // Widths beyond the column count are ignored; if fewer are given, the remaining
                // columns keep their current width.
                if (columnIndex >= _columnInfos.Count)
                {
                    break;
                }

                _columnInfos[columnIndex++].Width = item;
            }

            // Banners are built after the widths are set, so the banner width replaces whatever
            // width the last column was just given.
            if (HorizontalOverflow)
            {
                ClearLastColumn();
                _columnInfos.Last().Width = ExcelWorkbook.HorOverflowBannerWidth;
                CreateHorOverflowBanner();
            }

            if (VerticalOverflow)
            {
                ClearLastRow();
                _rows.Last().Height = ExcelWorkbook.VertOverflowBannerHeight;
                CreateVertOverflowBanner();
            }
        }

        private void CreateHorOverflowBanner()
        {
            var excelRange = new ExcelRange(1, _rows.Count, _columnInfos.Count, 1, this);
            Banners.Banners.ConvertToHorOverflowBanner(excelRange);
            excelRange.ApplyStyles();
        }

        private void CreateVertOverflowBanner()
        {
            // When both flags are set, the column count passed here is one less than the limit,
            // keeping the horizontal banner's column out of this range.
            var excelRange = new ExcelRange(_maxRowsCount, 1, 1,
                HorizontalOverflow ? _maxColumnsCount - 1 : _columnInfos.Count, this);
            Banners.Banners.ConvertToVertOverflowBanner(excelRange);
            excelRange.ApplyStyles();
        }

        public ToggleMap ToggleMap => Workbook.ToggleMap;

        public void UpdateCollapsibleData(IReportItem reportItem, IExcelRange excelRange)
        {
            // A report item without a toggle leaves outline data untouched.
            if (!ToggleMap.TryGetToggleItem(reportItem, out var toggle))
            {
                return;
            }

            // The range's 1-based numbers become zero-based list indices: StartRowNumber 3 with
            // RowCount 2 visits indices 2 and 3.
            for (int i = excelRange.StartRowNumber - 1; i < excelRange.StartRowNumber + excelRange.RowCount - 1; i++)
            {
                var row = _rows[i];
                // A level is only ever raised. Where ranges overlap, the deepest toggle wins, and
                // its Hidden and Collapsed values are the ones kept.
                if (row.OutLevel < toggle.RowLevel)
                {
                    row.OutLevel = toggle.RowLevel;
                    row.Hidden = toggle.Hidden;
                    row.Collapsed = toggle.Collapsed;
                }
            }

            // Columns follow the same rule using the toggle's ColumnLevel.
            for (int i = excelRange.StartColumnNumber - 1; i < excelRange.StartColumnNumber + excelRange.ColumnCount - 1; i++)
            {
                var column = _columnInfos[i];
                if (column.OutLevel < toggle.ColumnLevel)
                {
                    column.OutLevel = toggle.ColumnLevel;
                    column.Hidden = toggle.Hidden;
                    column.Collapsed = toggle.Collapsed;
                }
            }
        }
    }
}
