/*
 * Computes pixel sizes of a sheet's columns and rows for layout, measuring cell text with GDI+ to
 * size auto-height rows. Column widths and fixed-height rows are converted straight from the
 * sheet's stored values through SpreadUtility. An auto-sized row is measured once, cell by cell,
 * and the result is kept in a per-instance cache. SpreadUtility.CalculateEndIndexAndOffset calls
 * the two public getters to walk rows or columns when it places an image. The static font and
 * merge helpers are also reachable from elsewhere in the assembly.
 */
namespace GrapeCity.SpreadBuilder
{
  using GrapeCity.SpreadBuilder.Cells;

  using System.Collections.Generic;
  using System.Drawing;

#region Categories

  internal class SheetLayout
  {
    private readonly DDSheet _sheet;
    /// <summary>
    /// Auto-size row heights in pixels, keyed by row index. An entry is filled on the first request
    /// and never cleared by this class, so later changes to that row's cells are not reflected.
    /// </summary>
    private readonly IDictionary<int, int> _rowAutoHeights;

    /// <summary>
    /// Worked value: InchesToExcelHeight(0.17708) = ceil(0.17708*72*21) = 268, and
    /// RowHeightToPixel(268) = 268/20/72*96 ≈ 17.87, which truncates to 17 pixels. It is computed
    /// once, when the type is initialised.
    /// </summary>
    internal static readonly int DefaultRowHeightInPixel = (int)SpreadUtility.RowHeightToPixel(SpreadUtility.InchesToExcelHeight(0.17708f));

    public SheetLayout(DDSheet sheet)
    {
      _sheet = sheet;
      _rowAutoHeights = new Dictionary<int, int>();
    }

    /// <summary>
    /// The column index is cast to short, so it must fit in that range.
    /// </summary>
    public int GetColumnWidthInPixel(int columnIndex)
    {
      return SpreadUtility.ColumnWidthToPixel(_sheet.ColInfos.GetColumnWidth((short)columnIndex));
    }
    public int GetRowHeightInPixel(int rowIndex)
    {
      return GetRowHeightInPixelCore(rowIndex);
    }

    private int GetRowHeightInPixelCore(int rowIndex)
    {
      // Rows that are not auto-sized use the stored height, which RowHeightToPixel treats as
      // twentieths of a point.
      if (!_sheet.GetRowAutoSize(rowIndex))
        return (int)SpreadUtility.RowHeightToPixel(_sheet.GetRowHeight(rowIndex));

      if (_rowAutoHeights.TryGetValue(rowIndex, out int result))
        return result;

      // When the row lookup returns null there are no cells to measure, so the default height is
      // returned and not cached.
      var biffRow = _sheet.BiffRows[rowIndex, false];
      if (biffRow == null)
        return DefaultRowHeightInPixel;

      // Starting from the default means an auto-sized row is never shorter than an empty one.
      var height = DefaultRowHeightInPixel;
      // The 1x1 bitmap exists only to supply a Graphics for MeasureString; nothing is drawn on it.
      using (var bitmap = new Bitmap(1, 1))
      using (var graphics = Graphics.FromImage(bitmap))
      {
        foreach (var baseCell in biffRow.BiffCells)
        {
          if (baseCell == null)
            continue;

          var column = baseCell.Column;
          var cell = _sheet.Cell(rowIndex, column);
          // Cells whose merge area spans several rows are skipped, so their text never raises this
          // row's height.
          if (IsCellMergedInRow(cell))
            continue;
          var cellHeight = GetCellHeight(cell, graphics);
          height = System.Math.Max(height, cellHeight);
        }
      }
      _rowAutoHeights.Add(rowIndex, height);
      return height;
    }

    private int GetCellHeight(DDCell ddCell, Graphics graphics)
    {
      using (var font = GetCellFont(ddCell))
      {
        // Only a string value with wrap on, alignment other than Fill, and no merge across columns
        // is measured as wrapped text. Everything else gets a single line height from its font.
        if (!(ddCell.GetValue() is string value) ||
            !ddCell.WrapText ||
            ddCell.Alignment == Style.HorzAlignments.Fill ||
            IsCellMergedInColumn(ddCell))
        {
          return GetCellHeightByFont(graphics, font);
        }

        var columnWidthInPixel = GetColumnWidthInPixel(ddCell.Column);
        // Passing the column width makes MeasureString wrap at that width, so text that breaks
        // into three lines returns roughly three line heights.
        var size = graphics.MeasureString(value, font, columnWidthInPixel);
        return (int)System.Math.Ceiling(size.Height);
      }
    }

    /// <summary>
    /// Measures a single space to get one line's height for the font, rounded up to whole pixels.
    /// </summary>
    private static int GetCellHeightByFont(Graphics graphics, Font font)
    {
      var heightTest = graphics.MeasureString(" ", font);
      return (int)System.Math.Ceiling(heightTest.Height);
    }

    /// <summary>
    /// Builds a GDI+ font in points from the cell's name, size and style flags; any underline style
    /// other than None becomes plain Underline. The caller owns the returned Font and must dispose
    /// it, as GetCellHeight does.
    /// </summary>
    internal static Font GetCellFont(DDCell ddCell)
    {
      var fontStyle = FontStyle.Regular;
      if (ddCell.FontBold)
        fontStyle |= FontStyle.Bold;
      if (ddCell.FontItalic)
        fontStyle |= FontStyle.Italic;
      if (ddCell.FontStrikeOut)
        fontStyle |= FontStyle.Strikeout;
      if (ddCell.FontUnderlineStyle != Style.FontUnderlineStyles.None)
        fontStyle |= FontStyle.Underline;

      return new Font(
        ddCell.FontName,
        ddCell.FontSize,
        fontStyle);
    }

    /// <summary>
    /// True only when the merge area covers more than one row, e.g. RowFrom 3 and RowTo 4; a merge
    /// that stays within one row returns false.
    /// </summary>
    internal static bool IsCellMergedInRow(DDCell ddCell)
    {
      if (!ddCell.IsMerged)
        return false;
      var mergeArea = ddCell.MergeArea;
      return mergeArea.RowFrom != mergeArea.RowTo;
    }

    /// <summary>
    /// True only when the merge area covers more than one column; a merge within one column returns
    /// false.
    /// </summary>
    internal static bool IsCellMergedInColumn(DDCell ddCell)
    {
      if (!ddCell.IsMerged)
        return false;
      var mergeArea = ddCell.MergeArea;
      return mergeArea.ColumnFrom != mergeArea.ColumnTo;
    }
  }
#endregion
}
