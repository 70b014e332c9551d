/*
 * Turns one cell's value and format into the drawing element assigned to Content each time layout
 * updates. OnUpdateLayout picks a path from the value in base.Visible2: a List<RichTextRun> goes
 * through BuildRichText, which measures the text, chooses between wrapping, shrinking and
 * overflowing, and hands the runs to BuildGroupShape; a double in a cell whose Bounds flag is set
 * uses the element from GetDescendants; anything else becomes one TextElement whose text comes
 * from the number format or from HitTestEnabled. Both text paths get their text rectangle from
 * AdjustForAlignment and the two alignment helpers, and both offset the Bounds2 clip rectangle by
 * the item's position before use.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class CellContent : CellRenderBase
    {
        private string text;
        private DoubleRect clipBounds;
        /// <summary>
        /// NaN until assigned through Visible2; AdjustForAlignment widens the text rectangle to
        /// this value only while Bounds is true.
        /// </summary>
        private double minimumWidth = double.NaN;
        /// <summary>
        /// Read and written through Bounds; when true, a double value takes the in-place path,
        /// AdjustForAlignment applies the minimum width, and the plain TextElement copies WrapText
        /// and ShrinkToFit from the alignment.
        /// </summary>
        private bool isInPlace = false;

        /// <summary>
        /// Holds the cell's text: it is the display text when the format code is empty or General,
        /// and it is the string BuildRichText measures and fits.
        /// </summary>
        public string HitTestEnabled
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

        /// <summary>
        /// Clip rectangle for the cell's text; both text paths offset it by minus the item's
        /// position before handing it on.
        /// </summary>
        public override DoubleRect Bounds2
        {
            get
            {
                return this.clipBounds;
            }

            set
            {
                this.clipBounds = value;
            }
        }

        public double Visible2
        {
            get
            {
                return this.minimumWidth;
            }

            set
            {
                this.minimumWidth = value;
            }
        }

        /// <summary>
        /// Declared with new, so it hides the inherited Bounds; code that holds this object as its
        /// base type reaches the base member instead of this flag.
        /// </summary>
        public new bool Bounds
        {
            get
            {
                return this.isInPlace;
            }

            set
            {
                this.isInPlace = value;
            }
        }

        protected override void OnUpdateLayout()
        {
            // Run lists are tested first, so rich text takes this path even when Bounds is set and
            // never reaches the number-format branch.
            if (base.Visible2 is List<RichTextRun>)
            {
                Content = this.BuildRichText();
            }
            else if (this.Bounds && base.Visible2 is double)
            {
                // The returned element is moved by minus the item's X and Y so it draws in
                // cell-local coordinates; a null result is assigned to Content as it is.
                DrawingElement inplaceShape = GetDescendants();
                if (inplaceShape != null)
                    inplaceShape.Translate(-((ViewModelItem)this).X, -((ViewModelItem)this).Y);
                Content = inplaceShape;
            }
            else
            {
                TextElement textElement = new TextElement();
                CellFormat3 format = this.GetFormat(this);
                string displayText = null;
                // Any code other than empty or General (compared case-insensitively, so "general"
                // also counts as General) formats the raw value through the named item; an empty
                // result returns before Content is assigned, so Content is not replaced on this
                // update.
                if (!string.IsNullOrEmpty(format.FormatCode) && string.Compare(format.FormatCode, "General", System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    displayText = Workbook.Book.FindNamedItem(format.FormatCode).FormatText(base.Visible2);
                    if (string.IsNullOrEmpty(displayText))
                        return;
                }
                else
                    displayText = this.HitTestEnabled;
                displayText = StringHelper.RemoveTabs(displayText);
                textElement.Text = displayText;
                textElement.Format = CellRenderBase.CreateCellInfo(this.X.Font);
                textElement.FontSize = this.X.Font.Size;
                textElement.Foreground = this.ApplyBlackAndWhite(base.IsGroup.Context.Workbook.GetFontInfo(this.X.Font.Color));
                textElement.OriginalText = this.Children;
                textElement.HorizontalAlign = this.GetHorizontalAlignment(this.X);
                textElement.VerticalAlign = GetVerticalAlignment(this.X);
                textElement.Rotation = this.X != null && this.X.Alignment != null ? this.X.Alignment.TextRotation : 0;
                var cellRect = new DoubleRect(0, 0, ((ViewModelItem)this).Width, ((ViewModelItem)this).Height);
                // Rotation is passed as 0 here, so the text rectangle always gets the horizontal
                // insets; the actual TextRotation goes to textElement.Rotation instead.
                textElement.TextBounds = AdjustForAlignment(cellRect, this.CreateLayout(this.X.Font), textElement.HorizontalAlign, textElement.VerticalAlign, 0, this.X.Alignment == null ? 0 : this.X.Alignment.IndentLevel, false);
                // Offsetting the clip by minus the item's X and Y puts it in the same cell-local
                // space as cellRect, whose origin is (0, 0).
                var clip = this.Bounds2;
                clip.Offset(-((ViewModelItem)this).X, -((ViewModelItem)this).Y);
                textElement.ClipBounds = new System.Nullable<DoubleRect>(clip);
                // Wrap and shrink settings are copied only for an in-place cell that has an
                // alignment; otherwise the element keeps the defaults TextElement starts with.
                if (this.Bounds && this.X.Alignment != null)
                {
                    textElement.IsWrapped = this.X.Alignment.WrapText;
                    textElement.ShrinkToFit = this.X.Alignment.ShrinkToFit;
                }
                Content = textElement;
            }
        }

        /// <summary>
        /// Chooses a layout for rich-text runs and returns the GroupShape from BuildGroupShape, or
        /// null when there is nothing to draw. Wrapping text goes straight through; otherwise
        /// newlines are dropped, the text is measured, and text that fits its rectangle for its
        /// rotation keeps that rectangle. Text that does not fit is scaled down when ShrinkToFit is
        /// set, or else, when the rectangle has no positive width, given a new rectangle as wide as
        /// the text so it runs past the cell.
        /// </summary>
        private DrawingElement BuildRichText()
        {
            var runs = base.Visible2 as List<RichTextRun>;
            var format = X;
            string text = HitTestEnabled;
            var fontLayout = this.CreateLayout(format.Font);
            double charWidth = fontLayout.Width;
            int indent = 0; double rotation = 0;
            if (format.Alignment != null) { indent = format.Alignment.IndentLevel; rotation = format.Alignment.TextRotation; }
            HorizontalAlignment hAlign = this.GetHorizontalAlignment(X);
            VerticalAlignment vAlign = GetVerticalAlignment(X);
            DoubleRect cellRect = new DoubleRect(0, 0, ((ViewModelItem)this).Width, ((ViewModelItem)this).Height);
            DoubleRect textRect = this.AdjustForAlignment(cellRect, fontLayout, hAlign, vAlign, rotation, indent, false);
            var clip = this.Bounds2;
            // Unlike OnUpdateLayout, this offset uses the item's Bounds.X and Bounds.Y rather than
            // X and Y.
            clip.Offset(-((ViewModelItem)this).Bounds.X, -((ViewModelItem)this).Bounds.Y);

            bool wrap = false;
            // Fill never wraps and turns Distributed or Justify vertical alignment into Bottom;
            // for any other horizontal alignment, WrapText or any Distributed or Justify alignment
            // turns wrapping on, so Justify with WrapText off still wraps.
            if (hAlign == HorizontalAlignment.Fill)
            {
                if (vAlign == VerticalAlignment.Distributed || vAlign == VerticalAlignment.Justify)
                    vAlign = VerticalAlignment.Bottom;
            }
            else
                wrap = (format.Alignment != null ? format.Alignment.WrapText : false) ||
                    hAlign == HorizontalAlignment.Distributed || hAlign == HorizontalAlignment.Justify ||
                    vAlign == VerticalAlignment.Distributed || vAlign == VerticalAlignment.Justify;

            if (wrap)
                return this.BuildGroupShape(runs, format, clip, textRect, hAlign, vAlign, Children, rotation, wrap);
            else
            {
                // Newlines are removed only for unwrapped text, so "a\nb" is measured and fitted
                // as "ab"; the runs passed on keep their own text.
                text = text.Replace("\n", "");

                if (string.IsNullOrEmpty(text))
                    return null;

                DoubleSize textSize = Size.CreateTypedValue(text, format.Font, base.Visible2, false, 0);

                bool vertText = false;
                // A font name starting with "@" marks stacked characters, whose extent is taken as
                // one text height per character, textSize.Height × text.Length.
                if (format.Font.Name.StartsWith("@", System.StringComparison.Ordinal))
                    vertText = true;

                // Fit test by rotation: 255 compares rectangle height with 1.1 × the height per
                // character; rotations from 0 up to 180, excluding 90 and 180, compare width,
                // while 90 and 180 compare height, each against the measured width or, for an "@"
                // font, the stacked extent. For example rotation 0 with width 60 and measured
                // width 50 fits and keeps the rectangle. Any other rotation matches no case and is
                // treated as not fitting.
                if (rotation == 255 && textRect.Height > textSize.Height * 1.1 * text.Length ||
                    (!vertText && rotation >= 0 && rotation < 90 && textRect.Width > textSize.Width) ||
                    (!vertText && rotation == 90 && textRect.Height > textSize.Width) ||
                    (!vertText && rotation > 90 && rotation < 180 && textRect.Width > textSize.Width) ||
                    (!vertText && rotation == 180 && textRect.Height > textSize.Width) ||
                    (vertText && rotation >= 0 && rotation < 90 && textRect.Width > textSize.Height * text.Length) ||
                    (vertText && rotation == 90 && textRect.Height > textSize.Height * text.Length) ||
                    (vertText && rotation > 90 && rotation < 180 && textRect.Width > textSize.Height * text.Length) ||
                    (vertText && rotation == 180 && textRect.Height > textSize.Height * text.Length))
                    return this.BuildGroupShape(runs, format, clip, textRect, hAlign, vAlign, Children, rotation, wrap);
                else
                {
                    double left;
                    double right;
                    // Shrink-to-fit (never for Fill): scale is the room available over the room
                    // needed, e.g. horizontal text 80 wide in a 40-wide rectangle gives 0.5, which
                    // BuildGroupShape multiplies into every run's font size. The 255, 90 and 180
                    // cases size from textRect.Height and also multiply by the context
                    // ScaleFactor; a zero height for 255, or a zero width otherwise, empties the
                    // text so null is returned.
                    if (format.Alignment != null && format.Alignment.ShrinkToFit && hAlign != HorizontalAlignment.Fill)
                    {
                        double scale = 1.0;
                        if (format.Alignment.TextRotation == 255.0)
                        {
                            if (textRect.Height == 0)
                            {
                                text = System.String.Empty;
                            }
                            else
                                scale = textRect.Height * base.IsGroup.Context.ScaleFactor / (textSize.Height * 1.1 * text.Length);
                        }
                        else if (format.Alignment.TextRotation == 90.0 || format.Alignment.TextRotation == 180.0)
                        {
                            if (textRect.Width == 0)
                            {
                                text = System.String.Empty;
                            }
                            else if (vertText)
                                scale = textRect.Height * base.IsGroup.Context.ScaleFactor / (textSize.Height * text.Length);
                            else
                                scale = textRect.Height * base.IsGroup.Context.ScaleFactor / textSize.Width;
                        }
                        else
                        {
                            if (textRect.Width == 0)
                            {
                                text = System.String.Empty;
                            }
                            else if (vertText)
                                scale = textRect.Width / (textSize.Height * text.Length);
                            else
                                scale = textRect.Width / textSize.Width;
                        }

                        if (System.String.IsNullOrEmpty(text))
                            return null;
                        else
                            return this.BuildGroupShape(runs, format, clip, textRect, hAlign, vAlign, Children, rotation, wrap, scale);
                    }
                    else
                    {
                        // Overflow placement: left is where the text starts and right = left +
                        // measured width. Only when textRect has no positive width is textRect
                        // rebuilt from these values, spanning the full cell height.
                        left = textRect.Left;
                        right = left + textSize.Width;
                        if (textRect.Width > 0)
                        {
                            if (hAlign == HorizontalAlignment.Right)
                            {
                                right = textRect.Right;
                                left = right - textSize.Width;
                            }
                            else if (hAlign == HorizontalAlignment.Center || hAlign == HorizontalAlignment.CenterContinuous)
                            {
                                left = (textRect.Left + textRect.Right) / 2.0 - textSize.Width / 2.0;
                                right = left + textSize.Width;
                            }
                        }
                        else
                        {
                            // With no usable rectangle the position is measured from the full
                            // cell, inset by a quarter of the font width plus DigitWidth per
                            // indent level; e.g. left alignment with charWidth 8, DigitWidth 7 and
                            // indent 1 starts at 0 + 2 + 7 = 9.
                            if (hAlign == HorizontalAlignment.Right)
                            {
                                right = cellRect.Right - charWidth / 4.0 - DigitWidth * indent;
                                left = right - textSize.Width;
                            }
                            else if (hAlign == HorizontalAlignment.Center || hAlign == HorizontalAlignment.CenterContinuous)
                            {
                                // Centred text sits on the cell's midpoint regardless of indent
                                // and can start at a negative left, extending past both sides of
                                // the cell.
                                left = (cellRect.Left + cellRect.Right) / 2.0 - textSize.Width / 2.0;
                                right = left + textSize.Width;
                            }
                            else
                            {
                                left = cellRect.Left + charWidth / 4.0 + DigitWidth * indent;
                                right = left + textSize.Width;
                            }
                            textRect = new DoubleRect(left, cellRect.Top, right - left, cellRect.Height);
                        }

                        return this.BuildGroupShape(runs, format, clip, textRect, hAlign, vAlign, Children, rotation, wrap);
                    }

                }
            }
        }

        /// <summary>
        /// Packs every run into a single TextLine whose leading TextRun carries settings: the
        /// rotation angle and a clone of format with the chosen alignments and wrap flag. Each
        /// run's font is cloned, filled from defaults, its colour resolved to RGB and its size
        /// multiplied by scale; the default scale of 0 means no scaling. The shape is anchored to
        /// the clip rectangle, uses layout as its Transform and the label argument as its Label.
        /// </summary>
        private GroupShape BuildGroupShape(List<RichTextRun> runs, CellFormat3 format, DoubleRect clip, DoubleRect layout, HorizontalAlignment hAlign, VerticalAlignment vAlign, string label, double rotation, bool wrap, double scale = 0)
        {
            GroupShape shape = new GroupShape();
            PathSettings settings = new PathSettings();
            settings.Angle = rotation;

            // The alignment is created on the caller's format, before cloning, because the next
            // lines write through Style.Alignment; format keeps this new alignment after the call.
            if (format.Alignment == null)
                format.Alignment = new CellAlignment2();

            settings.Style = format.Clone();
            settings.Style.Alignment.HorizontalAlign = hAlign;
            settings.Style.Alignment.VerticalAlign = vAlign;
            settings.Style.Alignment.WrapText = wrap;
            // IsFlipped is set only when wrapping meets ShrinkToFit; the non-wrapping shrink path
            // passes a scale instead.
            if (wrap && format.Alignment != null && format.Alignment.ShrinkToFit)
                settings.IsFlipped = true;

            List<TextLine> lines = new List<TextLine>();
            TextLine line = new TextLine();
            TextRun textRun = new TextRun(settings);
            line.Start = textRun;
            line.Runs = new List<TextSpan>();
            foreach (var run in runs)
            {
                TextSpan span = new TextSpan();
                CharacterFormat charFormat = new CharacterFormat(line.Start);
                var font = run.Font.Clone();
                font.ApplyDefaults();
                // When the run's font has no parts flagged, charFormat keeps the format built from
                // line.Start; otherwise a missing size comes from defined style 0, a missing
                // colour becomes Auto, and the flags are then set to All so every part counts as
                // given.
                if (font.Flags != FontParts.None)
                {
                    if ((font.Flags & FontParts.Size) != FontParts.Size)
                    {
                        font.Size = base.IsGroup.Context.Workbook.GetDefinedStyle(0).Font.Size;
                        font.Flags |= FontParts.Size;
                    }
                    if ((font.Flags & FontParts.Color) != FontParts.Color)
                    {
                        font.Color = default(ExcelColor);
                        font.Color.Kind = ColorKind.Auto;
                        font.Color.Flags = ColorParts.All;
                        font.Flags |= FontParts.Color;
                    }
                    font.Flags = FontParts.All;
                    charFormat.CharFormat = font;
                }
                // Runs after either branch, so any non-RGB colour is converted through ToRgbColor
                // before the size is scaled.
                charFormat.CharFormat.Color = ToRgbColor(charFormat.CharFormat.Color);
                if (scale != 0)
                {
                    charFormat.CharFormat.Size *= scale;
                }
                span.Format = charFormat;
                span.Text = run.Text;
                line.Runs.Add(span);
            }
            lines.Add(line);
            shape.Settings = settings;
            shape.Figures = lines;
            shape.Anchor = new System.Nullable<DoubleRect>(clip);
            shape.Transform = layout;
            shape.Label = label;
            return shape;
        }
        /// <summary>
        /// Non-RGB colours are resolved to RGB; Auto becomes the default text black (Color2.ap, the
        /// opaque black ShapeViewBuilder also gives an automatic run colour), others are looked up.
        /// </summary>
        private ExcelColor ToRgbColor(ExcelColor color)
        {
            if (color.Kind == ColorKind.RGB)
                return color;
            else
            {
                var rgbColor = new ExcelColor();
                rgbColor.Flags = color.Flags;
                rgbColor.Kind = ColorKind.RGB;
                if (color.Kind == ColorKind.Auto)
                    rgbColor.Value = Color2.ap.fl;
                else
                    rgbColor.Value = base.IsGroup.Context.Workbook.GetFontInfo(color).fl;
                return rgbColor;
            }
        }

        /// <summary>
        /// Turns the cell rectangle into the text rectangle with insets taken from size, the font's
        /// layout size: a quarter of size.Width on the sides, and for rotations other than 90, 180
        /// and 255 a sixth of size.Height vertically, with DigitWidth × indent moving or trimming
        /// the result. With size 8 × 12, indent 2 and an example DigitWidth of 7, the insets are 2
        /// and 2 and a left-aligned rectangle moves 14 to the right.
        /// </summary>
        protected override DoubleRect AdjustForAlignment(DoubleRect rect, DoubleSize size, HorizontalAlignment hAlign, VerticalAlignment vAlign, double rotation, int indent, bool reserveButtonSpace)
        {
            // Pixel-based column widths (WorkbookOptions.PixelBasedColumnWidth, the LayoutFlags
            // test PrintManager and Worksheet3 make the same way).
            if (base.IsGroup.Context.Workbook.WorkbookModel.LayoutFlags != null && base.IsGroup.Context.Workbook.WorkbookModel.LayoutFlags.Enabled)
            {
                // Overwrites the measured width, so the side inset becomes a fixed 4.5 / 4 = 1.125
                // whatever the font.
                size.Width = 4.5;
            }

            if (rotation == 90.0 || rotation == 180.0)
                rect.Inflate(-size.Width / 4.0);
            else if (rotation == 255.0)
            {
                rect.Inflate(-size.Width / 4.0);
                // Stacked text (255) loses the indent from the bottom, the top or both edges
                // depending on vAlign; other vertical alignments keep only the uniform inset.
                if (vAlign == VerticalAlignment.Bottom)
                    rect.InflateEdges(0, 0, 0, -DigitWidth * indent);
                else if (vAlign == VerticalAlignment.Top)
                    rect.InflateEdges(0, -DigitWidth * indent, 0, 0);
                else if (vAlign == VerticalAlignment.Distributed)
                    rect.InflateEdges(0, -DigitWidth * indent, 0, -DigitWidth * indent);
            }
            else
            {
                // Both calls in CellContent pass false, so this 14-unit trim is not reached from
                // this class.
                if (reserveButtonSpace && rotation == 0)
                    rect.InflateEdges(-14, 0, 0, 0);

                // Widening to the minimum width comes before the insets, so the padding is taken
                // out of the widened rectangle.
                if (this.Bounds)
                {
                    var minWidth = this.Visible2;
                    rect.Width = System.Math.Max(rect.Width, minWidth);
                }
                rect.InflateXY(-size.Width / 4.0, -size.Height / 6.0);
                if (hAlign == HorizontalAlignment.Left)
                    rect.X += DigitWidth * indent;
                else if (hAlign == HorizontalAlignment.Right)
                    rect.X -= DigitWidth * indent;
            }
            return rect;
        }

        private HorizontalAlignment GetHorizontalAlignment(CellFormat3 format)
        {
            HorizontalAlignment alignment = HorizontalAlignment.General;
            if (format != null)
            {
                // A missing alignment is created on the caller's format, so the TextRotation reads
                // below find an alignment.
                if (format.Alignment == null) format.Alignment = new CellAlignment2();
                alignment = format.Alignment.HorizontalAlign;
            }

            // General is resolved here: rotation strictly between 90 and 180 gives Right (e.g.
            // 135); a double at rotation 0 gives Right only under NumbersFitMode.Overflow;
            // everything else gives Left. The inner chain ends at the Left assignment, so the
            // CenterContinuous test pairs with the outer check and maps it to Center.
            if (alignment == HorizontalAlignment.General)
                if (format.Alignment.TextRotation > 90 && format.Alignment.TextRotation < 180)
                    alignment = HorizontalAlignment.Right;
                else if (format.Alignment.TextRotation == 0 && base.Visible2 is double && Workbook.Book.WorkbookModel.NumberFitMode == NumbersFitMode.Overflow)
                    alignment = HorizontalAlignment.Right;
                else
                    alignment = HorizontalAlignment.Left;
            else if (alignment == HorizontalAlignment.CenterContinuous)
                alignment = HorizontalAlignment.Center;
            return alignment;
        }
        private VerticalAlignment GetVerticalAlignment(CellFormat3 format)
        {
            // Bottom is the default when there is no alignment; unlike the horizontal helper,
            // nothing is written to format.
            VerticalAlignment alignment = VerticalAlignment.Bottom;
            if (format.Alignment != null) alignment = format.Alignment.VerticalAlign;
            return alignment;
        }
    }
}
