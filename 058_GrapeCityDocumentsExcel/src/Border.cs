/*
 * Reads and writes one border edge, chosen by a BordersIndex, of either a cell format or a cell
 * range. Every getter goes through GetCurrentEdge. With a CellRange, that method reads the edge
 * from a corner cell of the range's first area in the owning sheet's cell buffer. Without one, it
 * asks the format source. Every setter builds a BorderEdge that flags only the parts being
 * changed, and ApplyEdge puts it on the matching side of a new CellFormat3 before handing it to
 * format.ApplyFormat. Clear instead turns the index into a BorderEdges flag and calls
 * SaveFormatTo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{

    internal class Border : IBorder
    {

        /// <summary>
        /// Answers reads when there is no range, and receives every write through ApplyFormat or
        /// SaveFormatTo.
        /// </summary>
        private readonly IPivotCellSource format;
        /// <summary>
        /// The single edge this object stands for, fixed at construction and used by every getter,
        /// setter and Clear.
        /// </summary>
        private readonly BordersIndex index;
        /// <summary>
        /// Set only when the constructor gets a CellRange; when it is null, reads fall back to the
        /// format source instead of sheet cells.
        /// </summary>
        private readonly CellRange range;

        public Color Color
        {
            get
            {
                // With a range this is the colour of one representative cell, not a check across
                // every cell.
                BorderEdge edge = this.GetCurrentEdge();
                if (edge.Color.Kind == ColorKind.None)
                {
                    // An edge with no colour gives Color2.Empty without asking the format source.
                    return (Color)Color2.Empty;
                }
                // GetColor turns the stored ExcelColor, whether theme, indexed or RGB, into a
                // concrete colour.
                return (Color)this.format.GetColor(edge.Color);
            }
            set
            {
                // The colour is stored as RGB with all colour parts flagged, so any theme or
                // indexed colour and its tint are replaced; the rest of the edge stays at its
                // default.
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
                // Checks the format source's edge, not the range's cells, so with a range this can
                // disagree with what Color reads.
                return (this.GetFormatEdge(this.index).PartFlags & BorderParts.Color) == BorderParts.Color;
            }
        }

        private BorderEdge GetFormatEdge(BordersIndex which)
        {
            CellBorders border = this.format.GetFormat().Border;
            if (border == null)
            {
                // A format with no Border has nothing set, so a default edge with no part flags is
                // returned.
                return default(BorderEdge);
            }
            // Both diagonal indices read the shared DiagonalBorder without looking at the
            // DiagonalDown or DiagonalUp switches, and an unknown index reads the left edge.
            switch (which)
            {
                case BordersIndex.DiagonalDown:
                case BordersIndex.DiagonalUp:
                    return border.DiagonalBorder;
                case BordersIndex.EdgeBottom:
                    return border.BottomBorder;
                case BordersIndex.EdgeLeft:
                    return border.LeftBorder;
                case BordersIndex.EdgeRight:
                    return border.RightBorder;
                case BordersIndex.EdgeTop:
                    return border.TopBorder;
                case BordersIndex.InsideHorizontal:
                    return border.HorizontalBorder;
                case BordersIndex.InsideVertical:
                    return border.VerticalBorder;
                default:
                    return border.LeftBorder;
            }
        }

        public int ColorIndex
        {
            get
            {
                // Automatic colours read as -4105 and empty ones as -4142; RGB and theme colours
                // fall through to -2, the same value as InternalConstants.UnknownColorIndex.
                BorderEdge edge = this.GetCurrentEdge();
                if (edge.Color.Kind == ColorKind.Auto)
                {
                    return -4105;
                }
                if (edge.Color.Kind == ColorKind.Index)
                {
                    // Indexed colours are stored 7 above the public index, because the setter adds
                    // 7; a stored 10 reads back as 3.
                    return edge.Color.Value - 7;
                }
                if (edge.Color.Kind == ColorKind.None)
                {
                    return -4142;
                }
                return -2;
            }
            set
            {
                // -1 and -4142 return without writing anything, so the edge keeps its current
                // colour.
                if (value != -1 && value != -4142)
                {
                    // Accepted values are -1 to 65 plus -4105; for example 66 or -3 throws.
                    if ((value < -1 || value > 65) && value != -4105)
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    BorderEdge edge = default(BorderEdge);
                    edge.Color = new ExcelColor();
                    // 0 and -4105 both become an automatic colour with value and tint reset to
                    // zero.
                    if (value == 0 || value == -4105)
                    {
                        edge.Color.Kind = ColorKind.Auto;
                        edge.Color.Value = 0;
                        edge.Color.Tint = 0.0;
                    }
                    else
                    {
                        edge.Color.Kind = ColorKind.Index;
                        // For example, setting 5 stores Value 12.
                        edge.Color.Value = value + 7;
                    }
                    edge.Color.Flags = ColorParts.All;
                    this.ApplyEdge(edge, true);
                }
            }
        }
        public BorderLineStyle LineStyle
        {
            get
            {
                // Like Color, with a range this is the style of one representative cell.
                return this.GetCurrentEdge().LineStyle;
            }
            set
            {
                BorderEdge edge = default(BorderEdge);
                edge.LineStyle = value;
                // None marks every part of the edge through SetAllFeatures, so the other default
                // parts are applied along with it; any other style flags only the style part and
                // leaves the stored colour alone.
                if (edge.LineStyle == BorderLineStyle.None)
                {
                    edge.SetAllFeatures();
                }
                else
                {
                    edge.PartFlags = BorderParts.Style;
                }
                this.ApplyEdge(edge, true);
            }
        }
        public bool HasStyle
        {
            get
            {
                return (this.GetFormatEdge(this.index).PartFlags & BorderParts.Style) == BorderParts.Style;
            }
        }

        public ThemeColor ThemeColor
        {
            get
            {
                BorderEdge edge = this.GetCurrentEdge();
                if (edge.Color.Kind != ColorKind.Theme)
                {
                    // Colours that are not theme colours read as ThemeColor.None and are not
                    // converted.
                    return ThemeColor.None;
                }
                return (ThemeColor)edge.Color.Value;
            }
            set
            {
                // Stores a theme colour with all colour parts flagged, replacing any earlier RGB
                // or indexed colour.
                BorderEdge edge = default(BorderEdge);
                edge.Color = default(ExcelColor);
                edge.Color.Kind = ColorKind.Theme;
                edge.Color.Value = (int)value;
                edge.Color.Flags = ColorParts.All;
                this.ApplyEdge(edge, true);
            }
        }
        public double TintAndShade
        {
            get
            {
                BorderEdge edge = this.GetCurrentEdge();
                if (edge.Color.Kind == ColorKind.None)
                {
                    // An edge with no colour reads as 0; for any other colour kind the stored tint
                    // is returned.
                    return 0.0;
                }
                return edge.Color.Tint;
            }
            set
            {
                // Tint is limited to -1.0 through 1.0; for example 1.5 throws.
                if (value < -1.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                BorderEdge edge = default(BorderEdge);
                edge.Color = new ExcelColor();
                edge.Color.Tint = value;
                // Only the Tint part is flagged, so the write changes the tint and leaves the
                // existing colour kind and value as they are.
                edge.Color.Flags = ColorParts.Tint;
                this.ApplyEdge(edge, true);
            }
        }

        public void Clear()
        {
            // An index outside the eight cases leaves this as None, and then nothing is saved.
            BorderEdges edges = BorderEdges.None;
            switch (this.index)
            {
                case BordersIndex.DiagonalDown:
                    edges |= BorderEdges.DiagonalDown;
                    break;
                case BordersIndex.DiagonalUp:
                    edges |= BorderEdges.DiagonalUp;
                    break;
                case BordersIndex.EdgeBottom:
                    edges |= BorderEdges.Bottom;
                    break;
                case BordersIndex.EdgeLeft:
                    edges |= BorderEdges.Left;
                    break;
                case BordersIndex.EdgeRight:
                    edges |= BorderEdges.Right;
                    break;
                case BordersIndex.EdgeTop:
                    edges |= BorderEdges.Top;
                    break;
                case BordersIndex.InsideHorizontal:
                    edges |= BorderEdges.Horizontal;
                    break;
                case BordersIndex.InsideVertical:
                    edges |= BorderEdges.Vertical;
                    break;
            }
            if (edges != BorderEdges.None)
            {
                // SaveFormatTo gets only this edge's flag, so the format's other edges are not
                // touched.
                this.format.SaveFormatTo(edges);
            }
        }

        public Border(IPivotCellSource format, BordersIndex index, IRange range)
        {
            this.format = format;
            this.index = index;
            // The as cast gives null for any IRange that is not a CellRange, which sends reads to
            // the format source.
            this.range = (range as CellRange);
        }

        private BorderEdge GetEdgeFromFormat(CellFormat3 cellFormat, BordersIndex which)
        {
            if (cellFormat.Border == null)
            {
                return default(BorderEdge);
            }
            // A diagonal returns the shared DiagonalBorder only when that direction's switch is
            // on; DiagonalUp on a format with only DiagonalDown set reads as a default edge.
            switch (which)
            {
                case BordersIndex.DiagonalDown:
                    if (cellFormat.Border.DiagonalDown)
                    {
                        return cellFormat.Border.DiagonalBorder;
                    }
                    return default(BorderEdge);
                case BordersIndex.DiagonalUp:
                    if (cellFormat.Border.DiagonalUp)
                    {
                        return cellFormat.Border.DiagonalBorder;
                    }
                    return default(BorderEdge);
                case BordersIndex.EdgeBottom:
                    return cellFormat.Border.BottomBorder;
                case BordersIndex.EdgeLeft:
                    return cellFormat.Border.LeftBorder;
                case BordersIndex.EdgeRight:
                    return cellFormat.Border.RightBorder;
                case BordersIndex.EdgeTop:
                    return cellFormat.Border.TopBorder;
                case BordersIndex.InsideHorizontal:
                    return cellFormat.Border.HorizontalBorder;
                case BordersIndex.InsideVertical:
                    return cellFormat.Border.VerticalBorder;
                default:
                    return default(BorderEdge);
            }
        }

        private BorderEdge GetCellEdge(int row, int column, BordersIndex which)
        {
            // Reads the cell's format from the owning sheet's cell buffer at the given row and
            // column.
            return this.GetEdgeFromFormat(this.range.OwnerSheet.GetCellBuffer(row, column), which);
        }


        private BorderEdge GetCellEdgeAt(int row, int column, BordersIndex which)
        {
            // Does the same cell-buffer lookup as GetCellEdge.
            return this.GetEdgeFromFormat(this.range.OwnerSheet.GetCellBuffer(row, column), which);
        }

        private BorderEdge GetCurrentEdge()
        {
            if (this.range != null)
            {
                // Only the first area of a multi-area range is consulted.
                CellRange4 area = this.range.AreaRanges[0];
                // Left, top and both diagonal edges are read from the area's top-left cell.
                if (this.index == BordersIndex.DiagonalDown || this.index == BordersIndex.DiagonalUp || this.index == BordersIndex.EdgeLeft || this.index == BordersIndex.EdgeTop)
                {
                    return this.GetCellEdge(area.Row, area.Column, this.index);
                }
                if (this.index == BordersIndex.EdgeBottom || this.index == BordersIndex.EdgeRight)
                {
                    // Bottom and right edges are read from the cell at EndRow - 1 and EndColumn -
                    // 1, the corner opposite the top-left.
                    return this.GetCellEdge(area.EndRow - 1, area.EndColumn - 1, this.index);
                }
                if (this.index == BordersIndex.InsideHorizontal)
                {
                    // A single-row area has no inside horizontal line, so it gets a default edge;
                    // otherwise the top-left cell's bottom edge stands for every inside horizontal
                    // line.
                    if (area.RowCount != 1)
                    {
                        return this.GetCellEdge(area.Row, area.Column, BordersIndex.EdgeBottom);
                    }
                    return default(BorderEdge);
                }
                else if (this.index == BordersIndex.InsideVertical)
                {
                    // Same rule for columns: one column gives a default edge, otherwise the
                    // top-left cell's right edge stands for the inside verticals.
                    if (area.ColumnCount != 1)
                    {
                        return this.GetCellEdge(area.Row, area.Column, BordersIndex.EdgeRight);
                    }
                    return default(BorderEdge);
                }

            }
            else if (this.format is CellFormat2)
            {
                // Without a range, a CellFormat2 source resolves the index itself.
                return (this.format as CellFormat2).GetEdgeBorder(this.index);
            }
            // Also reached with a range when the index matches none of the cases above.
            return this.GetEdgeFromFormat(this.format.GetFormat(), this.index);
        }

        private static BorderEdge GetHeavier(BorderEdge first, BorderEdge second)
        {
            // Line styles run from lightest to heaviest, and the edge whose style sits later wins.
            // Ties keep first, and a style missing from the list gets index -1, so it loses to any
            // listed style. For first Dashed (5) and second Thin (6), 6 <= 5 fails and second is
            // returned.
            List<BorderLineStyle> list = new List<BorderLineStyle>
            {
                BorderLineStyle.None,
                BorderLineStyle.Hair,
                BorderLineStyle.DashDotDot,
                BorderLineStyle.DashDot,
                BorderLineStyle.Dotted,
                BorderLineStyle.Dashed,
                BorderLineStyle.Thin,
                BorderLineStyle.MediumDashDotDot,
                BorderLineStyle.SlantDashDot,
                BorderLineStyle.MediumDashDot,
                BorderLineStyle.MediumDashed,
                BorderLineStyle.Thick,
                BorderLineStyle.Medium,
                BorderLineStyle.Double
            };
            if (list.IndexOf(second.LineStyle) <= list.IndexOf(first.LineStyle))
            {
                return first;
            }
            return second;
        }

        private void ApplyEdge(BorderEdge edge, bool update = true)
        {
            if (this.range != null)
            {
                // On a range spanning all columns, right-edge writes are dropped; on one spanning
                // all rows, bottom-edge writes are. Only the first area decides this.
                if (this.range.AreaRanges[0].ColumnCount == int.MaxValue && this.index == BordersIndex.EdgeRight)
                {
                    return;
                }
                if (this.range.AreaRanges[0].RowCount == int.MaxValue && this.index == BordersIndex.EdgeBottom)
                {
                    return;
                }
            }
            CellFormat3 change = new CellFormat3();
            change.Border = new CellBorders();
            // For a diagonal, flag is false only when the edge flags its style and sets it to
            // None, which switches that direction off; a colour-only edge keeps it on. Other
            // indices ignore flag.
            bool flag = (this.index != BordersIndex.DiagonalDown && this.index != BordersIndex.DiagonalUp) || (edge.PartFlags & BorderParts.Style) != BorderParts.Style || edge.LineStyle != BorderLineStyle.None;
            switch (this.index)
            {
                case BordersIndex.DiagonalDown:
                    change.Border.DiagonalBorder = edge;
                    change.Border.DiagonalDown = flag;
                    // Both directions share DiagonalBorder, so EdgeFlags records which direction
                    // this change carries.
                    change.Border.EdgeFlags |= BorderEdges.DiagonalDown;
                    break;
                case BordersIndex.DiagonalUp:
                    change.Border.DiagonalBorder = edge;
                    change.Border.DiagonalUp = flag;
                    change.Border.EdgeFlags |= BorderEdges.DiagonalUp;
                    break;
                case BordersIndex.EdgeBottom:
                    change.Border.BottomBorder = edge;
                    break;
                case BordersIndex.EdgeLeft:
                    change.Border.LeftBorder = edge;
                    break;
                case BordersIndex.EdgeRight:
                    change.Border.RightBorder = edge;
                    break;
                case BordersIndex.EdgeTop:
                    change.Border.TopBorder = edge;
                    break;
                case BordersIndex.InsideHorizontal:
                    change.Border.HorizontalBorder = edge;
                    break;
                case BordersIndex.InsideVertical:
                    change.Border.VerticalBorder = edge;
                    break;
            }
            // The change fills only one side of CellBorders, and update is passed on to
            // ApplyFormat unchanged.
            this.format.ApplyFormat(change, update);
        }
    }

}
