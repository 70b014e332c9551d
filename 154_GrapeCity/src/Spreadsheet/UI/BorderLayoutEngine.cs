using System.ComponentModel;
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Lays out cell border lines for drawing. The line layouts (DefaultLineLayout,
    /// DoubleLineLayout, SlantedLinelayout) read from it how thick the lines around a cell draw.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class BorderLayoutEngine
    {
        readonly double _zoom;

        /// <summary>
        /// zoom scales the line widths. The two flags (true/false from Styles' common border,
        /// false/false from DisplayFormat) are not read: no caller shows their meaning.
        /// </summary>
        public BorderLayoutEngine(Worksheet worksheet, double zoom, bool flag1, bool flag2)
        {
            _zoom = zoom;
        }

        /// <summary>The width of a thin line at the engine's zoom; the strokes of a double line sit one LineWidth apart.</summary>
        public double LineWidth
        {
            get { return Styles.BORDER_THIN_SIZE * _zoom; }
        }

        public BorderLine GetBorderLine(Worksheet worksheet, IMergeCellSupport mergeSupport, IWorksheetNavigator navigator, int row, int column,
            int startRow, int startColumn, int endRow, int endColumn, BordersIndex bordersIndex, bool flag, BordersIndex flagIndex)
        {
            object _;
            return GetBorderLine(worksheet, mergeSupport, navigator, row, column, startRow, startColumn, endRow, endColumn, bordersIndex, out _, flag, flagIndex);
        }

        /// <summary>
        /// The line drawn on one side of a cell: the cell's own side against the facing side of
        /// the next visible cell across it (inside startRow..endRow, startColumn..endColumn), the
        /// stronger winning (StrongerLine). A side inside a merged area draws no line. owner is
        /// the cell whose line won (a boxed Reference of one cell), null when none draws.
        /// </summary>
        public BorderLine GetBorderLine(Worksheet worksheet, IMergeCellSupport mergeSupport, IWorksheetNavigator navigator, int row, int column,
            int startRow, int startColumn, int endRow, int endColumn, BordersIndex bordersIndex, out object owner, bool flag, BordersIndex flagIndex)
        {
            owner = null;
            Reference merged;
            bool isAuto;
            if (mergeSupport != null && mergeSupport.FindMergedCell(worksheet, row, column, out merged, out isAuto))
            {
                if (bordersIndex == BordersIndex.Left && column > merged._column || bordersIndex == BordersIndex.Right && column < merged._column2
                    || bordersIndex == BordersIndex.Top && row > merged._row || bordersIndex == BordersIndex.Bottom && row < merged._row2)
                {
                    return BorderLine.NoLine;
                }
            }

            Styles styles = worksheet.Workbook.Styles;
            BorderSides fromCf, fromTable;
            Border border = styles.GetFlatRenderBorder(worksheet, row, column, out fromCf, out fromTable, false);
            BorderLine line;
            int otherRow = row, otherColumn = column;
            bool hasOther;
            switch (bordersIndex)
            {
                case BordersIndex.Left:
                    line = border.Left;
                    otherColumn = navigator.PreviousColumn(worksheet, column);
                    hasOther = otherColumn >= startColumn && otherColumn < column;
                    break;
                case BordersIndex.Right:
                    line = border.Right;
                    otherColumn = navigator.NextColumn(worksheet, column);
                    hasOther = otherColumn <= endColumn && otherColumn > column;
                    break;
                case BordersIndex.Top:
                    line = border.Top;
                    otherRow = navigator.PreviousRow(worksheet, row);
                    hasOther = otherRow >= startRow && otherRow < row;
                    break;
                case BordersIndex.Bottom:
                    line = border.Bottom;
                    otherRow = navigator.NextRow(worksheet, row);
                    hasOther = otherRow <= endRow && otherRow > row;
                    break;
                default:
                    return BorderLine.Empty;
            }

            Reference lineOwner = new Reference(row, column, row, column);
            if (hasOther)
            {
                Border otherBorder = styles.GetFlatRenderBorder(worksheet, otherRow, otherColumn, out fromCf, out fromTable, false);
                BorderLine otherLine;
                switch (bordersIndex)
                {
                    case BordersIndex.Left: otherLine = otherBorder.Right; break;
                    case BordersIndex.Right: otherLine = otherBorder.Left; break;
                    case BordersIndex.Top: otherLine = otherBorder.Bottom; break;
                    default: otherLine = otherBorder.Top; break;
                }
                if (StrongerLine(worksheet.Workbook, ref otherLine, ref line))
                {
                    line = otherLine;
                    lineOwner = new Reference(otherRow, otherColumn, otherRow, otherColumn);
                }
            }
            if (StyleRank(line._style) > 0)
            {
                owner = lineOwner;
            }
            return line;
        }

        /// <summary>
        /// Whether a is drawn over b where two cells share an edge: a drawn line over none, then
        /// by style (hair, dash-dot-dot, dash-dot, dotted, dashed, thin, medium dash-dot-dot,
        /// slant dash-dot, medium dash-dot, medium dashed, medium, thick, double), then at the
        /// same style the darker colour; b (the cell's own line) keeps a tie.
        /// </summary>
        internal static bool StrongerLine(IWorkbook workbook, ref BorderLine a, ref BorderLine b)
        {
            int rankA = StyleRank(a._style), rankB = StyleRank(b._style);
            if (rankA != rankB)
            {
                return rankA > rankB;
            }
            return rankA > 0 && Brightness(workbook, a._color) < Brightness(workbook, b._color);
        }

        static int StyleRank(BorderLineStyle style)
        {
            switch (style)
            {
                case BorderLineStyle.Hair: return 1;
                case BorderLineStyle.DashDotDot: return 2;
                case BorderLineStyle.DashDot: return 3;
                case BorderLineStyle.Dotted: return 4;
                case BorderLineStyle.Dashed: return 5;
                case BorderLineStyle.Thin: return 6;
                case BorderLineStyle.MediumDashDotDot: return 7;
                case BorderLineStyle.SlantDashDot: return 8;
                case BorderLineStyle.MediumDashDot: return 9;
                case BorderLineStyle.MediumDashed: return 10;
                case BorderLineStyle.Medium: return 11;
                case BorderLineStyle.Thick: return 12;
                case BorderLineStyle.Double: return 13;
                default: return 0;
            }
        }

        /// <summary>Perceived brightness (299 R + 587 G + 114 B) / 1000; an automatic colour is the window text colour.</summary>
        static int Brightness(IWorkbook workbook, Color color)
        {
            int argb = color.IsAutoColor() ? System.Drawing.SystemColors.WindowText.ToArgb()
                : (workbook is Workbook book ? book.WorkbookSet.ColorManager.ToArgbColor(book, color) : color).ToArgb();
            return (((argb >> 16) & 0xFF) * 299 + ((argb >> 8) & 0xFF) * 587 + (argb & 0xFF) * 114) / 1000;
        }

        // The geometry below is in pixels relative to the cell: an end along the line is the
        // offset from the corner it belongs to (start: the top or left corner, end: the bottom or
        // right one; negative runs up/left), the cross value the offset from the grid line. The
        // painter adds the corners. A line reaches over half the thickest crossing line at a
        // corner where it is not weaker than the line it meets there, and stops at the corner
        // otherwise.
        public void CalcNormalLayout(BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            out double startX, out double endX, out double startY, out double endY)
        {
            double start = -Reach(ref mainLine, ref previousLine, previousBreaker1, previousBreaker2);
            double end = Reach(ref mainLine, ref nextLine, nextBreaker1, nextBreaker2);
            bool horizontal = bordersIndex == BordersIndex.Top || bordersIndex == BordersIndex.Bottom;
            startX = horizontal ? start : 0;
            endX = horizontal ? end : 0;
            startY = horizontal ? 0 : start;
            endY = horizontal ? 0 : end;
        }

        double Reach(ref BorderLine mainLine, ref BorderLine joinedLine, BorderLine breaker1, BorderLine breaker2)
        {
            if (StrongerLine(null, ref joinedLine, ref mainLine))
            {
                return 0;
            }
            return System.Math.Max(GetBorderLineData(ref breaker1).DrawingThickness, GetBorderLineData(ref breaker2).DrawingThickness) * _zoom / 2;
        }

        /// <summary>
        /// A double line: start/end as CalcNormalLayout; the three strokes (first on the
        /// breaker1 side, second the middle, third on the breaker2 side) each reach over half the
        /// crossing line on their own side at each corner, the middle over the thicker. The
        /// cross values are those of the strokes (-LineWidth, 0, +LineWidth). The diagonals at the
        /// corners are not read.
        /// </summary>
        public void CalcDoubleLayout(BordersIndex bordersIndex, BorderLine mainLine, BorderLine previousLine, BorderLine nextLine,
            BorderLine previousBreaker1, BorderLine previousBreaker2, BorderLine nextBreaker1, BorderLine nextBreaker2,
            BorderLine previousDiagonalDown, BorderLine previousDiagonalUp, BorderLine nextDiagonalDown, BorderLine nextDiagonalUp,
            out double startX, out double endX, out double startY, out double endY,
            out double firstStartX, out double secondStartX, out double thirdStartX, out double firstEndX, out double secondEndX, out double thirdEndX,
            out double firstStartY, out double secondStartY, out double thirdStartY, out double firstEndY, out double secondEndY, out double thirdEndY)
        {
            CalcNormalLayout(bordersIndex, mainLine, previousLine, nextLine, previousBreaker1, previousBreaker2, nextBreaker1, nextBreaker2,
                out startX, out endX, out startY, out endY);
            bool horizontal = bordersIndex == BordersIndex.Top || bordersIndex == BordersIndex.Bottom;
            BorderLine none = BorderLine.NoLine;
            double w = LineWidth;
            double firstStart = -Reach(ref mainLine, ref previousLine, previousBreaker1, none);
            double thirdStart = -Reach(ref mainLine, ref previousLine, none, previousBreaker2);
            double firstEnd = Reach(ref mainLine, ref nextLine, nextBreaker1, none);
            double thirdEnd = Reach(ref mainLine, ref nextLine, none, nextBreaker2);
            double secondStart = horizontal ? startX : startY, secondEnd = horizontal ? endX : endY;
            if (horizontal)
            {
                firstStartX = firstStart; secondStartX = secondStart; thirdStartX = thirdStart;
                firstEndX = firstEnd; secondEndX = secondEnd; thirdEndX = thirdEnd;
                firstStartY = firstEndY = -w; secondStartY = secondEndY = 0; thirdStartY = thirdEndY = w;
            }
            else
            {
                firstStartY = firstStart; secondStartY = secondStart; thirdStartY = thirdStart;
                firstEndY = firstEnd; secondEndY = secondEnd; thirdEndY = thirdEnd;
                firstStartX = firstEndX = -w; secondStartX = secondEndX = 0; thirdStartX = thirdEndX = w;
            }
        }

        /// <summary>
        /// A diagonal runs corner to corner: the ends are offsets from the corners it joins (up:
        /// bottom-left to top-right, down: top-left to bottom-right), each moved inside the cell by
        /// half the thickness of the side lines at its corner. The main line is not read (its
        /// width is the painter's pen).
        /// </summary>
        public static void CalcNormalDiagonalLayout(bool isUp, BorderLine mainLine, BorderLine topLine, BorderLine bottomLine, BorderLine leftLine, BorderLine rightLine,
            out double x1, out double x2, out double y1, out double y2)
        {
            x1 = GetBorderLineData(ref leftLine).DrawingThickness / 2;
            x2 = -GetBorderLineData(ref rightLine).DrawingThickness / 2;
            double top = GetBorderLineData(ref topLine).DrawingThickness / 2;
            double bottom = -GetBorderLineData(ref bottomLine).DrawingThickness / 2;
            y1 = isUp ? bottom : top;
            y2 = isUp ? top : bottom;
        }

        /// <summary>
        /// A double diagonal: the ends as CalcNormalDiagonalLayout; the clip offsets as the
        /// single line's (DefaultLineLayout.LayoutDiagonal: left/right on X, then on Y bottom/top
        /// for up, top/bottom for down). neighborLine is not read.
        /// </summary>
        public static void CalcDoubleDiagonalLayout(bool isUp, BorderLine mainLine, BorderLine topLine, BorderLine bottomLine, BorderLine leftLine, BorderLine rightLine, BorderLine neighborLine,
            out double x1, out double x2, out double y1, out double y2, out double[] clipOffsetXData, out double[] clipOffsetYData)
        {
            CalcNormalDiagonalLayout(isUp, mainLine, topLine, bottomLine, leftLine, rightLine, out x1, out x2, out y1, out y2);
            double[] xs, ys;
            DefaultLineLayout.LayoutDiagonal(isUp, mainLine, topLine, bottomLine, leftLine, rightLine, out xs, out ys, out clipOffsetXData, out clipOffsetYData);
        }

        /// <summary>
        /// The drawing data of a border line; a line with no style (None or Unset) draws nothing.
        /// </summary>
        public static BorderLineData GetBorderLineData(ref BorderLine line)
        {
            return new BorderLineData(line._style);
        }

        public static BorderLineData GetBorderLineData(BorderLine line)
        {
            return GetBorderLineData(ref line);
        }
    }

    /// <summary>
    /// How a border line draws: DrawingThickness is its width in pixels at 100% (thin 1, medium 2,
    /// thick and double 3, as Styles.GetBorderLineWidth), 0 for no line.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct BorderLineData
    {
        public readonly float DrawingThickness;

        internal BorderLineData(BorderLineStyle style)
        {
            DrawingThickness = style == BorderLineStyle.Unset ? 0 : Styles.GetBorderLineWidth(style);
        }
    }
}
