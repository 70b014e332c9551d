/*
 * Declares a worksheet that holds rows, column info, merges, hyperlinks, images and lines,
 * together with page setup and view flags, and points back to its IWorkbook. Cells are reached
 * through GetOrCreateStyledCell or GetOrCreateCell by row and column index. Images are placed by
 * start and end row and column; AddImage takes these with the image bytes and returns an untyped
 * object.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Abstraction for open xml worksheet
    /// </summary>
    internal interface IWorksheet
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

        IWorkbook Workbook { get; }
        IEnumerable<IColumnInfoEntry> ColumnInfos { get; }
        IEnumerable<IRowData> Rows { get; }
        IReadOnlyList<IMergeRange> MergeCells { get; }
        IEnumerable<IHyperlink> Hyperlinks { get; }

        IPageSetup PageSetup { get; }
        IReadOnlyList<IImage2> Images { get; }
        IReadOnlyList<ILine> Lines { get; }

        /// <summary>
        /// A hyperlink address is added for a shape and read back as a string for the same shape.
        /// </summary>
        void AddShapeHyperlink(string address, IShape image);
        string GetShapeHyperlink(IShape image);

        int ColumnCount { get; }
        void AddColumn();
        void AddRow(IRow row);
        IStyledCell GetOrCreateStyledCell(int rowIndex, int colIndex);
        ICell GetOrCreateCell(int rowIndex, int colIndex);
        void Merge(IMergeRange range);

        void InsertColumn(int colIndex);

        object AddImage(byte[] imageData, int startRowNumber, int startColumnNumber, int endRowNumber, int endColumnNumber, bool autoSize);
        void AddHyperLink(IHyperlink hyperlink);
        void AddLine(ILine lineShape);

        bool VerticalOverflow { get; }
    }
}
