/*
 * Lays out a checkbox cell for printing. The cell value is mapped to checked, unchecked or
 * indeterminate, a caption is picked for that state, and a box and caption are sized, placed and
 * emitted as drawing elements. OnUpdateLayout drives the work: it measures the caption and box,
 * MeasureContent sizes the pair as one block, AlignContent places that block in the cell, and
 * ArrangeParts splits it into box and text rectangles. Every option lookup reads the spec field
 * set by the constructor and falls back to a default when spec or the option is null.
 */
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Renderer for one cell whose style marks it as a checkbox; PageRenderer.CreateCellRenderer
    /// builds it when the style Identifier is "5".
    /// </summary>
    internal class CheckBoxCell : CellRenderer
    {
        /// <summary>
        /// Options for the box, read only through the helper methods below; it may be null, and
        /// each helper then returns its default.
        /// </summary>
        GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec spec;
        /// <summary>
        /// Returns the spec passed to the constructor, unchanged.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec HitTestEnabled { get => this.spec; }

        int GetBoxSize()
        {
            if (this.spec?.Value == null)
            {
                return 12;
            }
            return System.Convert.ToInt32(DoubleOrTextValue.ToDouble(this.spec.Value));
        }

        /// <summary>
        /// True only when Value holds the exact, case-sensitive text "auto"; OnUpdateLayout then
        /// sizes the box from the font height and does not call GetBoxSize.
        /// </summary>
        bool IsAutoSize()
        {
            return this.spec?.Value != null && this.spec.Value.TextValue == "auto";
        }

        /// <summary>
        /// Where the box sits relative to its caption, cast from the spec's Index. With no Index it
        /// is Right, which ArrangeParts lays out as box first, caption after it.
        /// </summary>
        CheckBoxAlign GetAlignment()
        {
            if (this.spec?.Index == null)
            {
                return CheckBoxAlign.Right;
            }
            return (CheckBoxAlign)this.spec.Index.Value;
        }

        /// <summary>
        /// Whether a cell with no value shows as indeterminate (GetCheckState returns null) rather
        /// than unchecked; false when Wrap is unset.
        /// </summary>
        bool AllowsIndeterminate()
        {
            if (this.spec?.Wrap == null)
            {
                return false;
            }
            return this.spec.Wrap.Value;
        }

        public CheckBoxCell(GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec spec, PrintSheetPage page, PageSettings settings) : base(page, settings)
        {
            this.spec = spec;
        }

        /// <summary>
        /// Builds the cell's drawing in order: measure caption and box, size the combined block,
        /// fit it into the cell after borders and padding, then place the outline, state mark and
        /// caption. The finished container replaces Content.
        /// </summary>
        protected override void OnUpdateLayout()
        {
            // Cells without their own format use the workbook's defined style 0, so format.Font is
            // read below without a null check.
            CellFormat3 format = this.X ?? this.Workbook.Book.GetDefinedStyle(0);
            string caption = GetCaption();
            DoubleSize textSize = TextMeasurer.Instance.CreateTypedValue(caption, format.Font, null, false, 0);
            DoubleSize fontSize = this.CreateLayout(format.Font);
            DoubleSize boxSize;
            // An auto box is a square whose side is the font's line height; otherwise the point
            // size from GetBoxSize is converted to pixels and scaled by DrawingScale.
            if (this.IsAutoSize())
            {
                boxSize = new DoubleSize(fontSize.Height, fontSize.Height);
            }
            else
            {
                boxSize = new DoubleSize(FormulaUtil.PointsToPixels(this.GetBoxSize(), -1) * DrawingScale, FormulaUtil.PointsToPixels(this.GetBoxSize(), -1) * DrawingScale);
            }
            DoubleSize contentSize = this.MeasureContent(boxSize, textSize);
            // Without an Alignment on the format the block defaults to bottom; General is then
            // treated as Left, whether it came from this default or from the format.
            HorizontalAlignment horizontal = HorizontalAlignment.General;
            VerticalAlignment vertical = VerticalAlignment.Bottom;
            if (format.Alignment != null)
            {
                horizontal = format.Alignment.HorizontalAlign;
                vertical = format.Alignment.VerticalAlign;
            }
            if (horizontal == HorizontalAlignment.General)
            {
                horizontal = HorizontalAlignment.Left;
            }

            DrawingContainer container = new DrawingContainer();
            // The starting rectangle is narrowed in steps, border space first and then content
            // bounds; each helper's result is assigned back so the next step sees it.
            DoubleRect area = new DoubleRect(((CellRenderBase)this).Bounds, ((CellRenderBase)this).LocalBounds, ((ViewModelItem)this).Width - this.Y, ((ViewModelItem)this).Height);
            area = this.ReserveBorderSpace(container, area, this);
            area = this.GetContentBounds(area);
            this.DrawWorksheetBackground(container);
            // A negative inflate pulls the area in by a quarter of the box width, e.g. a 16 px box
            // leaves a 4 px margin, before the block is aligned inside it.
            area.Inflate(-boxSize.Width / 4);
            DoubleRect contentArea = this.AlignContent(area, contentSize, horizontal, vertical);

            this.ArrangeParts(boxSize, textSize, contentArea, horizontal, vertical, out DoubleRect boxArea, out DoubleRect textArea);
            // The outline is built from boxArea before the indeterminate branch shrinks it.
            // DoubleRect is a struct (it starts as default and has its fields set), so that later
            // change does not move the outline.
            StrokeShape box = new StrokeShape(boxArea, Color2.w, 1);
            container.Elements.Add(box);
            bool? state = this.GetCheckState();
            // Indeterminate draws a fill 2 px inside the outline; checked draws the mark from
            // CreateFilterIcon; unchecked leaves the box empty.
            if (!state.HasValue)
            {
                boxArea.Inflate(-2);
                BackgroundFill fill = new BackgroundFill(boxArea, Color2.bq, null);
                container.Elements.Add(fill);
            }
            else if (state == true)
            {
                FreeformScaler mark = CellRenderer.CreateFilterIcon(boxArea);
                container.Elements.Add(mark);
            }
            // The caption is drawn in the cell's font, with its colour passed through
            // ApplyBlackAndWhite; a null caption still produces a text element.
            TextElement text = new TextElement();
            text.Text = caption;
            text.TextBounds = textArea;
            text.Format = CellRenderBase.CreateCellInfo(format.Font);
            text.FontSize = format.Font.Size;
            text.Foreground = this.ApplyBlackAndWhite(this.Workbook.Book.GetFontInfo(format.Font.Color));
            container.Elements.Add(text);
            this.Content = container;
        }

        /// <summary>
        /// Splits the aligned block into box and caption rectangles with a fixed 3 px gap. Left
        /// puts the caption first and the box after it; Right does the reverse; both centre each
        /// part vertically in area. Top stacks caption over box, and Bottom (any other value)
        /// stacks box over caption; horizontal then sets left, right or centred placement for each
        /// part separately.
        /// </summary>
        void ArrangeParts(DoubleSize boxSize, DoubleSize textSize, DoubleRect area, HorizontalAlignment horizontal, VerticalAlignment vertical, out DoubleRect boxArea, out DoubleRect textArea)
        {
            boxArea = default(DoubleRect);
            textArea = default(DoubleRect);
            if (this.GetAlignment() == CheckBoxAlign.Left)
            {
                textArea.X = area.Left;
                textArea.Y = area.Top + (area.Height / 2) - (textSize.Height / 2);
                textArea.Width = textSize.Width;
                textArea.Height = textSize.Height;

                boxArea.X = textArea.Right + 3;
                boxArea.Y = area.Top + (area.Height / 2) - (boxSize.Height / 2);
                boxArea.Width = boxSize.Width;
                boxArea.Height = boxSize.Height;
            }
            else if (this.GetAlignment() == CheckBoxAlign.Right)
            {
                // For example, with area Left 10, Top 0, Height 20 and a 12 px box, the box lands
                // at (10, 4) and the caption starts at x 25.
                boxArea.X = area.Left;
                boxArea.Y = area.Top + (area.Height / 2) - (boxSize.Height / 2);
                boxArea.Width = boxSize.Width;
                boxArea.Height = boxSize.Height;
                textArea.X = boxArea.Right + 3;
                textArea.Y = area.Top + (area.Height / 2) - (textSize.Height / 2);
                textArea.Width = textSize.Width;
                textArea.Height = textSize.Height;
            }
            else if (this.GetAlignment() == CheckBoxAlign.Top)
            {
                textArea.Y = area.Top;
                textArea.Width = textSize.Width;
                textArea.Height = textSize.Height;
                boxArea.Y = textArea.Bottom + 3;
                boxArea.Width = boxSize.Width;
                boxArea.Height = boxSize.Height;
                if (horizontal == HorizontalAlignment.Left)
                {
                    boxArea.X = area.Left;
                    textArea.X = area.Left;
                }
                else if (horizontal == HorizontalAlignment.Right)
                {
                    boxArea.X = area.Right - boxSize.Width;
                    textArea.X = area.Right - textSize.Width;
                }
                else
                {
                    boxArea.X = area.Left + (area.Width / 2) - (boxSize.Width / 2);
                    textArea.X = area.Left + (area.Width / 2) - (textSize.Width / 2);
                }
            }
            else
            {
                boxArea.Y = area.Top;
                boxArea.Width = boxSize.Width;
                boxArea.Height = boxSize.Height;
                textArea.Y = boxArea.Bottom + 3;
                textArea.Width = textSize.Width;
                textArea.Height = textSize.Height;
                if (horizontal == HorizontalAlignment.Left)
                {
                    boxArea.X = area.Left;
                    textArea.X = area.Left;
                }
                else if (horizontal == HorizontalAlignment.Right)
                {
                    boxArea.X = area.Right - boxSize.Width;
                    textArea.X = area.Right - textSize.Width;
                }
                else
                {
                    boxArea.X = area.Left + (area.Width / 2) - (boxSize.Width / 2);
                    textArea.X = area.Left + (area.Width / 2) - (textSize.Width / 2);
                }
            }
        }

        /// <summary>
        /// Size of box and caption together: side by side for Left and Right (widths add, the
        /// larger height wins) and stacked for Top and Bottom (the larger width wins, heights add).
        /// Any other alignment value yields 0 by 0.
        /// </summary>
        DoubleSize MeasureContent(DoubleSize boxSize, DoubleSize textSize)
        {
            double width = 0;
            double height = 0;
            if (this.GetAlignment() == CheckBoxAlign.Left || this.GetAlignment() == CheckBoxAlign.Right)
            {
                width = boxSize.Width + textSize.Width;
                height = System.Math.Max(boxSize.Height, textSize.Height);
            }
            if (this.GetAlignment() == CheckBoxAlign.Top || this.GetAlignment() == CheckBoxAlign.Bottom)
            {
                width = System.Math.Max(boxSize.Width, textSize.Width);
                height = boxSize.Height + textSize.Height;
            }
            return new DoubleSize(width, height);
        }

        /// <summary>
        /// Places a block of the given size in area. Left and Top pin it to that edge, Right and
        /// Bottom to the far edge, and every other value centres it; e.g. width 40 centred in an
        /// area with Left 0 and Width 100 starts at 30.
        /// </summary>
        DoubleRect AlignContent(DoubleRect area, DoubleSize size, HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            double left = 0;
            double top = 0;
            if (horizontal == HorizontalAlignment.Left)
            {
                left = area.Left;
            }
            else if (horizontal == HorizontalAlignment.Right)
            {
                left = area.Right - size.Width;
            }
            else
            {
                left = area.Left + (area.Width / 2) - (size.Width / 2);
            }
            if (vertical == VerticalAlignment.Top)
            {
                top = area.Top;
            }
            else if (vertical == VerticalAlignment.Bottom)
            {
                top = area.Bottom - size.Height;
            }
            else
            {
                top = area.Top + (area.Height / 2) - (size.Height / 2);
            }
            return new DoubleRect(left, top, size.Width, size.Height);
        }

        /// <summary>
        /// Picks the caption for the checked, unchecked or indeterminate state. When that caption
        /// is null, it falls back to the spec's Font caption.
        /// </summary>
        string GetCaption()
        {
            string caption = null;
            bool? state = this.GetCheckState();
            if (state.HasValue)
            {
                if (state.Value)
                {
                    caption = this.spec?.Color;
                }
                else
                {
                    caption = this.spec?.Alignment;
                }
            }
            else
            {
                caption = this.spec?.Pattern;
            }
            return caption ?? this.spec?.Font?.Caption;
        }

        /// <summary>
        /// Maps the cell value to a state. A bool is used as is; a string is checked when
        /// non-empty, so "0" and "false" count as checked; a double or int is checked when
        /// non-zero; any other non-null value is checked. A null value is indeterminate only when
        /// AllowsIndeterminate is true, otherwise unchecked.
        /// </summary>
        bool? GetCheckState()
        {
            if (((CellRenderBase)this).Visible2 != null)
            {
                object value = ((CellRenderBase)this).Visible2;
                if (value is bool)
                {
                    return (bool)value;
                }
                else if (value is string text)
                {
                    return System.String.IsNullOrEmpty(text) == false;
                }
                else if (value is double number)
                {
                    return number != 0;
                }
                else if (value is int integer)
                {
                    return integer != 0;
                }
                else
                {
                    return true;
                }
            }
            else if (this.AllowsIndeterminate())
            {
                return null;
            }
            else
            {
                return false;
            }
        }
    }
}
