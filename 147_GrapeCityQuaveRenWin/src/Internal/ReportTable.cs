/*
 * Holds a table of SplitTableRow rows and ReportTableCell cells read from RTF or HTML. It turns
 * their widths, padding, borders and spans into inch-based layout values, and it draws the table.
 * SetWidthAndLocation places the table using a row's twip offsets (RTF) or its own width attribute
 * (HTML). It then hands the resulting width to ComputeCellWidthsForRTFTables or
 * ComputeCellWidthsForHtmlTables, which size every cell from the visible row with the most cells.
 * For RTF tables, ComputeRowColSpans derives spans once from CellPositions and each cell's right
 * edge, and ComputePadding fills in cell padding that is still negative. Flags such as
 * m_bRowColSpanComputed and m_bUpdateCellPadding record one-time work so later layout passes skip
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Win.Internal
{
  /// <summary>
  /// Extends BaseTable with layout state for one table. Rows are cast to SplitTableRow and cells to
  /// ReportTableCell throughout, so any other row or cell type in the collections throws
  /// InvalidCastException.
  /// </summary>
  internal class ReportTable : BaseTable, ICloneable
  {
    /// <summary>
    /// The start position of the RTF code associated with this table
    /// </summary>
    internal int CharPosition;
    /// <summary>
    /// The end position of the RTF code associated with this table
    /// </summary>
    internal int endPos;
    /// <summary>
    /// Chooses the HTML or RTF branch in layout, padding, border and span code. It is fixed at
    /// construction, and Clone passes it on to the new table.
    /// </summary>
    readonly bool m_isHtmlTable;

    /// <summary>
    /// When set, the next ComputePadding on an HTML table pushes CellPadding into cells without
    /// their own padding and then clears this flag, so the copy happens once per request.
    /// </summary>
    internal bool m_bUpdateCellPadding;
    /// <summary>
    /// UpdateBordersForCell does nothing unless this is set. It is not cleared there, so every
    /// later call copies the borders again.
    /// </summary>
    internal bool updateBorderForCells;
    /// <summary>
    /// Set by ComputeRowColSpans so that RTF spans are derived only once. Resetting it to false
    /// forces the spans to be rebuilt from scratch on the next call.
    /// </summary>
    internal bool m_bRowColSpanComputed;
    /// <summary>
    /// Copied by Clone; this class does not otherwise read it.
    /// </summary>
    internal bool NeedsReLayout;

    /// <summary>
    /// In ComputeCellWidthsForRTFTables, this makes the table width equal the sum of the fixed cell
    /// widths and keeps cell border widths inside the cell widths instead of subtracting them.
    /// </summary>
    internal bool isDesignTime;

    /// <summary>
    /// Cell positions given as row and column indexes. DoRowSpans treats each entry as the top cell
    /// of a vertical merge.
    /// </summary>
    internal sealed class CellPositionList : List<CellPosition>, ICloneable
    {
      public CellPositionList()
      {
      }

      private CellPositionList(IEnumerable<CellPosition> items)
          : base(items)
      {
      }

      /// <summary>
      /// Returns the largest RowIndex among entries in column colIndex that lie strictly above
      /// curRowIndex, or -1 if there is none. For entries (0,2), (3,2) and (5,1), GetRowIndex(4,2)
      /// gives 3 and GetRowIndex(0,2) gives -1.
      /// </summary>
      internal int GetRowIndex(int curRowIndex, int colIndex)
      {
        int maxIndex = -1;
        foreach (CellPosition pair in this)
        {
          if (pair.ColIndex == colIndex && pair.RowIndex < curRowIndex)
          {
            if (pair.RowIndex > maxIndex)
            {
              maxIndex = pair.RowIndex;
            }
          }
        }

        if (maxIndex == curRowIndex)
        {
          return -1;
        }
        return maxIndex;
      }

      /// <summary>
      /// CellPosition is a struct, so the new list holds its own copies of the entries, and changes
      /// to either list do not affect the other.
      /// </summary>
      public object Clone()
      {
        return new CellPositionList(this);
      }
    }

    /// <summary>
    /// Immutable row and column pair used as an entry in CellPositionList.
    /// </summary>
    internal struct CellPosition
    {
      public readonly int RowIndex;
      public readonly int ColIndex;

      internal CellPosition(int rowIndex, int colIndex)
      {
        RowIndex = rowIndex;
        ColIndex = colIndex;
      }
    }

    /// <summary>
    /// Backing store for CellPositions. DoRowSpans reads it in list order, and Clone copies it.
    /// </summary>
    private CellPositionList m_mrcl = new CellPositionList();

    /// <summary>
    /// Values compared against Justification in the HTML branch of SetWidthAndLocation.
    /// </summary>
    internal const int TROWJUST_LEFT = 0;
    internal const int TROWJUST_RIGHT = 1;
    internal const int TROWJUST_CENTER = 2;

    /// <summary>
    /// Each group of side constants uses 0 to 3 for top, bottom, left and right; the row-border
    /// group adds 4 and 5 for the inner horizontal and vertical lines.
    /// </summary>
    internal const int TCELLBORDER_TOP = 0;
    internal const int TCELLBORDER_BOTTOM = 1;
    internal const int TCELLBORDER_LEFT = 2;
    internal const int TCELLBORDER_RIGHT = 3;

    internal const int TROWBORDER_TOP = 0;
    internal const int TROWBORDER_BOTTOM = 1;
    internal const int TROWBORDER_LEFT = 2;
    internal const int TROWBORDER_RIGHT = 3;
    internal const int TROWBORDER_HORZ = 4;
    internal const int TROWBORDER_VERT = 5;

    /// <summary>
    /// Twelve fill-pattern codes, 0 to 11; the second six are the dark forms of the first six.
    /// </summary>
    internal const int TCELLPATTERN_HORIZ = 0;
    internal const int TCELLPATTERN_VERT = 1;
    internal const int TCELLPATTERN_FDIAG = 2;
    internal const int TCELLPATTERN_BDIAG = 3;
    internal const int TCELLPATTERN_CROSS = 4;
    internal const int TCELLPATTERN_DCROSS = 5;
    internal const int TCELLPATTERN_DARKHORZ = 6;
    internal const int TCELLPATTERN_DARKVERT = 7;
    internal const int TCELLPATTERN_DARKFDIAG = 8;
    internal const int TCELLPATTERN_DARKBDIAG = 9;
    internal const int TCELLPATTERN_DARKCROSS = 10;
    internal const int TCELLPATTERN_DARKDCROSS = 11;

    /// <summary>
    /// Vertical alignment codes: 0 to 2 are top, center and bottom, and 3 to 7 are the text-flow
    /// variants named in the suffixes.
    /// </summary>
    internal const int TCELLVERTALIGN_TOP = 0;
    internal const int TCELLVERTALIGN_CENTER = 1;
    internal const int TCELLVERTALIGN_BOTTOM = 2;
    internal const int TCELLVERTALIGN_LRTB = 3;
    internal const int TCELLVERTALIGN_RLTB = 4;
    internal const int TCELLVERTALIGN_LRBT = 5;
    internal const int TCELLVERTALIGN_LRTBV = 6;
    internal const int TCELLVERTALIGN_RLTBV = 7;

    internal const int TCELLPAD_TOP = 0;
    internal const int TCELLPAD_BOTTOM = 1;
    internal const int TCELLPAD_LEFT = 2;
    internal const int TCELLPAD_RIGHT = 3;

    internal const int TCELLPADU_TOP = 0;
    internal const int TCELLPADU_BOTTOM = 1;
    internal const int TCELLPADU_LEFT = 2;
    internal const int TCELLPADU_RIGHT = 3;

    internal const int TROWPAD_TOP = 0;
    internal const int TROWPAD_BOTTOM = 1;
    internal const int TROWPAD_LEFT = 2;
    internal const int TROWPAD_RIGHT = 3;

    internal const int TROWPADU_TOP = 0;
    internal const int TROWPADU_BOTTOM = 1;
    internal const int TROWPADU_LEFT = 2;
    internal const int TROWPADU_RIGHT = 3;

    internal const int TCELLSPACING_TOP = 0;
    internal const int TCELLSPACING_BOTTOM = 1;
    internal const int TCELLSPACING_LEFT = 2;
    internal const int TCELLSPACING_RIGHT = 3;

    internal const int TCELLSPACINGU_TOP = 0;
    internal const int TCELLSPACINGU_BOTTOM = 1;
    internal const int TCELLSPACINGU_LEFT = 2;
    internal const int TCELLSPACINGU_RIGHT = 3;

    /// <summary>
    /// Marker codes numbered in nesting order: table start 1, row start 2, cell start 3, cell end
    /// 4, row end 5, table end 6.
    /// </summary>
    internal const int TABLESTART = 1;
    internal const int TABLEEND = 6;
    internal const int TABLECELLSTART = 3;
    internal const int TABLECELLEND = 4;
    internal const int TABLEROWSTART = 2;
    internal const int TABLEROWEND = 5;

    /// <summary>
    /// Compared against TROWJUST_* in SetWidthAndLocation. The default of 6 matches no case, so a
    /// table that keeps it also keeps its Location.
    /// </summary>
    internal byte Justification = 6;

    /// <summary>
    /// Optional width limit. When it converts to a positive number of inches, both cell-width
    /// methods use it instead of the width passed in, but never more than that width.
    /// SetWidthAndLocation stores the RTF row's real width here in twips.
    /// </summary>
    GrapeCity.QuaveRen.Document.Section.NumericUnit realWidth = new GrapeCity.QuaveRen.Document.Section.NumericUnit();

    /// <summary>
    /// HTML tables start with 0.01 inch of cell padding and spacing, and RTF tables with zero. Both
    /// sets of units are inches, so the CalculateValue calls elsewhere return them unchanged.
    /// </summary>
    internal ReportTable(bool isHtmlTable) : base(Core.Document.DeviceInfo.Default)
    {            
      m_isHtmlTable = isHtmlTable;
      FixedWidth = false;
      // NullTableRender is the default renderer. Render falls back to drawing rows and borders
      // itself whenever TableRender returns false.
      TableRender = new NullTableRender();
      m_BorderWidth = new BorderWidths();
      CalculateOutsideBorder = true;
      Attributes = new TableAttributes();
      realWidth = new GrapeCity.QuaveRen.Document.Section.NumericUnit();

      if (m_isHtmlTable)
      {
        CellPadding = 0.01f;
        CellSpacing = 0.01f;
      }
      else
      {
        CellSpacing = 0f;
        CellPadding = 0f;
      }

      Attributes.CellPadding.Type = Core.Document.JaldaFen.Table.UnitType.Inch;
      Attributes.CellSpacing.Type = Core.Document.JaldaFen.Table.UnitType.Inch;            

    }

    internal ReportTable() : this(false)
    {
    }

    /// <summary>
    /// A true result from TableRender means the renderer drew the whole table, so rows and border
    /// lines are skipped. Only a GraphicsRenderContext2 context gets border lines, because drawing
    /// them needs its Graphics and Offset.
    /// </summary>
    internal virtual void Render(IRenderContext context)
    {
      if (TableRender != null)
      {
        if (TableRender.TableRender(this, context))
          return;
      }

      foreach (SplitTableRow r in Rows)
      {
        // Hidden rows, for example rows that are not visible after splitting, are neither drawn
        // nor measured here.
        if (!r.Visible)
          continue;

        r.Render(context);
      }

      var ctx = context as GraphicsRenderContext2;

      if (ctx == null)
        return;

      RenderBorderLines(BorderLines, ctx.Graphics, ctx.Offset);
    }

    /// <summary>
    /// Border line coordinates and thickness are in inches. Each point gets the offset added, and
    /// the result is scaled by DpiX or DpiY into device units. Example: X = 1.5 in, offset 0.25 in
    /// at 96 DPI gives (1.5 + 0.25) × 96 = 168. Each entry must be a BorderLine; anything else
    /// becomes null through the as cast and throws on first use.
    /// </summary>
    private static void RenderBorderLines(System.Collections.ArrayList borderLines, System.Drawing.Graphics graphics, PointF offset)
    {
      float scalerHorz = graphics.DpiX;
      float scalerVert = graphics.DpiY;
      PointF startPoint = PointF.Empty;
      PointF endPoint = PointF.Empty;
      Pen pen = new Pen(System.Drawing.Color.Black);
      // Square caps extend each segment by half the pen width past its ends, so lines that meet at
      // a corner overlap instead of leaving a notch.
      pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
      // The caller's smoothing mode is saved here and restored after drawing, so the HighQuality
      // setting does not leak into later drawing.
      var smoothingMode = graphics.SmoothingMode;
      graphics.SmoothingMode = SmoothingMode.HighQuality;
      int clinesLength = borderLines.Count;
      for (int index = 0; index < clinesLength; index++)
      {
        Core.Document.Utility.BorderLine currline = borderLines[index] as Core.Document.Utility.BorderLine;
        startPoint.X = currline.StartPoint.X * scalerHorz;
        startPoint.Y = currline.StartPoint.Y * scalerVert;

        startPoint.X += offset.X * scalerHorz;
        startPoint.Y += offset.Y * scalerVert;

        endPoint.X = currline.EndPoint.X * scalerHorz;
        endPoint.Y = currline.EndPoint.Y * scalerVert;

        endPoint.X += offset.X * scalerHorz;
        endPoint.Y += offset.Y * scalerVert;

        pen.Color = currline.Color;
        // Thickness is scaled by the horizontal DPI only, so a 0.02 in line at 96 DPI is 1.92
        // units wide whether it runs across or down.
        pen.Width = currline.Thickness * scalerHorz;
        pen.DashStyle = GdiConversions.ToGdi(currline.Style);

        graphics.DrawLine(pen, startPoint, endPoint);
      }

      pen.Dispose();
      graphics.SmoothingMode = smoothingMode;
    }

    /// <summary>
    /// Clears the split state of every row after index counter, so those rows are laid out again as
    /// unsplit. The row at counter keeps its state, and a counter at or beyond the row count does
    /// nothing.
    /// </summary>
    internal void ResetComingRows(int counter)
    {
      int numRows = Rows.Count;
      if (counter >= numRows)
        return;
      for (var index = counter + 1; index < numRows; index++)
      {
        for (var j = 1; j < numRows; j++)
        {
          ((SplitTableRow)Rows[index]).hasSplit = false;
          ((SplitTableRow)Rows[index]).splitCounter = 0;
        }
      }

    }

    /// <summary>
    /// Places the table and sets its width in inches, then sizes the cells. RTF rows carry twips,
    /// so each value is divided by 1440. Example: preferred width 8640 twips gives 6 in. With 5 in
    /// of content, that is capped to 5. Borders of 0.02 in on each side leave 4.96, and Location.X
    /// = 0.5 leaves a table width of 4.46. The cells are then sized against 5 − 0.5 = 4.5.
    /// </summary>
    internal void SetWidthAndLocation(SplitTableRow row, float totalContentWidth)
    {
      if (!IsHTMLTable)
      {
        Location = new System.Drawing.PointF(row.TableRowInfo.m_trowX / 1440f, row.TableRowInfo.m_trowY / 1440f);

        // The Y from m_trowY is kept, but X is replaced by the row's left offset. A negative
        // offset is clamped to zero just below.
        Location = new System.Drawing.PointF(row.TableRowInfo.m_leftOffset / 1440f, Location.Y);

        if (Location.X <= 0)
          Location = new System.Drawing.PointF(0, Location.Y);

        float totalWidth = 0.0f;
        // A realWidth of -1 means the row has none, so RealWidth keeps its previous value.
        if (row.TableRowInfo.realWidth != -1.0f)
        {
          RealWidth.Type = Core.Document.JaldaFen.Table.UnitType.Twips;
          RealWidth.Value = row.TableRowInfo.realWidth;
        }

        totalWidth = CalculateValue(null, row.TableRowInfo.m_preferredWidth, Core.Document.JaldaFen.Table.UnitType.Twips);

        TableLayout = Core.Document.JaldaFen.Table.TableLayoutType.Fixed;
        if (totalWidth >= totalContentWidth)
          totalWidth = totalContentWidth;

        totalWidth -= ((row.BorderWidth.Left + row.BorderWidth.Right));


        Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;
        Attributes.Width.Value = totalWidth - Location.X;

        ComputeCellWidthsForRTFTables(totalContentWidth - Location.X);
      }
      else
      { 
        // HTML width: a width of zero or less switches the table to auto layout and sizes the
        // cells against zero. A width beyond the content area is clamped to the content width
        // minus the outer borders. Any other width just loses the outer borders.
        float width = CalculateValue(null, Attributes.Width.Value, Core.Document.JaldaFen.Table.UnitType.Inch);
        Attributes.Width.Type = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.Inch;
        float outerBorder = BorderWidth.Left + BorderWidth.Right;
        if (width <= 0)
        {
          TableLayout = Core.Document.JaldaFen.Table.TableLayoutType.Auto;
          width = 0;
          ComputeCellWidthsForHtmlTables(width);
        }
        else if (width >= totalContentWidth)
        {
          width = totalContentWidth - outerBorder;
          ComputeCellWidthsForHtmlTables(width);
        }
        else
        {
          width -= outerBorder;
          ComputeCellWidthsForHtmlTables(width);
        }

        // The width is read back because ComputeCellWidthsForHtmlTables has just rewritten
        // Attributes.Width with the space left after cell borders.
        width = CalculateValue(null, Attributes.Width.Value, Core.Document.JaldaFen.Table.UnitType.Inch);
        float usedWidth = width;
        switch (Justification)
        {
          case TROWJUST_LEFT:
            break;
          case TROWJUST_RIGHT:
            // usedWidth adds the outer borders and the current Bounds.Width to the cell-based
            // width before the leftover against totalContentWidth is taken. TROWJUST_LEFT and
            // unmatched values leave Location unchanged.
            usedWidth += (BorderWidth.Left + BorderWidth.Right + Bounds.Width);
            Location = new PointF(((totalContentWidth - usedWidth) / 2), Location.Y);
            break;
          case TROWJUST_CENTER:
            usedWidth += (BorderWidth.Left + BorderWidth.Right + Bounds.Width);
            Location = new PointF((totalContentWidth - usedWidth), Location.Y);
            break;
        }
      }

    }


    /// <summary>
    /// Fills in cell padding after rows are built. It does nothing for a table without rows, and
    /// for HTML tables it acts only once per m_bUpdateCellPadding request.
    /// </summary>
    internal void ComputePadding()
    {
      if (Rows.Count <= 0)
        return;

      if (IsHTMLTable)
      {
        if (m_bUpdateCellPadding)
        {
          foreach (SplitTableRow tr in Rows)
          {
            foreach (ReportTableCell td in tr.Cells)
            {
              // Cells with their own HTML padding are left alone. All other cells take the uniform
              // table padding and are marked as matching the table.
              if (!td.HasOwnPadding)
              {
                td.Attributes.Padding.Value = CellPadding;
                td.Attributes.Padding.SameAsWholeTable = true;
              }

            }
          }

          m_bUpdateCellPadding = false;
        }
      }
      else
      {
        // Finds the first visible row. If no row is visible, the loop ends with row set to the
        // last row, so that row's padding is used.
        var NoOfRows = Rows.Count;
        SplitTableRow row = null;
        for (var rowIndex = 0; rowIndex < NoOfRows; ++rowIndex)
        {
          row = (SplitTableRow)Rows[rowIndex];
          if (row.Visible)
            break;
        }

        if (row == null)
          return;

        Attributes.CellPadding.Top.Value = row.CellPadding.Top.Value;
        Attributes.CellPadding.Bottom.Value = row.CellPadding.Bottom.Value;
        Attributes.CellPadding.Left.Value = row.CellPadding.Left.Value;
        Attributes.CellPadding.Right.Value = row.CellPadding.Right.Value;

        // The table keeps half of the row's spacing value. Example: a row spacing of 0.1 gives
        // 0.05.
        Attributes.CellSpacing.Value = row.CellSpacing.Value / 2;

        foreach (SplitTableRow tr in Rows)
        {
          foreach (ReportTableCell td in tr.Cells)
          {
            //a negative padding was not set explicitly, so it takes the table's cell padding values.
            if (td.Attributes.Padding.Top.Value < 0.0f)
              td.Attributes.Padding.Top.Value = Attributes.CellPadding.Top.Value;

            if (td.Attributes.Padding.Right.Value < 0.0f)
              td.Attributes.Padding.Right.Value = Attributes.CellPadding.Right.Value;

            if (td.Attributes.Padding.Bottom.Value < 0.0f)
              td.Attributes.Padding.Bottom.Value = Attributes.CellPadding.Bottom.Value;

            if (td.Attributes.Padding.Left.Value < 0.0f)
              td.Attributes.Padding.Left.Value = Attributes.CellPadding.Left.Value;

            float paddingTop = td.Attributes.Padding.Top.Value;
            float paddingBottom = td.Attributes.Padding.Bottom.Value;
            float paddingLeft = td.Attributes.Padding.Left.Value;
            float paddingRight = td.Attributes.Padding.Right.Value;

            //if all the padding values are equal we set SameAsWholeTable to true.
            if ((paddingTop == paddingBottom) && (paddingTop == paddingLeft) && (paddingTop == paddingRight))
              td.Attributes.Padding.SameAsWholeTable = true;

          }
        }
      }

    }

    /// <summary>
    /// HTML tables only: every row receives the table's border, spacing and padding, whatever its
    /// visibility. RTF rows keep their own values.
    /// </summary>
    internal void UpdateRowsForHTMLTables()
    {
      if (IsHTMLTable)
      {
        foreach (SplitTableRow row in Rows)
        {
          this.Attributes.Border.CopyTo(row.Border);
          row.CellSpacing = Attributes.CellSpacing;
          row.CellPadding = Attributes.CellPadding;
        }
      }
    }

    /// <summary>
    /// Returns the visible cell with the most lines, the first one on ties. If no visible cell has
    /// any lines, cell 0 is returned even when it is hidden. It returns null only for a null row or
    /// a row without cells. The local named rowIndex holds a cell index.
    /// </summary>
    internal static ReportTableCell GetCellWithMaxLines(SplitTableRow row)
    {
      int rowIndex = 0;

      if (row == null)
        return null;

      int cellsCount = row.Cells.Count;
      if (cellsCount <= 0)
        return null;

      int maxLineCount = 0;
      for (var index = 0; index < cellsCount; index++)
      {
        ReportTableCell cell = (ReportTableCell)row.Cells[index];
        if (cell.Visible && cell.Lines.Count > maxLineCount)
        {
          maxLineCount = cell.Lines.Count;
          rowIndex = index;
        }
      }

      return (ReportTableCell)row.Cells[rowIndex];

    }


    /// <summary>
    /// Copies the table border onto each cell in visible rows whose ShouldUpdateBorder is set. It
    /// runs only for HTML tables with updateBorderForCells set.
    /// </summary>
    internal void UpdateBordersForCell()
    {
      if (!IsHTMLTable)
        return;

      if (!updateBorderForCells)
        return;

      int rowCount = Rows.Count;

      for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
      {
        SplitTableRow row = (SplitTableRow)Rows[rowIndex];

        if (row.Visible)
        {
          int cellCount = row.Cells.Count;

          for (var cellIndex = 0; cellIndex < cellCount; cellIndex++)
          {
            ReportTableCell cell = (ReportTableCell)row.Cells[cellIndex];

            if (cell.ShouldUpdateBorder)
              Attributes.Border.CopyTo(cell.Attributes.Border);
          }
        }
      }

    }

    /// <summary>
    /// An xWidth of -1 makes FindTableCellAt use the plain cell index. Indexes out of range give
    /// null.
    /// </summary>
    internal ReportTableCell GetCellAt(int rowIndex, int colIndex)
    {
      return FindTableCellAt(rowIndex, colIndex, -1);
    }


    /// <summary>
    /// Picks a layout row from the largest RowSpan in the row. With no spanning cell, the row index
    /// is used as is. Otherwise the result is spanCount − 1 regardless of rowIndex: a cell with
    /// RowSpan 3 in row 4 gives layoutRowIndex 2.
    /// </summary>
    internal LayoutRow GetLayoutRow(int rowIndex, out int layoutRowIndex)
    {
      SplitTableRow row = (SplitTableRow) Rows[rowIndex];

      int cellsCount = row.Cells.Count;
      int spanCount = 1;

      for (int index = 0; index < cellsCount; index++)
      {
        ReportTableCell cell = (ReportTableCell) row.Cells[index];

        if (cell.Attributes.RowSpan > spanCount)
          spanCount = cell.Attributes.RowSpan;
      }

      layoutRowIndex = (spanCount == 1) ? rowIndex : (spanCount - 1);
      LayoutRow layoutRow = LayoutRows[layoutRowIndex];
      return layoutRow;
    }

    /// <summary>
    /// Converts percentage widths to inches row by row. The fixed widths are summed, and the
    /// remainder is shared in proportion to each cell's percentage. Example: 6 in available, 2 in
    /// fixed, cells at 30 and 70 percent get 4 × 30/100 = 1.2 and 2.8. Processing stops at the
    /// first row with no cells. When nothing remains after the fixed cells, percent cells are left
    /// unconverted.
    /// </summary>
    internal void UpdateCellWidthsForTable(float totalTableWidth)
    {
      int rowsCount = Rows.Count;

      float availableWidth = CalculateValue(null, realWidth.Value, realWidth.Type);
      if (availableWidth <= 0)
        availableWidth = totalTableWidth;
      else if (availableWidth > totalTableWidth)
        availableWidth = totalTableWidth;

      for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
      {
        SplitTableRow row = (SplitTableRow) Rows[rowIndex];

        if (row == null || row.Cells.Count == 0)
          break;
        int numColumns = row.Cells.Count;

        float totalColWidthFixed = 0.0f;
        float totalColWidthPercent = 0.0f;
        for (var colIndex = 0; colIndex < numColumns; colIndex++)
        {
          ReportTableCell cellInfo = (ReportTableCell) row.Cells[colIndex];

          if (cellInfo.Attributes.Width.Type == GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.RelativePercent)
            totalColWidthPercent += cellInfo.Attributes.Width.Value;
          else
            totalColWidthFixed += cellInfo.Attributes.Width.Value;
        }

        float refContentWidth;
        // A zero RealWidth means no explicit width, so the capped available width is used instead.
        if (0.0d == RealWidth.Value)
          refContentWidth = availableWidth;
        else
          refContentWidth = (float) RealWidth.Value;

        refContentWidth = refContentWidth - totalColWidthFixed;

        if (refContentWidth > 0)
        {
          for (var colIndex = 0; colIndex < numColumns; colIndex++)
          {
            ReportTableCell cellAttr = (ReportTableCell) row.Cells[colIndex];
            if (cellAttr.Attributes.Width.Type == GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.RelativePercent)
            {
              cellAttr.Attributes.Width.Type = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.Inch;
              if (totalColWidthPercent != 0.0f)
                cellAttr.Attributes.Width.Value = refContentWidth * cellAttr.Attributes.Width.Value / totalColWidthPercent;
            }
            else
              totalColWidthFixed += cellAttr.Attributes.Width.Value;
          }
        }
      }
    }

    internal GrapeCity.QuaveRen.Document.Section.NumericUnit RealWidth
    {
      get { return realWidth; }
      set { realWidth = value; }
    }


    /// <summary>
    /// Debug text listing the table's character positions and each ReportTableCell's start and end
    /// positions. Cells of other types are skipped.
    /// </summary>
    internal string PrintCpAndEndP()
    {
      StringBuilder strDebug = new StringBuilder();
      strDebug.AppendFormat("table->cp:{0} endPos: {1}", CharPosition, endPos.ToString() + "\r\n\t");
      for (int row = 0; row < Rows.Count; row++)
      {
        for (int cell = 0; cell < ((SplitTableRow)Rows[row]).Cells.Count; cell++)
        {
          ReportTableCell richTextBoxCell = ((SplitTableRow)Rows[row]).Cells[cell] as ReportTableCell;
          if (null != richTextBoxCell)
          {
            strDebug.Append(string.Format(CultureInfo.InvariantCulture, "\r\ncell({0},{1})->cp:{2} endPos:{3}",
              row, cell, richTextBoxCell.CurrentPosition, richTextBoxCell.EndPosition));
          }
        }
      }
      return strDebug.ToString();
    }


    internal bool IsHTMLTable { get { return m_isHtmlTable; } }

    internal CellPositionList CellPositions
    {
      get { return m_mrcl; }
      set { m_mrcl = value; }
    }
    private BorderWidths m_BorderWidth;
    internal BorderWidths BorderWidth
    {
      get
      {
        return m_BorderWidth;
      }
      set
      {
        m_BorderWidth = value;
      }
    }


    /// <summary>
    /// Typed row access; the index is passed straight to Rows.
    /// </summary>
    internal SplitTableRow this[int index]
    {
      get { return (SplitTableRow)Rows[index]; }
    }

    /// <summary>
    /// Debug text listing each cell's RowSpan, ColSpan and visibility, row by row.
    /// </summary>
    internal string PrintRowColSpans()
    {
      StringBuilder strDebug = new StringBuilder();
      for (int row = 0; row < Rows.Count; row++)
      {
        for (int cell = 0; cell < ((SplitTableRow)Rows[row]).Cells.Count; cell++)
        {
          ITableCell richTextBoxCell = ((SplitTableRow)Rows[row]).Cells[cell];
          strDebug.Append(string.Format(CultureInfo.InvariantCulture, "\r\ncell({0},{1}):RowSpan:{2} ColSpan:{3} Visible:{4}",
              row, cell, richTextBoxCell.Attributes.RowSpan, richTextBoxCell.Attributes.ColSpan, richTextBoxCell.Visible));
        }
      }
      return strDebug.ToString();
    }


    /// <summary>
    /// Resets every span to 1 before DoRowSpans runs, because DoRowSpans increments RowSpan and
    /// would otherwise build on stale counts.
    /// </summary>
    private void ResetRowSpans()
    {
      int rowsCount = Rows.Count;
      for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
      {
        int cellsCount = Rows[rowIndex].Cells.Count;
        for (int cellIndex = 0; cellIndex < cellsCount; cellIndex++)
          Rows[rowIndex].Cells[cellIndex].Attributes.RowSpan = 1;
      }
    }

    private void ResetColSpans()
    {
      int rowsCount = Rows.Count;
      for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
      {
        int cellsCount = Rows[rowIndex].Cells.Count;
        for (int cellIndex = 0; cellIndex < cellsCount; cellIndex++)
          Rows[rowIndex].Cells[cellIndex].Attributes.ColSpan = 1;
      }
    }

    /// <summary>
    /// Derives ColSpan from cell right edges (xWidth). All distinct edges in the table are sorted
    /// into a column grid, and each cell spans the grid edges it passes since the end of the
    /// previous cell. Example: edges [1440, 2880, 4320]; a row whose cells end at 2880 and 4320
    /// gets ColSpan 2, then 1. Cells marked RowSpan -1 by DoRowSpans still use up columns, but they
    /// are hidden and reset to spans of 1.
    /// </summary>
    private void DoColSpans()
    {
      int numRows = Rows.Count;
      ArrayList xWidths = new ArrayList();
      for (int rowIndex = 0; rowIndex < numRows; rowIndex++)
      {
        SplitTableRow row = (SplitTableRow)Rows[rowIndex];
        foreach (ReportTableCell cell in row.Cells)
        {
          // Each right edge is kept once; xWidths holds boxed ints, so Contains compares by value.
          if (xWidths.Contains(cell.TableCellInfo.xWidth))
            continue;
          xWidths.Add(cell.TableCellInfo.xWidth);
        }
      }

      IComparer comparer = new IntComparer();
      xWidths.Sort(comparer);

      int[] xWidths_sorted = new int[xWidths.Count];
      int i = 0;
      foreach (int xWidth in xWidths)
      {
        xWidths_sorted[i] = xWidth;
        ++i;
      }

      int n = xWidths_sorted.GetLength(0);
      for (int rowIndex = 0; rowIndex < numRows; rowIndex++)
      {
        SplitTableRow row = (SplitTableRow)Rows[rowIndex];
        int numCells = row.Cells.Count;

        int numUsedCols = 0;
        for (int colIndex = 0; colIndex < numCells; colIndex++)
        {
          ReportTableCell cellAtr = (ReportTableCell)row.Cells[colIndex];
          int xWidth = cellAtr.TableCellInfo.xWidth;
          for (int k = 0; k < n; k++)
          {
            // A zero edge is not a column boundary and is skipped.
            if (0 == xWidths_sorted[k])
              continue;
            if (xWidths_sorted[k] >= xWidth)
            {
              int numColSpan = 0;
              // An edge past the cell's end means the cell stops inside column k, so k itself is
              // not counted. An exact match counts k and advances it.
              if (xWidths_sorted[k] > xWidth)
              {
                if (cellAtr.Attributes.RowSpan != -1)
                  cellAtr.Attributes.ColSpan = k - numUsedCols;
                else
                  numColSpan = k - numUsedCols;
              }
              else
              {
                if (cellAtr.Attributes.RowSpan != -1)
                  cellAtr.Attributes.ColSpan = ++k - numUsedCols;
                else
                  numColSpan = ++k - numUsedCols;
              }

              if (cellAtr.Attributes.RowSpan != -1)
              {
                numUsedCols += cellAtr.Attributes.ColSpan;
                break;
              }
              numUsedCols += numColSpan;
              cellAtr.Visible = false;
              cellAtr.Attributes.RowSpan = 1;
              cellAtr.Attributes.ColSpan = 1;
              break;
            }
          }
        }
      }
    }


    /// <summary>
    /// Builds vertical merges. Starting below each CellPositions entry, every lower row is searched
    /// for the first cell whose right edge reaches the start cell's edge. Each such cell flagged
    /// bVMerge adds one to the start cell's RowSpan, is marked -1 and hidden. The walk stops at the
    /// first row without one. Example: a start at row 1 with merged cells in rows 2 and 3 but not 4
    /// gets RowSpan 3.
    /// </summary>
    private void DoRowSpans()
    {
      int noOfRowSpanCells = CellPositions.Count;
      for (int index = 0; index < noOfRowSpanCells; index++)
      {
        CellPosition mrc = CellPositions[index];

        int xWidth = ((ReportTableCell)((SplitTableRow)Rows[mrc.RowIndex]).Cells[mrc.ColIndex]).TableCellInfo.xWidth;
        int numRows = Rows.Count;
        for (int rowIndex = mrc.RowIndex + 1; rowIndex < numRows; rowIndex++)
        {
          ReportTableCell cell = FindTableCellAt(rowIndex, mrc.ColIndex, xWidth);
          if (null != cell && cell.TableCellInfo.bVMerge)
          {
            ((SplitTableRow)Rows[mrc.RowIndex]).Cells[mrc.ColIndex].Attributes.RowSpan++;
            cell.Attributes.RowSpan = -1;
            cell.Visible = false;
          }
          else
            break;
        }
      }
    }

    /// <summary>
    /// With xWidth -1, returns the cell at colIndex. Otherwise it returns the first cell whose
    /// right edge is at or beyond xWidth. In both cases colIndex must be a valid index in that row,
    /// or null is returned.
    /// </summary>
    private ReportTableCell FindTableCellAt(int rowIndex, int colIndex, int xWidth)
    {
      if (rowIndex >= Rows.Count)
        return null;

      int noOfCells = ((SplitTableRow)Rows[rowIndex]).Cells.Count;
      if (colIndex < 0 || colIndex >= noOfCells)
        return null;

      if (xWidth == -1)
      {
        return (ReportTableCell)((SplitTableRow)Rows[rowIndex]).Cells[colIndex];
      }

      SplitTableRow checkRow = (SplitTableRow)Rows[rowIndex];
      noOfCells = checkRow.Cells.Count;
      for (int cell = 0; cell < noOfCells; cell++)
      {
        ReportTableCell cellAt = (ReportTableCell)checkRow.Cells[cell];
        if (cellAt.TableCellInfo.xWidth >= xWidth)
        {
          return cellAt;
        }
      }
      return null;
    }

    /// <summary>
    /// The order matters. Row spans are reset and derived first so that the RowSpan -1 markers
    /// exist when DoColSpans runs. Column spans are reset only after that. HTML tables only get the
    /// flag set.
    /// </summary>
    internal void ComputeRowColSpans()
    {
      if (!IsHTMLTable)
      {
        if (m_bRowColSpanComputed)
          return;

        ResetRowSpans();
        DoRowSpans();
        ResetColSpans();
        DoColSpans();
      }
      m_bRowColSpanComputed = true;
    }

    /// <summary>
    /// Returns a new row holding clones of the row's cells. It never returns null: an index out of
    /// range or a null row gives an empty row. Only clones that are ReportTableCell are kept, and
    /// no row-level properties are copied.
    /// </summary>
    internal SplitTableRow GetRowAt(int rowIndex)
    {
      SplitTableRow row = new SplitTableRow();
      int rowCount = Rows.Count;

      if (rowIndex < 0 || rowIndex >= rowCount)
        return row;

      SplitTableRow rr = (SplitTableRow)Rows[rowIndex];
      if (rr == null)
        return row;

      int cellCount = rr.Cells.Count;

      for (int index = 0; index < cellCount; index++)
      {
        ReportTableCell cl = rr.Cells[index].Clone() as ReportTableCell;

        if (cl != null)
          row.Cells.Add(cl);
      }

      return row;
    }

    /// <summary>
    /// BorderLines, CellPositions, Rows and Columns are copied through their Clone methods. The
    /// other members are assigned directly, so members of reference type are shared with the source
    /// table. The constructor's padding and spacing defaults are overwritten when Attributes is
    /// assigned.
    /// </summary>
    public object Clone()
    {
      ReportTable newTable = new ReportTable(m_isHtmlTable);

      newTable.Attributes = Attributes;
      newTable.Border = Border;
      newTable.BorderLines = (ArrayList)BorderLines.Clone();
      newTable.BorderWidth = BorderWidth;
      newTable.CharPosition = CharPosition;
      newTable.CellPositions = (CellPositionList)CellPositions.Clone();
      newTable.Rows = Rows.Clone();
      newTable.Columns = Columns.Clone();
      newTable.Justification = Justification;
      newTable.Location = Location;
      newTable.CalculateOutsideBorder = CalculateOutsideBorder;
      newTable.Summary = Summary;
      newTable.Tag = Tag;
      newTable.endPos = endPos;
      newTable.isDesignTime = isDesignTime;
      newTable.m_bRowColSpanComputed = m_bRowColSpanComputed;
      newTable.m_bUpdateCellPadding = m_bUpdateCellPadding;
      newTable.NeedsReLayout = NeedsReLayout;
      newTable.RealWidth = RealWidth;
      newTable.updateBorderForCells = updateBorderForCells;
      newTable.TableRender = TableRender;
      newTable.TableLayout = TableLayout;

      ClonePrivateTo(newTable);
      return newTable;
    }

    #region Compute widths for HTML cells

    /// <summary>
    /// Sizes HTML cells from the visible row with the most cells (the first on ties). Reference
    /// cells get a border-inclusive width and a flag: -3 for no width unit, -1 for zero, otherwise
    /// fixed. Leftover space goes to zero-width columns, no-unit columns shrink to fit, or all
    /// columns share equally. Every visible row then applies these widths by cell index. This stays
    /// in range because no visible row has more cells than the reference row.
    /// </summary>
    internal bool ComputeCellWidthsForHtmlTables(float totalTableWidth)
    {
      int totalRows = Rows.Count;
      if (totalRows <= 0)
        return false;

      int numColumns = 0;
      int rowWithMaxColumns = 0;

      // GetRowWithMaximumColumns - ROW
      for (int rowIndex1 = 0; rowIndex1 < totalRows; rowIndex1++)
        if (((SplitTableRow)Rows[rowIndex1]).Visible && ((SplitTableRow)Rows[rowIndex1]).Cells.Count > numColumns)
        {
          rowWithMaxColumns = rowIndex1;
          numColumns = ((SplitTableRow)Rows[rowIndex1]).Cells.Count;
        }

      SplitTableRow row = (SplitTableRow)Rows[rowWithMaxColumns];
      if (row == null)
        return false;

      ReportTableCell cell;

      float availableWidth;

      availableWidth = CalculateValue(null, realWidth.Value, realWidth.Type);

      if (availableWidth <= 0)
        availableWidth = totalTableWidth;
      else if (availableWidth > totalTableWidth)
        availableWidth = totalTableWidth;

      //cells width info
      int fixedCount = 0;
      int fixedZeroCount = 0;
      float fixedTotalWidth = 0;
      int[] colFlags = new int[numColumns];
      float[] colWidths = new float[numColumns];

      // GetFixedWidthCells - ROW
      for (int cellIndex = 0; cellIndex < numColumns; cellIndex++)
      {
        cell = (ReportTableCell)row.Cells[cellIndex];
        if (cell.Visible)
        {

          // Cell widths include both borders when both are non-negative. Negative results are
          // clamped to zero, so flag -2 cannot arise from this loop.
          float width = ReportTableCell.CalculateValue(null, cell.Attributes.Width.Value, cell.Attributes.Width.Type);

          if (cell.BorderWidth.Right >= 0 && cell.BorderWidth.Left >= 0)
            width = width + cell.BorderWidth.Right + cell.BorderWidth.Left;
          if (width < 0)
            width = 0;

          if (cell.HasNoWidthUnit)
          {
            colFlags[cellIndex] = -3;
            colWidths[cellIndex] = width;

            fixedZeroCount++;
            fixedTotalWidth += width;

          }
          else if (width == 0)
          {
            colFlags[cellIndex] = -1;
          }
          else if (width < 0)
          {
            colFlags[cellIndex] = -2;
          }
          else
          {
            if (width > 0)
            {
              colWidths[cellIndex] = width;
              fixedTotalWidth += width;
            }
            fixedCount++;
          }

        }
      }

      if (fixedCount != 0)
      {
        // Leftover space is split over the non-fixed columns, with the divisor at least 1.
        // Example: 6 in available, three columns, one fixed at 2 in: the other two get (6 − 2)/2 =
        // 2 each. When the fixed widths already fill the space, the other columns stay at zero.
        if (availableWidth > fixedTotalWidth)
        {
          int j = numColumns;
          j -= fixedCount;
          //cell zero-width check
          if (j == 0)
            j = 1;
          float width = (float)(availableWidth - fixedTotalWidth) / j;
          for (int cellIndex = 0; cellIndex < colWidths.Length; cellIndex++)
          {
            if (colWidths[cellIndex] == 0)
            {
              colWidths[cellIndex] = width;
            }
          }
        }
      }
      else if (fixedZeroCount != 0)
      {

        // Taking the minimum also narrows the table to the columns' total when they need less than
        // is available. Example: no-unit columns totalling 8 in against 6 in available are scaled
        // by 0.75.
        availableWidth = Math.Min(fixedTotalWidth, availableWidth);

        if (fixedTotalWidth > availableWidth)
        {
          float scaler = (float)(availableWidth) / fixedTotalWidth;
          for (int cellIndex = 0; cellIndex < colWidths.Length; cellIndex++)
          {
            if (colFlags[cellIndex] == -3)
            {
              colWidths[cellIndex] = colWidths[cellIndex] * scaler;
            }
          }
        }

      }
      else
      {
        //all widths have not been set. We need to calculate the widths accordingly
        for (int i = 0; i < colWidths.Length; i++)
        {
          colFlags[i] = 0;
          // No widths given at all: every column gets an equal share, for example 6 in over 3
          // columns is 2 in each.
          colWidths[i] = availableWidth / numColumns;
        }
      }
            
      totalRows = Rows.Count;

      float tw = 0;

      for (int rowIndex = 0; rowIndex < totalRows; rowIndex++)
      {
        row = (SplitTableRow)Rows[rowIndex];
        if (row.Visible)
        {
          int totalCols = row.Cells.Count;
          tw = 0;

          float len;
          for (int cellIndex = 0; cellIndex < totalCols; cellIndex++)
          {
            cell = (ReportTableCell)row.Cells[cellIndex];

            // Negative border widths count as none.
            len = cell.BorderWidth.Right + cell.BorderWidth.Left;
            if (len < 0)
              len = 0;

            if (colFlags[cellIndex] == -1)
            {
              cell.Attributes.Width.Value = 0;
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;
            }
            else if (colFlags[cellIndex] == -2)
            {
              float w = colWidths[cellIndex] - len;
              if (w < 0)
                w = 0;
              cell.Attributes.Width.Value = w;
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;

            }
            else if (colFlags[cellIndex] == -3)
            {
              if (colWidths[cellIndex] == 0)
                cell.Visible = false;

              float w = colWidths[cellIndex] - len;
              if (w < 0)
                w = 0;
              cell.Attributes.Width.Value = w;
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;

            }
            else
            {
              float w = colWidths[cellIndex] - len;
              if (w < 0)
                w = 0;
              cell.Attributes.Width.Value = w;
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;
            }

            // tw is reset for each visible row, so only the borders of the last visible row reduce
            // the table width below.
            tw += len;


            // The column width is multiplied by ColSpan after the borders come off. Example: 2 in
            // minus 0.05 in of border is 1.95, which a ColSpan of 2 turns into 3.9.
            cell.Attributes.Width.Value *= cell.Attributes.ColSpan;
          }
        }
      }
      Attributes.Width.Value = availableWidth - tw;

      return true;
    }

    #endregion

    #region Compute widths for RTF cells

    /// <summary>
    /// The RTF counterpart of the HTML sizing. Widths come from TableCellInfo.prefWidth, falling
    /// back to Attributes.Width when that is zero. No border is added, and cells count whether
    /// visible or not. Flag -1 cells are hidden here rather than kept at zero width. Outside design
    /// time, cell borders come off each width, and the table width also loses the outer borders.
    /// </summary>
    internal bool ComputeCellWidthsForRTFTables(float totalTableWidth)
    {
      var numRows = Rows.Count;
      if (numRows <= 0)
        return false;

      int numColumns = 0;
      int rowWithMaxColumns = 0;

      // GetRowWithMaximumColumns - ROW
      for (int rowIndex = 0; rowIndex < numRows; rowIndex++)
        if (((SplitTableRow)Rows[rowIndex]).Visible && ((SplitTableRow)Rows[rowIndex]).Cells.Count > numColumns)
        {
          rowWithMaxColumns = rowIndex;
          numColumns = ((SplitTableRow)Rows[rowIndex]).Cells.Count;
        }

      var row = (SplitTableRow)Rows[rowWithMaxColumns];
      if (row == null)
        return false;

      ReportTableCell cell;

      float availableWidth
          = CalculateValue(null, realWidth.Value, realWidth.Type);

      if (availableWidth <= 0)
        availableWidth = totalTableWidth;

      else if (availableWidth > totalTableWidth)
        availableWidth = totalTableWidth;


      //cells width info
      int fixedCount = 0;
      int fixedZeroCount = 0;
      float fixedTotalWidth = 0;
      var colFlags = new int[numColumns];
      var colWidths = new float[numColumns];

      // GetFixedWidthCells - ROW
      for (var cellIndex = 0; cellIndex < numColumns; cellIndex++)
      {
        cell = (ReportTableCell)row.Cells[cellIndex];

        float width = ReportTableCell.CalculateValue(null, cell.TableCellInfo.prefWidth.Value, cell.TableCellInfo.prefWidth.Type);
        if (width == 0)
          width = ReportTableCell.CalculateValue(null, cell.Attributes.Width.Value, cell.Attributes.Width.Type);

        if (cell.HasNoWidthUnit)
        {
          colFlags[cellIndex] = -3;
          colWidths[cellIndex] = width;
          fixedZeroCount++;
          fixedTotalWidth += width;
        }
        else if (width == 0)
        {
          colFlags[cellIndex] = -1;
        }
        else if (width < 0)
        {
          colFlags[cellIndex] = -2;
        }
        else
        {
          if (width > 0)
          {
            colWidths[cellIndex] = width;
            fixedTotalWidth += width;
          }
          fixedCount++;
        }
      }

      // At design time the table is exactly as wide as its fixed cells, whatever space is
      // available.
      if (isDesignTime)
      {
        availableWidth = fixedTotalWidth;
      }

      float gCorrectionFactor = -1;

      if (fixedCount != 0)
      {
        if (fixedTotalWidth != availableWidth)
        {
          // Too little room: the shortfall is split evenly over the fixed cells and added to every
          // column. Example: 5 in available, two fixed 3 in cells: a = (5 − 6)/2 = −0.5, giving
          // 2.5 each. A column at zero receives a itself.
          if (availableWidth < fixedTotalWidth)
          {
            int numOfCellsWhichRequireExpansion = fixedCount;
            float a = 0.0f;
            if (0 != numOfCellsWhichRequireExpansion)
            {
              a = (availableWidth - fixedTotalWidth) / numOfCellsWhichRequireExpansion;
            }

            if (0.0f == a)
              a = -1;

            for (var i = 0; i < colWidths.Length; i++)
            {
              if (colWidths[i] == 0)
                colWidths[i] = a;
              else
                colWidths[i] += a;
            }

          }
          else if (fixedTotalWidth < availableWidth)
            availableWidth = fixedTotalWidth;
          else if (availableWidth > fixedTotalWidth)
          {
            int i = numColumns;
            i -= fixedCount;
            //cell zero-width check
            if (i == 0)
              i = 1;
            float width = (float)(availableWidth - fixedTotalWidth) / i;
            for (int cellIndex = 0; cellIndex < colWidths.Length; cellIndex++)
            {
              if (colWidths[cellIndex] == 0)
                colWidths[cellIndex] = width;
            }
          }
        }
      }
      else if (fixedZeroCount != 0)
      {

        // No-unit columns only: they are scaled down when wider than the available space, and the
        // table narrows to their total when they need less.
        availableWidth = Math.Min(fixedTotalWidth, availableWidth);
        if (fixedTotalWidth > availableWidth)
        {
          float scaler = (availableWidth / fixedTotalWidth);
          for (int cellIndex = 0; cellIndex < colWidths.Length; cellIndex++)
          {
            if (colFlags[cellIndex] == -3)
              colWidths[cellIndex] = colWidths[cellIndex] * scaler;
          }
        }
      }
      else
      {
        //all widths have not been set. We need to calculate the widths accordingly
        for (int i = 0; i < colWidths.Length; i++)
        {
          colFlags[i] = 0;
          colWidths[i] = availableWidth / numColumns;
        }
      }

      numRows = Rows.Count;

      float totalWidth = 0;
      for (int rowIndex = 0; rowIndex < numRows; rowIndex++)
      {

        row = (SplitTableRow)Rows[rowIndex];
        if (row.Visible)
        {
          float colSpan = 0;
          numColumns = row.Cells.Count;
          totalWidth = 0;

          for (int cellIndex = 0; cellIndex < numColumns; cellIndex++)
          {
            cell = (ReportTableCell)row.Cells[cellIndex];

            float extraWidth = 0;

            if (colFlags[cellIndex] == -1)
            {
              cell.Visible = false;
              cell.Attributes.Width.Value = 0;
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;
            }
            else if (colFlags[cellIndex] == -2)
            {
              // A zero computed width hides the cell but still assigns its width.
              if (colWidths[cellIndex] == 0)
                cell.Visible = false;

              if (isDesignTime)
              {
                cell.Attributes.Width.Value = colWidths[cellIndex];
              }
              else
              {
                // Outside design time, the cell's own borders come out of its column width.
                // Example: 2.5 in with 0.02 in borders on each side gives 2.46.
                cell.Attributes.Width.Value = colWidths[cellIndex] - (cell.BorderWidth.Right + cell.BorderWidth.Left);
              }
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;

            }
            else if (colFlags[cellIndex] == -3)
            {
              if (colWidths[cellIndex] == 0)
                cell.Visible = false;

              if (isDesignTime)
              {
                cell.Attributes.Width.Value = colWidths[cellIndex];
              }
              else
              {
                cell.Attributes.Width.Value = colWidths[cellIndex] - (cell.BorderWidth.Right + cell.BorderWidth.Left);
              }
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;

            }
            else
            {
              if (isDesignTime)
              {
                cell.Attributes.Width.Value = colWidths[cellIndex];
              }
              else
              {
                cell.Attributes.Width.Value = colWidths[cellIndex] - (cell.BorderWidth.Right + cell.BorderWidth.Left);
              }
              cell.Attributes.Width.Type = Core.Document.JaldaFen.Table.UnitType.Inch;
            }

            // totalWidth is reset for each visible row, so the last visible row's borders set the
            // table width.
            totalWidth += ((cell.BorderWidth.Right + cell.BorderWidth.Left));
            if (!isDesignTime)
            {
              if (gCorrectionFactor != -1)
              {
                extraWidth = CalculateValue(null, cell.Attributes.Padding.Left.Value + cell.Attributes.Padding.Right.Value, cell.Attributes.Padding.Type);
                extraWidth *= gCorrectionFactor;
                cell.Attributes.Width.Value += extraWidth;
              }
            }

            totalWidth -= extraWidth;
            colSpan += cell.Attributes.Width.Value;
          }
        }

      }
      // A negative outer border counts as none.
      float outerBorder = BorderWidth.Left + BorderWidth.Right;
      if (outerBorder < 0)
        outerBorder = 0;

      if (isDesignTime)
      {
        Attributes.Width.Value = availableWidth;
      }
      else
      {
        Attributes.Width.Value = availableWidth - (totalWidth + outerBorder);
      }

      return true;
    }
    #endregion

    /// <summary>
    /// Converts a value to inches. Inches pass through, pixels are divided by the graphics DpiX (so
    /// graphics must not be null for them), and twips by 1440: 2880 twips is 2 in. Any other unit,
    /// such as a percentage, is returned unchanged.
    /// </summary>
    internal static float CalculateValue(Graphics graphics, float val, Core.Document.JaldaFen.Table.UnitType unitType)
    {
      switch (unitType)
      {
        case Core.Document.JaldaFen.Table.UnitType.Inch:
          return val;
        case Core.Document.JaldaFen.Table.UnitType.Pixel:
          return val / graphics.DpiX;
        case Core.Document.JaldaFen.Table.UnitType.Twips:
          return val / 1440;
        default:
          return val;
      }
    }

    public override string ToString()
    {
      return "";
    }

    /// <summary>
    /// Adds the first row's top and bottom border widths to the bounds height, ignoring negative
    /// widths. Example: 2 + 0.01 + 0.01 = 2.02. With no rows it returns only Bounds.Height.
    /// </summary>
    internal float GetHeight()
    {
      if (Rows.Count < 1)
      {
        return Bounds.Height;
      }

      float height = Bounds.Height;
      if (((SplitTableRow)Rows[0]).BorderWidth.Top >= 0)
      {
        height += ((SplitTableRow)Rows[0]).BorderWidth.Top;
      }
      if (((SplitTableRow)Rows[0]).BorderWidth.Bottom >= 0)
      {
        height += ((SplitTableRow)Rows[0]).BorderWidth.Bottom;
      }
      return height;
    }

    /// <summary>
    /// Shrinks a rectangle by four insets. RectangleF is a struct, so only the returned copy
    /// changes. Example: (0, 0, 4, 3) with insets of 0.5 on every side becomes (0.5, 0.5, 3, 2).
    /// </summary>
    internal static RectangleF OffSet(RectangleF bounds, float left, float right, float top, float bottom)
    {
      bounds.X += left;
      bounds.Width -= left + right;
      bounds.Y += top;
      bounds.Height -= top + bottom;
      return bounds;
    }

    /// <summary>
    /// Orders the boxed int edges in DoColSpans ascending. A null first argument sorts first, and
    /// any non-int value throws InvalidCastException on unboxing.
    /// </summary>
    internal class IntComparer : IComparer
    {
      #region IComparer Members

      public int Compare(object obj1, object obj2)
      {
        if (obj1 == null)
          return -1;
        int width1 = (int)obj1;
        int width2 = (int)obj2;
        if (width1 < width2)
          return -1;
        else
          return 1;
      }

      #endregion
    }
  }
}
