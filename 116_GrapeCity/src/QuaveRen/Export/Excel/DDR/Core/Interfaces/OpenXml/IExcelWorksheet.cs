/*
 * Declares the worksheet the OpenXml export writes into. Callers read its layout and print
 * settings and enumerate its rows, column infos, merged ranges, hyperlinks, images and lines. They
 * grow it by adding rows, columns, merges, images, hyperlinks and lines, and they fetch or create
 * cells by row and column index. Images and lines are shapes that are also cell ranges. Name is
 * the only property that can be set.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IExcelWorksheet
    {
        string Name { get; set; }

        bool FitToPage { get; }

        bool RowSummaryBelow { get; }

        int FirstColumn { get; }

        int FirstRow { get; }

        int LastColumn { get; }

        int LastRow { get; }

        bool ProtectionMode { get; }

        bool RightToLeft { get; }

        IExcelWorkbook Workbook { get; }

        IEnumerable<IColumnInfoEx> ColumnInfos { get; }

        IEnumerable<IExcelRowEx> Rows { get; }

        IReadOnlyList<ICellRange> MergeCells { get; }

        IEnumerable<IHyperlink> Hyperlinks { get; }

        IPageSetup PageSetup { get; }

        IReadOnlyList<IImageShape> Images { get; }

        IReadOnlyList<ILineShape> Lines { get; }

        /// <summary>
        /// A shape hyperlink is keyed by the shape object itself, not by a cell position as with
        /// AddHyperLink.
        /// </summary>
        void AddShapeHyperlink(string address, IShape image);

        string GetShapeHyperlink(IShape image);

        int ColumnCount { get; }

        void AddColumn();

        void AddRow(IExcelRow row);

        IStyledCell GetOrCreateStyledCell(int rowIndex, int colIndex);

        IExcelCell GetOrCreateCell(int rowIndex, int colIndex);

        void Merge(ICellRange range);

        void InsertColumn(int colIndex);
        object AddImage(byte[] imageData, int startRowNumber, int startColumnNumber, int endRowNumber, int endColumnNumber, bool autoSize);
        void AddHyperLink(IHyperlink hyperlink);
        void AddLine(ILineShape lineShape);
        bool VerticalOverflow { get; }
    }
}
