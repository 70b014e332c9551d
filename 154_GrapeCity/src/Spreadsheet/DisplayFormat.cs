/*
 * Captures the rendered format of one cell when it is constructed. It asks the workbook styles for
 * the render style, normalizes it and, for non-legacy borders, recomputes the four sides from the
 * border layout engine. It then resolves any theme font and caches the gradient effect. Later
 * property reads use this snapshot, so changes made after construction are not reflected. Only
 * MergeCells queries the layout, once, on first access.
 */
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet;

public sealed partial class DisplayFormat
{
    readonly Worksheet _worksheet;
    readonly int _rowIndex;
    readonly int _columnIndex;
    /// <summary>
    /// Holds the snapshot that every property and interface member of this class reads.
    /// </summary>
    internal CfExecutedResult _cfExecutedResult;
    GradientFillEffect _gradientFillEffect;
    /// <summary>
    /// Stays null until MergeCells is first read, then holds the layout manager's answer.
    /// </summary>
    bool? _mergeCells;

    internal DisplayFormat(Worksheet worksheet, int row, int column)
    {
        _worksheet = worksheet;

        var book = worksheet._workbook;
        var styles = book._styles;
        // Normalize runs only when GetRenderStyle reports success. The row and column fields are
        // assigned inline as arguments of this call.
        if (styles.GetRenderStyle(worksheet, _rowIndex = row, _columnIndex = column, CellRenderOptions.Default, out _cfExecutedResult))
        {
            styles.Normalize(ref _cfExecutedResult);
        }

        // Unless the workbook uses legacy borders, each side is replaced by the line the border
        // layout engine resolves for this cell. The engine is given the whole sheet range, from
        // row 0 to RowCount-1 and column 0 to ColumnCount-1.
        if (!book.IsLegacyBorder())
        {
            var layoutManager = _worksheet.LayoutManager;
            var border = _cfExecutedResult.Format._border;

            //by default, the displayFormat format always shows that the row or column is not visible, 
            //and there is an insideHorizontalBorder line on both sides, here is a fixed handling, 
            //so that the border is obtained by the calculation of drawing
            BorderLayoutEngine borderLayoutEngine = new BorderLayoutEngine(worksheet, 1, false,false);
            var rowCount = worksheet.RowCount;
            var colCount = worksheet.ColumnCount;
            object _;
            border._left = borderLayoutEngine.GetBorderLine(worksheet, layoutManager, layoutManager, row, column, 0, 0, rowCount - 1, colCount - 1, BordersIndex.Left, out _, false, BordersIndex.Left);
            border._right = borderLayoutEngine.GetBorderLine(worksheet, layoutManager, layoutManager, row, column, 0, 0, rowCount - 1, colCount - 1, BordersIndex.Right, out _, false, BordersIndex.Left);
            border._top = borderLayoutEngine.GetBorderLine(worksheet, layoutManager, layoutManager, row, column, 0, 0, rowCount - 1, colCount - 1, BordersIndex.Top, out _, false, BordersIndex.Left);
            border.Bottom = borderLayoutEngine.GetBorderLine(worksheet, layoutManager, layoutManager, row, column, 0, 0, rowCount - 1, colCount - 1, BordersIndex.Bottom, out _, false, BordersIndex.Left);
            // Writes the recomputed border back into the snapshot.
            _cfExecutedResult.Format._border = border;
        }

        var themeFont = _cfExecutedResult.Format._font._themeFont;
        if (themeFont != ThemeFont.None)
        {
            // The theme font is resolved into concrete font data. The saved ThemeFont value is
            // then set again, so IFont.ThemeFont still reports it.
            book.Theme.GetRenderFont(book, ref _cfExecutedResult.Format._font);
            _cfExecutedResult.Format._font.ThemeFont = themeFont;
        }

        // A gradient id of int.MinValue marks a fill with no gradient. Such fills get
        // GradientFillEffect.Empty, which the gradient members then read.
        _gradientFillEffect = _cfExecutedResult.Format._fill._gradientEffectId != int.MinValue
            ? styles.GetGradientEffect(_cfExecutedResult.Format._fill)
            : GradientFillEffect.Empty;
    }

    public IBorders Borders
    {
        get { return this; }
    }

    public IFont Font
    {
        get { return this; }
    }

    public HorizontalAlignment HorizontalAlignment
    {
        get { return _cfExecutedResult.Format._alignment._hAlignment; }
    }

    public int IndentLevel
    {
        get { return _cfExecutedResult.Format._alignment._indent; }
    }

    public IInterior Interior
    {
        get { return this; }
    }

    public bool Locked
    {
        get { return _cfExecutedResult.Format._protection.Locked; }
    }

    public bool MergeCells
    {
        get
        {
            if (_mergeCells.HasValue)
            {
                return _mergeCells.Value;
            }

            Reference mergedRange;
            // Only the boolean result of FindMergedCell is cached; the merged range it outputs is
            // discarded.
            _mergeCells = _worksheet._layoutManager.FindMergedCell(_rowIndex, _columnIndex, out mergedRange);
            return _mergeCells.Value;
        }
    }

    public ICellType CellType
    {
        get { return _cfExecutedResult.Format._numFmt._cellType; }
    }

    public string NumberFormat
    {
        get { return _cfExecutedResult.Format._numFmt._formatString; }
    }

    public int Orientation
    {
        get { return _cfExecutedResult.Format._alignment.TextRotation; }
    }

    public bool ShrinkToFit
    {
        get { return _cfExecutedResult.Format._alignment.ShrinkToFit; }
    }

    public IStyle Style
    {
        get { return this; }
    }

    public VerticalAlignment VerticalAlignment
    {
        get { return _cfExecutedResult.Format._alignment._vAlignment; }
    }

    public bool WrapText
    {
        get { return _cfExecutedResult.Format._alignment.WrapText; }
    }
}
