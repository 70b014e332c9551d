/*
 * Sets border properties on every edge of a format or range at once, and hands out a cached Border
 * for each single edge. Bulk getters read from the top-edge Border. Bulk setters build one partial
 * BorderEdge, and ApplyEdge copies it onto the left, top and both inside edges. Right and bottom
 * get it too, unless the range spans all columns or all rows. The bulk setters never write
 * diagonals, but Clear saves every edge through the format source.
 */
using System;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{

    internal class Borders : IBorders
    {

        /// <summary>
        /// Shared with every Border the indexer creates, so single-edge and bulk writes reach the
        /// same storage.
        /// </summary>
        private readonly IPivotCellSource format;
        /// <summary>
        /// Created on first use with eight slots indexed by the BordersIndex value; each slot's
        /// Border is built once and then reused.
        /// </summary>
        private Border[] borders;
        /// <summary>
        /// Given to each Border; ApplyEdge also checks it, when it is a CellRange, to skip right or
        /// bottom on whole columns or rows.
        /// </summary>
        private readonly IRange range;

        public Color Color
        {
            get
            {
                // Bulk getters report the top edge as representative; the other edges may differ.
                return this[BordersIndex.EdgeTop].Color;
            }
            set
            {
                ExcelColor color = new ExcelColor();
                color.Kind = ColorKind.RGB;
                color.Value = ((Color2)value).Argb;
                color.Flags = ColorParts.All;
                BorderEdge edge = default(BorderEdge);
                edge.Color = color;
                this.ApplyEdge(edge, true);
            }
        }
        public bool HasColor
        {
            get
            {
                // True only when all six non-diagonal edges in the format have the colour part
                // flagged; it reads the format source, not range cells.
                return (this.format.GetFormat().Border.BottomBorder.PartFlags & BorderParts.Color) == BorderParts.Color && (this.format.GetFormat().Border.LeftBorder.PartFlags & BorderParts.Color) == BorderParts.Color && (this.format.GetFormat().Border.RightBorder.PartFlags & BorderParts.Color) == BorderParts.Color && (this.format.GetFormat().Border.TopBorder.PartFlags & BorderParts.Color) == BorderParts.Color && (this.format.GetFormat().Border.HorizontalBorder.PartFlags & BorderParts.Color) == BorderParts.Color && (this.format.GetFormat().Border.VerticalBorder.PartFlags & BorderParts.Color) == BorderParts.Color;
            }
        }

        public int ColorIndex
        {
            get
            {
                return this[BordersIndex.EdgeTop].ColorIndex;
            }
            set
            {
                // Accepted values are -1 to 65, -4105 and -4142; anything else throws.
                if ((value < -1 || value > 65) && value != -4105 && value != -4142)
                {
                    throw new ArgumentOutOfRangeException();
                }
                BorderEdge edge = default(BorderEdge);
                edge.Color = new ExcelColor();
                // 0 and -4105 mean automatic. -1 and -4142 both mean no colour.
                if (value == 0 || value == -4105)
                {
                    edge.Color.Kind = ColorKind.Auto;
                    edge.Color.Value = 0;
                    edge.Color.Tint = 0.0;
                }
                else if (value == -1 || value == -4142)
                {
                    // Unlike Border.ColorIndex, which returns early for these values, this writes
                    // an explicit empty colour to each edge.
                    edge.Color.Kind = ColorKind.None;
                    edge.Color.Value = -4142;
                }
                else
                {
                    edge.Color.Kind = ColorKind.Index;
                    // For example 3 is stored as 10, which Border.ColorIndex reads back as 3.
                    edge.Color.Value = value + 7;
                }
                edge.Color.Flags = ColorParts.All;
                this.ApplyEdge(edge, true);
            }
        }

        public BorderLineStyle LineStyle
        {
            get
            {
                return this[BordersIndex.EdgeTop].LineStyle;
            }
            set
            {
                BorderEdge edge = default(BorderEdge);
                edge.LineStyle = value;
                // Only the style part is flagged, even for None, whereas Border.LineStyle marks
                // every part when setting None.
                edge.PartFlags = BorderParts.Style;
                this.ApplyEdge(edge, true);
            }
        }

        public ThemeColor ThemeColor
        {
            get
            {
                return this[BordersIndex.EdgeTop].ThemeColor;
            }
            set
            {
                BorderEdge edge = default(BorderEdge);
                edge.Color = default(ExcelColor);
                edge.Color.Kind = ColorKind.Theme;
                edge.Color.Value = (int)value;
                edge.Color.Flags = ColorParts.All;
                // The check uses the top edge's style; when it has no line, the written edge
                // carries Thin as well.
                if (this.LineStyle == BorderLineStyle.None)
                {
                    edge.LineStyle = BorderLineStyle.Thin;
                }
                this.ApplyEdge(edge, true);
            }
        }
        public double TintAndShade
        {
            get
            {
                return this[BordersIndex.EdgeTop].TintAndShade;
            }
            set
            {
                if (value < -1.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                BorderEdge edge = default(BorderEdge);
                edge.Color = new ExcelColor();
                edge.Color.Tint = value;
                // Only the tint part is flagged, so each edge keeps its colour kind and value.
                edge.Color.Flags = ColorParts.Tint;
                this.ApplyEdge(edge, true);
            }
        }

        /// <summary>
        /// Fixed at 6 even though the indexer accepts every index from DiagonalDown to
        /// InsideVertical.
        /// </summary>
        public int Count => 6;

        public IBorder this[BordersIndex index]
        {
            get
            {
                // Indices outside DiagonalDown through InsideVertical throw
                // IndexOutOfRangeException.
                if (index < BordersIndex.DiagonalDown || index > BordersIndex.InsideVertical)
                {
                    throw new IndexOutOfRangeException();
                }
                if (this.borders == null)
                {
                    this.borders = new Border[8];
                }
                int num = (int)index;
                if (this.borders[num] == null)
                {
                    // The Border gets this object's format and range, so it reads and writes the
                    // same storage as the bulk members.
                    this.borders[num] = new Border(this.format, index, this.range);
                }
                return this.borders[num];
            }
        }

        private void ApplyEdge(BorderEdge edge, bool update = true)
        {
            CellFormat3 change = new CellFormat3();
            change.Border = new CellBorders();
            // Left, top and the two inside edges are always written here; diagonals never are.
            change.Border.LeftBorder = edge;
            CellRange cellRange = this.range as CellRange;
            // A null or non-CellRange range always gets the right edge; a CellRange spanning all
            // columns does not, and bottom follows the same rule for rows.
            if (cellRange == null || cellRange.ColumnCount != int.MaxValue)
            {
                change.Border.RightBorder = edge;
            }
            change.Border.TopBorder = edge;
            if (cellRange == null || cellRange.RowCount != int.MaxValue)
            {
                change.Border.BottomBorder = edge;
            }
            change.Border.HorizontalBorder = edge;
            change.Border.VerticalBorder = edge;
            this.format.ApplyFormat(change, update);
        }

        internal CellFormat3 Snapshot => this.format.GetFormat();

        public void Clear()
        {
            // Saves every edge flag, diagonals included, unlike the bulk setters.
            this.format.SaveFormatTo(BorderEdges.All);
        }

        public Borders(IPivotCellSource format, IRange range = null)
        {
            this.format = format;
            this.range = range;
        }
    }

}
