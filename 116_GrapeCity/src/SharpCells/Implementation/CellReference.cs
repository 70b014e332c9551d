using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GrapeCity.SharpCells.Implementation
{
    /// <summary>
    /// A cell or an area of a worksheet: the first and the last cell, each with its row and column
    /// index (0-based) and whether the part is relative. A single cell has Cell.Empty as Cell2.
    /// </summary>
    internal class CellReference
    {
        internal const int MaxRowIndex = 65535;
        internal const int MaxColumnIndex = 255;

        public Cell Cell1;
        public Cell Cell2;

        public CellReference() : this(Cell.Empty, Cell.Empty)
        {
        }

        public CellReference(Cell cell1, Cell cell2)
        {
            Cell1 = cell1;
            Cell2 = cell2;
        }

        /// <summary>A reference with both cells empty, filled by its reader.</summary>
        public static CellReference Empty => new CellReference();

        public override string ToString()
        {
            return ToString(ReferenceStyle.A1);
        }

        public string ToString(ReferenceStyle rs)
        {
            return ToString(rs, Cell.TopLeft);
        }

        public string ToString(ReferenceStyle rs, Cell baseCell)
        {
            string result = Cell1.ToString(rs, baseCell);
            if (!Cell2.Equals(Cell.Empty))
            {
                result += ":" + Cell2.ToString(rs, baseCell);
            }
            return result;
        }

        static readonly Regex a1Part = new Regex(@"^(\$?)([A-Za-z]{1,3})?(\$?)(\d+)?$", RegexOptions.CultureInvariant);
        static readonly Regex r1c1Part = new Regex(@"^[Rr](\[-?\d+\]|\d+)?[Cc](\[-?\d+\]|\d+)?$", RegexOptions.CultureInvariant);

        /// <summary>
        /// Reads "A1", "$A$1", "A1:B2", "A:B", "1:2" or, in R1C1 style, "R1C1", "R[1]C[-1]" and
        /// areas of these. Relative R1C1 parts are taken from baseCell.
        /// </summary>
        public static CellReference Parse(string text, ReferenceStyle rs, Cell baseCell)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            string[] parts = text.Split(':');
            if (parts.Length > 2 || parts[0].Length == 0)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "reference " + text));
            }
            CellReference result = new CellReference();
            bool wholeColumn1, wholeRow1, wholeColumn2 = false, wholeRow2 = false;
            result.Cell1 = ParseCell(parts[0], rs, baseCell, out wholeColumn1, out wholeRow1);
            if (parts.Length == 2)
            {
                result.Cell2 = ParseCell(parts[1], rs, baseCell, out wholeColumn2, out wholeRow2);
            }
            if (wholeColumn1 || wholeColumn2)
            {
                // "A:B" covers all rows of its columns.
                if (parts.Length != 2 || !(wholeColumn1 && wholeColumn2))
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "reference " + text));
                result.Cell1.Row = new Coordinate(0, false);
                result.Cell2.Row = new Coordinate(MaxRowIndex, false);
            }
            if (wholeRow1 || wholeRow2)
            {
                if (parts.Length != 2 || !(wholeRow1 && wholeRow2))
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "reference " + text));
                result.Cell1.Col = new Coordinate(0, false);
                result.Cell2.Col = new Coordinate(MaxColumnIndex, false);
            }
            return result;
        }

        static Cell ParseCell(string text, ReferenceStyle rs, Cell baseCell, out bool wholeColumn, out bool wholeRow)
        {
            wholeColumn = wholeRow = false;
            Cell cell = new Cell();
            if (rs == ReferenceStyle.R1C1)
            {
                Match m = r1c1Part.Match(text);
                if (!m.Success)
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "reference " + text));
                cell.Row = ParseR1C1(m.Groups[1].Value, baseCell.Row.Index);
                cell.Col = ParseR1C1(m.Groups[2].Value, baseCell.Col.Index);
            }
            else
            {
                Match m = a1Part.Match(text);
                if (!m.Success || (m.Groups[2].Length == 0 && m.Groups[4].Length == 0))
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "reference " + text));
                wholeColumn = m.Groups[4].Length == 0;
                wholeRow = m.Groups[2].Length == 0;
                if (!wholeRow)
                    cell.Col = new Coordinate(Utilities.GetColumnNumber(m.Groups[2].Value.ToUpperInvariant()), m.Groups[1].Length == 0);
                if (!wholeColumn)
                    cell.Row = new Coordinate(int.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture) - 1, m.Groups[3].Length == 0);
                // "$1" and "A" alone: the dollar before the row stands in the first group.
                if (wholeRow && m.Groups[1].Length > 0)
                    cell.Row.IsRelative = false;
            }
            // The sheet limits of an xlsx workbook are larger than those of a BIFF formula.
            if (cell.Row.Index < 0 || cell.Row.Index > Math.Max(MaxRowIndex, WorksheetLimits.MaxRowNumber)
                || cell.Col.Index < 0 || cell.Col.Index > Math.Max(MaxColumnIndex, WorksheetLimits.MaxColumnNumber))
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "reference " + text));
            return cell;
        }

        static Coordinate ParseR1C1(string part, int baseIndex)
        {
            if (part.Length == 0)
                return new Coordinate(baseIndex, true);
            if (part[0] == '[')
                return new Coordinate(baseIndex + int.Parse(part.Substring(1, part.Length - 2), CultureInfo.InvariantCulture), true);
            return new Coordinate(int.Parse(part, CultureInfo.InvariantCulture) - 1, false);
        }

        /// <summary>
        /// A row or column index; a relative part moves with the cell that holds the formula.
        /// </summary>
        internal struct Coordinate
        {
            public int Index;
            public bool IsRelative;

            public Coordinate(int index, bool isRelative)
            {
                Index = index;
                IsRelative = isRelative;
            }

            public bool IsAbsolute
            {
                get { return !IsRelative; }
                set { IsRelative = !value; }
            }
        }

        internal sealed class Cell
        {
            public Coordinate Row;
            public Coordinate Col;

            public Cell()
            {
            }

            public Cell(int column, int row)
            {
                Col.Index = column;
                Row.Index = row;
            }

            /// <summary>The missing second cell of a single-cell reference.</summary>
            public static Cell Empty => new Cell(-1, -1);

            public static Cell TopLeft => new Cell(0, 0);

            public override bool Equals(object obj)
            {
                Cell other = obj as Cell;
                return other != null && other.Row.Index == Row.Index && other.Col.Index == Col.Index
                    && other.Row.IsRelative == Row.IsRelative && other.Col.IsRelative == Col.IsRelative;
            }

            public override int GetHashCode()
            {
                return (Row.Index << 8) ^ Col.Index;
            }

            /// <summary>
            /// Moves the cell by the size of the block when rows or columns are inserted (Down,
            /// Right) or deleted (Up, Left) there. Only cells beside the block along the shift move;
            /// with grow, a cell on the block's first row (column) stays, so an area grows.
            /// </summary>
            public void Update(CellReference block, ShiftDirection shift, bool grow)
            {
                int r1 = block.Cell1.Row.Index, r2 = block.Cell2.Row.Index;
                int c1 = block.Cell1.Col.Index, c2 = block.Cell2.Col.Index;
                bool inColumns = Col.Index >= c1 && Col.Index <= c2;
                bool inRows = Row.Index >= r1 && Row.Index <= r2;
                switch (shift)
                {
                    case ShiftDirection.Down:
                        if (inColumns && (Row.Index > r1 || (Row.Index == r1 && !grow)))
                            Row.Index += r2 - r1 + 1;
                        break;
                    case ShiftDirection.Up:
                        if (inColumns && Row.Index > r2)
                            Row.Index -= r2 - r1 + 1;
                        break;
                    case ShiftDirection.Right:
                        if (inRows && (Col.Index > c1 || (Col.Index == c1 && !grow)))
                            Col.Index += c2 - c1 + 1;
                        break;
                    case ShiftDirection.Left:
                        if (inRows && Col.Index > c2)
                            Col.Index -= c2 - c1 + 1;
                        break;
                }
            }

            public override string ToString()
            {
                return ToString(ReferenceStyle.A1, TopLeft);
            }

            public string ToString(ReferenceStyle rs, Cell baseCell)
            {
                if (rs == ReferenceStyle.R1C1)
                {
                    return "R" + R1C1Part(Row, baseCell.Row.Index) + "C" + R1C1Part(Col, baseCell.Col.Index);
                }
                return (Col.IsRelative ? "" : "$") + Utilities.GetLetter(Col.Index)
                    + (Row.IsRelative ? "" : "$") + (Row.Index + 1).ToString(CultureInfo.InvariantCulture);
            }

            static string R1C1Part(Coordinate part, int baseIndex)
            {
                if (!part.IsRelative)
                    return (part.Index + 1).ToString(CultureInfo.InvariantCulture);
                int offset = part.Index - baseIndex;
                return offset == 0 ? "" : "[" + offset.ToString(CultureInfo.InvariantCulture) + "]";
            }
        }
    }
}
