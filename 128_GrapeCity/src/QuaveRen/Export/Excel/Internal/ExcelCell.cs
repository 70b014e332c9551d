/*
 * Collects the layout items that fall into one spreadsheet cell area, together with their style,
 * span and border, and writes them to a sheet. Render first lets every child item push its style
 * into this cell and draw itself. It then turns the border and style into a CellStyle and commits
 * it over the spanned range. The CellStyle is kept across calls and reset each time, and Reset
 * clears the per-cell data so one instance can be reused for the next cell.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using SD = System.Drawing;
    using SP = GrapeCity.SpreadBuilder;
    using ST = GrapeCity.SpreadBuilder.Style;
    using AR = GrapeCity.QuaveRen;
    using ARDocSect = GrapeCity.QuaveRen.Document.Section;
    using ARDocDrawing = GrapeCity.QuaveRen.Document.Drawing;

    internal class ExcelCell
    {
        private ItemStyle style;
        private int colSpanCount;
        private int rowSpanCount;
        private int width;
        private int height;
        private PageItemCollection children;
        private string text = string.Empty;
        private AR.Border border = null;
        /// <summary>
        /// Created on the first Render and reset on every later one.
        /// </summary>
        private CellStyle cell = null;
        /// <summary>
        /// Set by child items in RenderStyle. It makes Commit merge the range even when merging is
        /// otherwise off.
        /// </summary>
        internal bool ForceMergeCell = false;
        

        public void Reset()
        {
            // Only empties the collection and keeps the instance, so a Children reference held
            // elsewhere stays the same object. The cached CellStyle is not touched here; Render
            // resets it.
            if (children != null)
            {
                children.Clear();
            }

            this.style = ItemStyle.Empty;
            this.colSpanCount = 0;
            this.rowSpanCount = 0;
            this.width = 0;
            this.height = 0;
            this.text = string.Empty;
            this.border = null;
            this.ForceMergeCell = false;
        }

        public int Render(SP.DDSheet sheet, int xlRow, int xlColumn, bool isMergingAllowed)
        {
            if (this.cell == null)
            {
                this.cell = new CellStyle();
            }
            else
            {
                this.cell.Reset();
            }
            // render first, since some rendering operations, such as tallest height will set this.cell
            if (this.children != null && this.children.Count > 0)
            {
                // Children run in collection order. RenderStyle may replace this cell's Style and
                // Border, so a later child overrides an earlier one.
                for (int i = 0; i < this.children.Count; i++)
                {
                    LayoutItem pi = this.children[i];
                    pi.RenderStyle(this);
                    // The end row and column are the start plus the span, so a span of 0 ends on
                    // the start cell.
                    pi.Render(sheet, xlRow, xlColumn, xlRow + this.RowSpanCount, xlColumn + this.ColSpanCount, isMergingAllowed);
                }
            }


            // Border to apply on all borders
            ArBorderToExcelBorder(cell);


            // Without a style, only the border and what the children drew reach the commit.
            if (this.style.HasStyle)
            {
                if (!this.style.BackStyleTransparent)
                {
                    // A transparent back style leaves the fill unset.
                    this.cell.FillColor = this.style.BackColor;
                }
                System.Drawing.Font font = this.style.Font;
                if (font != null)
                {
                    SetFontFromStyleToCellRange(this.cell, font);
                }
                SD.Color foreColor = this.style.ForeColor;
                // Opaque black is skipped as the default fore color. Any other color, transparent
                // black included, is written.
                if (!(foreColor.R == 0 && foreColor.G == 0 && foreColor.B == 0 && 255 == foreColor.A))
                {
                    this.cell.ForeColor = this.style.ForeColor;
                }

                if (this.style.TextAngle != 0)
                {
                    // Only a non-zero angle is converted and stored; otherwise the cell keeps its
                    // reset orientation.
                    this.cell.TextAngle = ExcelConversions.ConvertToExcelAngle(this.style.TextAngle);
                }

                // When merging is off, a spanning cell is not merged, so its text is forced left.
                // For example, ColSpanCount 2 with merging off gives Left whatever TextAlignment
                // says.
                if (!isMergingAllowed && ColSpanCount != 0)
                {
                    this.cell.Alignment = ST.HorzAlignments.Left;
                }
				else
                {
                    switch (style.TextAlignment)
                    {
                        case GrapeCity.QuaveRen.Drawing.TextAlignment.Center:
                            this.cell.Alignment = ST.HorzAlignments.Center;
                            break;
                        case GrapeCity.QuaveRen.Drawing.TextAlignment.Justify:
                            this.cell.Alignment = ST.HorzAlignments.Justify;
                            break;
                        case GrapeCity.QuaveRen.Drawing.TextAlignment.Left:
                            // Left is written only for rotated text; otherwise the reset
                            // CellStyle's alignment stays.
                            if (cell.TextAngle != 0)
                            {
                                this.cell.Alignment = ST.HorzAlignments.Left;
                            }
                            break;
                        case GrapeCity.QuaveRen.Drawing.TextAlignment.Right:
                            this.cell.Alignment = ST.HorzAlignments.Right;
                            break;
                    }
                }

                switch (this.style.VerticalTextAlignment)
                {
                    case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top:
                        this.cell.VertAlignment = ST.VertAlignments.Top;
                        break;
                    case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle:
                        this.cell.VertAlignment = ST.VertAlignments.Center;
                        break;
                    case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom:
                        // Bottom is written only for rotated text, like Left above.
                        if (cell.TextAngle != 0)
                        {
                            this.cell.VertAlignment = ST.VertAlignments.Bottom;
                        }
                        break;
                        default:
                        // Any vertical alignment not listed falls back to Bottom.
                        this.cell.VertAlignment = ST.VertAlignments.Bottom;
                    break;
                }
            }

            // Merges when merging is allowed or a child forced it.
            this.cell.Commit(sheet, xlRow, xlColumn, rowSpanCount, colSpanCount, isMergingAllowed || ForceMergeCell);
            // Returns the row after the spanned rows: starting at row 5 with RowSpanCount 2 gives
            // 7.
            return xlRow + this.rowSpanCount;
        }

        internal static void SetFontFromStyleToCellRange(CellStyle cell, System.Drawing.Font font)
        {
            if (cell == null || font == null)
                return;
            if (font.SizeInPoints != 10)
                // --- 10 is the default point size, so if it is 10, we can leave it out
                cell.FontSize = font.SizeInPoints;
            if (font.Name != "Arial")
                // --- Arial is the default font, so if it is Arial, we can leave it out
                cell.FontName = font.Name;
            // Only flags that are set get written; a false flag never clears one already on the
            // cell.
            if (font.Bold)
                cell.FontBold = true;
            if (font.Italic)
                cell.FontItalic = true;
            if (font.Underline)
                cell.FontUnderlineStyle = ST.FontUnderlineStyles.Single;
            if (font.Strikeout)
                cell.FontStrikeOut = true;
        }

        public PageItemCollection Children
        {
            get
            {
                // Created lazily, so cells without children allocate nothing, and Render treats
                // null and empty alike.
                if (children == null)
                {
                    children = new PageItemCollection();
                }
                return children;
            }
        }

        public ItemStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        public int RowSpanCount
        {
            get
            {
                return this.rowSpanCount;
            }
            set
            {
                this.rowSpanCount = value;
            }
        }


        public int ColSpanCount
        {
            get
            {
                return this.colSpanCount;
            }
            set
            {
                this.colSpanCount = value;
            }
        }


        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
        public virtual AR.Border Border
        {
            get
            {
                return this.border;
            }
            set
            {
                this.border = value;
            }
        }
        private void ArBorderToExcelBorder(CellStyle cell)
        {
            // With no border, the cell keeps the border settings from its reset state.
            if (this.border == null)
                return;
            if (cell == null)
                throw new System.ArgumentNullException("cell");
            AR.Border border = this.border;
            // Each side gets its own style and color, so the sides can differ.
            cell.BorderTopStyle = ArBorderLineStyleToExcelBorderLineStyle(border.TopStyle);
            cell.BorderTopColor = border.TopColor;
            cell.BorderLeftStyle = ArBorderLineStyleToExcelBorderLineStyle(border.LeftStyle);
            cell.BorderLeftColor = border.LeftColor;
            cell.BorderRightStyle = ArBorderLineStyleToExcelBorderLineStyle(border.RightStyle);
            cell.BorderRightColor = border.RightColor;
            cell.BorderBottomStyle = ArBorderLineStyleToExcelBorderLineStyle(border.BottomStyle);
            cell.BorderBottomColor = border.BottomColor;
        }

        private static ST.BorderLineStyle
            ArBorderLineStyleToExcelBorderLineStyle(AR.BorderLineStyle lineStyle)
        {
            // Several source styles share a target: Dot and ThickDot both give Dotted, and Double
            // and ThickDouble both give Double. For solid lines, Solid becomes Thin, ThickSolid
            // Medium and ExtraThickSolid Thick.
            switch (lineStyle)
            {
                case AR.BorderLineStyle.Dash:
                    return ST.BorderLineStyle.Dashed;
                case AR.BorderLineStyle.DashDot:
                    return ST.BorderLineStyle.DashDot;
                case AR.BorderLineStyle.DashDotDot:
                    return ST.BorderLineStyle.DashDotDot;
                case AR.BorderLineStyle.Dot:
                    return ST.BorderLineStyle.Dotted;
                case AR.BorderLineStyle.Double:
                    return ST.BorderLineStyle.Double;
                case AR.BorderLineStyle.None:
                    return ST.BorderLineStyle.None;
                case AR.BorderLineStyle.Solid:
                    return ST.BorderLineStyle.Thin;
                case AR.BorderLineStyle.ThickSolid:
                    return ST.BorderLineStyle.Medium;
                case AR.BorderLineStyle.ExtraThickSolid:
                    return ST.BorderLineStyle.Thick;
                case AR.BorderLineStyle.ThickDash:
                    return ST.BorderLineStyle.MediumDashed;
                case AR.BorderLineStyle.ThickDashDot:
                    return ST.BorderLineStyle.MediumDashDot;
                case AR.BorderLineStyle.ThickDashDotDot:
                    return ST.BorderLineStyle.MediumDashDotDot;
                case AR.BorderLineStyle.ThickDot:
                    return ST.BorderLineStyle.Dotted;
                case AR.BorderLineStyle.ThickDouble:
                    return ST.BorderLineStyle.Double;
                default:
                    // Any style not listed becomes Medium.
                    return ST.BorderLineStyle.Medium;
            }
        }
    }
}
