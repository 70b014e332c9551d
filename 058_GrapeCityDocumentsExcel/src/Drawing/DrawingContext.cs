using System.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// What shapes, charts, comments and slicers use of their sheet (Worksheet3 implements it).
    /// Members as the drawing code calls them; the short names (ny, ju, xu, xv) are the ones
    /// Worksheet3 implements explicitly.
    /// </summary>
    internal interface DrawingContext
    {
        string Name { get; }

        ShapeCollection2 Shapes { get; }

        ShapeCollection2 BackgroundPictures { get; }

        CommentCollectionBase Comments { get; }

        ThreadedCommentCollectionBase CommentsThreaded { get; }

        IRange2 UsedRange { get; }

        /// <summary>The sheet's cells by reference or by row, column and counts.</summary>
        IRangeFactory Range { get; }

        /// <summary>The public worksheet object of this sheet (a Worksheet2; Worksheet3.Loader).</summary>
        object Loader { get; }

        /// <summary>True for a chart sheet (its chart fills the sheet).</summary>
        bool IsChartSheet { get; }

        IDrawingSession DrawingObjects { get; }

        /// <summary>The sheet's calculation engine (chart titles resolve their references with it).</summary>
        ICalcEngine CalculationOptions { get; }

        /// <summary>Shape names in use on the sheet (new shapes get a free one).</summary>
        System.Collections.Generic.HashSet<string> UniqueNames { get; }

        /// <summary>The sheet's hyperlinks (Worksheet3 names them CellData2); shapes add and remove theirs.</summary>
        IHyperlinkCollection CellData2 { get; }

        ICommentManager ny { get; }

        IThreadedCommentManager ju { get; }

        IControlsHost xu { get; }

        /// <summary>The sheet's pending index map (Worksheet3.pendingMap); cleared around a copy of shapes.</summary>
        System.Collections.Generic.Dictionary<int, int> xt { get; }

        ekf xv { get; set; }

        IWorkbookDrawing Workbook { get; }

        /// <summary>The workbook's render context (styles and theme); Worksheet3.Palette.</summary>
        IWorksheetModel Palette { get; }

        Workbook2 WorkbookModel { get; }

        ISheetDrawingCollection SlicerContext { get; }

        object Evaluate(string formula, bool b = true);

        CellFormat3 GetCellFormat(int row, int column);

        /// <summary>The cell's display text (a shape whose formula is cleared keeps it as its text).</summary>
        string GetText(int row, int column);

        /// <summary>True when the row (isRow) or column is hidden.</summary>
        bool IsRowHidden(int index, bool isRow);

        /// <summary>Heights of count rows from row, in points.</summary>
        double SumRowHeights(int row, int count);

        double GetColumnWidth(ExportFormat format, int column, bool isSheetView = true);

        /// <summary>Widths of count columns from column.</summary>
        double SumColumnWidths(ExportFormat format, int column, int count, bool isSheetView = true);

        /// <summary>The row at a vertical offset, and the offset inside it.</summary>
        int FindRowAtOffset(double y, ExportFormat format, out double offsetInRow);

        int FindColumnAtOffset(double x, ExportFormat format, out double offsetInColumn);

        /// <summary>Cell values of a block, every cell (the chart reads series by column so).</summary>
        object[,] GetValues(int row, int column, int rowCount, int columnCount, bool convertDates = false);

        /// <summary>Cell values of the visible rows and columns of a block (series by row).</summary>
        object[,] GetValuesByAxis(int row, int column, int rowCount, int columnCount, bool convertDates = false);

        /// <summary>Cell formats of the visible rows and columns of a block.</summary>
        CellFormat3[,] GetCellStyles(int row, int column, int rowCount, int columnCount);

        CellFormat3[,] GetCellFormatGrid(int row, int column, int rowCount, int columnCount);

        object GetRangeValues(int row, int column, bool includeTables = true, bool includeCellFormat = true, bool includeRules = true);

        /// <summary>The rectangle (points) of the cells; column first, as the callers pass them.</summary>
        RectangleF GetBounds(int column, int columnCount, int row, int rowCount);

        /// <summary>The cells that a rectangle (points) covers.</summary>
        CellRange4 GetCellRectangle(DoubleRect bound, ExportFormat format);

        DrawingContext GetSheetDrawingContext(CellReference reference);

        ITableBinding CreateWatch(string formula, int row, int column, bool option, bool flag = false);

        void RemoveWatch(ITableBinding watch);

        object CompileFormula(string formula, int row, int column, bool? option = null, bool flag = false);

        string GetFormulaText(object formula, int row, int column, bool? option = null, bool flag = false);

        CellReference ResolveReference(string reference, TableRegion2 region, string sheetName, string tableName, out int row, out int column);
    }
}
