/*
 * Turns a cell's numeric value into a text drawing element for a printed sheet page. The renderer
 * holds the cell's value, position, format, page context and page settings in plain properties,
 * and these must be set before rendering because the Workbook, Size and DigitWidth helpers read
 * through IsGroup. GetDescendants drives the work: it resolves the format and alignment, insets
 * the cell bounds by padding and alignment offsets, and then takes one of three paths: accounting
 * layout, shrink-to-fit text, or formatted text. Text that does not fit is replaced by a run of
 * '#' sized to the cell, unless the workbook's NumberFitMode is Overflow.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// It is used to calculate the actual display information of cell data.
    /// </summary>
    abstract class CellRenderBase : ViewModelItem
    {
        /// <summary>
        /// Its CellPadding string is parsed by GetPaddingInsets; when this field or that string is
        /// null the padding is zero.
        /// </summary>
        public StyleOverride Padding;

        /// <summary>
        /// Cache for DigitWidth, where -1 means not yet measured; it is only assigned inside that
        /// getter and is never reset afterwards.
        /// </summary>
        double digitWidth = -1;

        #region Members

        /// <summary>
        /// Backing fields for the public properties below; the property names differ from these
        /// field names, so map them through the getters.
        /// </summary>
        object cellValue;
        double cellX, cellY;
        PrintSheetPage context;
        PageSettings pageSettings;
        IconSetSelection? iconSet;
        string displayText;
        CellFormat3 cellFormat;
        /// <summary>
        /// margin is subtracted from the width in Bounds2; widthAdjust trims the left edge in
        /// AdjustForAlignment when it is positive.
        /// </summary>
        double margin, widthAdjust;
        #endregion

        #region Public Members
        /// <summary>
        /// Value of the cell.
        /// </summary>
        public object Visible2
        {
            // GetDescendants casts this value to double, so a non-double value makes rendering
            // throw.
            get
            {
                return this.cellValue;
            }
            set
            {
                this.cellValue = value;
            }
        }
        /// <summary>
        /// X of the cell.
        /// </summary>
        public double Bounds
        {
            // Used as the left coordinate of Bounds2, and through it of every content rectangle.
            get
            {
                return this.cellX;
            }
            set
            {
                this.cellX = value;
            }
        }
        /// <summary>
        /// Y of the cell.
        /// </summary>
        public double LocalBounds
        {
            get
            {
                return this.cellY;
            }
            set
            {
                this.cellY = value;
            }
        }
        /// <summary>
        /// Information required by this Model.
        /// </summary>
        public PrintSheetPage IsGroup
        {
            // Workbook, Size and DigitWidth all dereference this context, so it must be set before
            // any of them is read.
            get
            {
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }

        /// <summary>
        /// Page settings used when rendering.
        /// </summary>
        public PageSettings PageOptions
        {
            // ApplyBlackAndWhite reads BlackAndWhite from this, so it must be non-null whenever a
            // colour is resolved.
            get
            {
                return this.pageSettings;
            }
            set
            {
                this.pageSettings = value;
            }
        }

        /// <summary>
        /// Cell type information.
        /// </summary>
        public IconSetSelection? Parent
        {
            // Only HasValue is used here: it is passed as isPercent, which makes
            // AdjustForAlignment (at rotation 0) and ApplyFitOffset reserve 14 units on the left.
            get
            {
                return this.iconSet;
            }
            set
            {
                this.iconSet = value;
            }
        }

        /// <summary>
        /// Text passed on to the rendered elements.
        /// </summary>
        public string Children
        {
            get
            {
                return this.displayText;
            }
            set
            {
                this.displayText = value;
            }
        }

        /// <summary>
        /// Cell render information.
        /// </summary>
        public CellFormat3 X
        {
            // May be null; GetFormat then falls back to the workbook's defined style 0, and the
            // alignment resolvers return General and Bottom.
            get
            {
                return this.cellFormat;
            }
            set
            {
                this.cellFormat = value;
            }
        }

        /// <summary>
        /// Margin of this Model
        /// </summary>
        public double Y
        {
            // Subtracted from base.Width in Bounds2.
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }

        /// <summary>
        /// Width adjustment.
        /// </summary>
        public double Width
        {
            // Only values above zero take effect, trimmed from the left edge of the aligned
            // rectangle.
            get
            {
                return this.widthAdjust;
            }
            set
            {
                this.widthAdjust = value;
            }
        }

        /// <summary>
        /// Bounds of the cell without the margin.
        /// </summary>
        public virtual DoubleRect Bounds2
        {
            // A new rectangle is built on every read. Example: Bounds 10, LocalBounds 20,
            // base.Width 80, Y 5 and base.Height 18 give (10, 20, 75, 18).
            get
            {
                return new DoubleRect(this.Bounds, this.LocalBounds, base.Width - this.Y, base.Height);
            }
            set
            {
                // The rectangle cannot be assigned directly; it changes only through Bounds,
                // LocalBounds, Y and the base size.
                throw new NotSupportedException();
            }
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// The worksheet of the current context.
        /// </summary>
        protected Worksheet2 Workbook {
            get
            {
                // Returns the page context's sheet; its Book supplies styles, formatters, fonts
                // and workbook-wide layout settings.
                return this.IsGroup.Sheet;
            }
        }

        /// <summary>
        /// Return the TextManager provided in the Model.
        /// </summary>
        protected IValueFactory Size
        {
            get
            {
                // The settings object from the page context, used to create font metrics and to
                // measure text.
                return this.IsGroup.Context.Settings;
            }
        }

        /// <summary>
        /// It is easy to obtain the effective width of the string '#' referred to by each structure.
        /// </summary>
        protected double DigitWidth
        {
            get
            {
                // Measured once from Size.Metrics and cached, so later changes to the settings are
                // not picked up.
                if (digitWidth < 0)
                {
                    digitWidth = this.Workbook.Book.MeasureValue(Size.Metrics);
                }
                return digitWidth;
            }
        }
        #endregion
        /// <summary>
        /// Shared by all instances; used only when FormatAccounting meets an unsupported formatter
        /// kind.
        /// </summary>
        static readonly ILogger Logger = LogHelper.GetLogger<CellRenderBase>();

        #region Method
        /// <summary>
        /// Constructor of AbstractStructure.
        /// </summary>
        protected CellRenderBase()
        {
        }

        /// <summary>
        /// Determine cell render information.
        /// </summary>
        protected CellFormat3 GetFormat(CellRenderBase cell)
        {
            // Reads the format of the cell that is passed in, not this instance's.
            var result = cell.X;
            if (result == null)
            {
                // A cell without its own format falls back to the workbook's defined style at
                // index 0.
                result = this.Workbook.Book.GetDefinedStyle((int)0);
            }
            return result;
        }

        /// <summary>
        /// According to TextInfo returns TextModel.
        /// </summary>
        protected DoubleSize CreateLayout(FontStyle2 font)
        {
            // GetDescendants uses the returned Width as the per-character width for character
            // counts and passes the whole size to AdjustForAlignment.
            return this.Size.CreateNumberValue(font.Name, font.Size, font.Bold, font.Italic);
        }

        /// <summary>
        /// Convert font information to a style key.
        /// </summary>
        internal static FontStyleKey CreateCellInfo(FontStyle2 font)
        {
            // The key carries name and decorations but no size, so every TextElement sets FontSize
            // separately.
            return new FontStyleKey { FontName = font.Name, Bold = font.Bold, Italic = font.Italic, Underline = font.Underline, Strikethrough = font.Strike };
        }

        /// <summary>
        /// Get Color, Determine whether it is blackAndWhite mode.
        /// </summary>
        public Color2 ApplyBlackAndWhite(Color2 color)
        {
            // In black-and-white mode every colour is replaced by the same Color2.w value,
            // whatever was passed in.
            if (PageOptions.BlackAndWhite)
                return Color2.w;
            else
                return color;
        }

        /// <summary>
        /// Get HAlign
        /// </summary>
        internal HorizontalAlignment ResolveHorizontalAlignment(CellRenderBase cell, string formatCode, object value)
        {
            // Stays General when the cell has no format or no alignment.
            HorizontalAlignment hAlign = HorizontalAlignment.General;

            CellFormat3 format = cell.X;
            if (format != null && format.Alignment != null)
            {
                hAlign = format.Alignment.HorizontalAlign;
                if (hAlign == HorizontalAlignment.General)
                {
                    // Only a General alignment is refined here. Rotation 255 (stacked vertical
                    // text) centers, 1–89 aligns left and 91–179 aligns right. For example, 45
                    // gives Left and 135 gives Right; exactly 90 or 180 keeps General.
                    if (format.Alignment.TextRotation == 255)
                    {
                        hAlign = HorizontalAlignment.Center;
                    }
                    else if (format.Alignment.TextRotation > 0 && format.Alignment.TextRotation < 90)
                    {
                        hAlign = HorizontalAlignment.Left;
                    }
                    else if (format.Alignment.TextRotation > 90 && format.Alignment.TextRotation < 180)
                    {
                        hAlign = HorizontalAlignment.Right;
                    }
                    else if (format.Alignment.TextRotation != 90 &&
                        format.Alignment.TextRotation != 180)
                    {
                        // For rotation 0 and any other value not covered above, the number
                        // formatter chooses the alignment from the value; a null format code is
                        // treated as "General".
                        switch (Workbook.Book.FindNamedItem(formatCode ?? "General").GetAlignment(value))
                        {
                            case HorizontalAlignment2.Left:
                                hAlign = HorizontalAlignment.Left;
                                break;
                            case HorizontalAlignment2.Center:
                                hAlign = HorizontalAlignment.Center;
                                break;
                            case HorizontalAlignment2.Right:
                                hAlign = HorizontalAlignment.Right;
                                break;
                            case HorizontalAlignment2.Stretch:
                                // Stretch is turned into a type-based default: doubles go right,
                                // strings left, and anything else is centered.
                                if (value is double)
                                {
                                    hAlign = HorizontalAlignment.Right;
                                }
                                else if (value is string)
                                {
                                    hAlign = HorizontalAlignment.Left;
                                }
                                else
                                {
                                    hAlign = HorizontalAlignment.Center;
                                }
                                break;
                            // Any other result from the formatter keeps General.
                            default:
                                break;
                        }
                    }
                }
            }

            return hAlign;
        }

        /// <summary>
        /// Get VAlign
        /// </summary>
        protected VerticalAlignment ResolveVerticalAlignment(CellRenderBase cell)
        {
            // Bottom is the default when no alignment is defined.
            VerticalAlignment vAlign = VerticalAlignment.Bottom;
            if (cell.X != null && (cell.X.Alignment != null))
            {
                vAlign = cell.X.Alignment.VerticalAlign;
            }

            return vAlign;
        }

        /// <summary>
        /// Convert number to value according to the separator length and header length.
        /// </summary>
        private string FormatNumberText(double value, int maxLength, double charWidth, double availableWidth, CellFormat3 format,
            out bool isCustomFormat, out bool exceeds)
        {
            // A width limit of zero or less yields null, which GetDescendants turns into no
            // element. Example: a 5-unit box with 7-unit characters gives maxChars 0, so nothing
            // is drawn.
            if (maxLength <= 0)
            {
                isCustomFormat = false;
                exceeds = false;
                return null;
            }

            // The formatter is looked up first so that the General path below can use its section
            // info.
            IFormatter formatter = Workbook.Book.FindNamedItem(format.FormatCode);
            // A non-General code returns its formatted text without any width check; the caller
            // then measures it with the real font because isCustomFormat is true.
            if (!string.IsNullOrEmpty(format.FormatCode) &&
                !string.Equals(format.FormatCode, "General", StringComparison.OrdinalIgnoreCase))
            {
                isCustomFormat = true;
                exceeds = false;
                return formatter.FormatText(value);
            }

            isCustomFormat = false;

            // Every character is counted as charWidth; a width of zero or less (callers pass -1)
            // sets the measure's auto flag for unlimited formatting.
            var op = new FixedWidthMeasure(charWidth, availableWidth <= 0);
            var text = formatter.GetSectionInfo().FormatTextWithContext(value, op, availableWidth);
            // A null result from the formatter means the number could not fit, so exceeds is set
            // and "#" is returned.
            exceeds = text == null;
            return text ?? "#";
        }

        /// <summary>
        /// Horizontal and Vertical Offset
        /// </summary>
        protected virtual DoubleRect AdjustForAlignment(DoubleRect bounds, DoubleSize textSize,
            HorizontalAlignment hAlign, VerticalAlignment vAlign, double angel, int indent, bool isPercent)
        {
            // A negative indent is clamped to 0 so it never widens the bounds.
            indent = Math.Max(0, indent);
            //计算偏移
            if (this.Workbook.Book.WorkbookModel.LayoutFlags != null && this.Workbook.Book.WorkbookModel.LayoutFlags.Enabled)
            {
                // With the workbook's layout flags enabled, a fixed width of 4.5 replaces the
                // measured character width for the insets below.
                textSize.Width = 4.5;
            }
            if (angel == 90 || angel == 180)
            {
                // Text at 90 or 180 is only inset on all sides by a quarter of the character
                // width, and no indent is applied; an 8-unit width gives an inset of 2.
                bounds.Inflate(-textSize.Width / 4);
            }
            else if (angel == 255)//竖排
            {
                bounds.Inflate(-textSize.Width / 4);
                // For stacked text, indent is measured in digit widths along the vertical axis:
                // from the bottom, from the top, or from both ends for Distributed.
                if (vAlign == VerticalAlignment.Bottom)
                {
                    bounds.InflateEdges(0, 0, 0, -DigitWidth * indent);
                }
                else if (vAlign == VerticalAlignment.Top)
                {
                    bounds.InflateEdges(0, -DigitWidth * indent, 0, 0);
                }
                else if (vAlign == VerticalAlignment.Distributed)
                {
                    bounds.InflateEdges(0, -DigitWidth * indent, 0, -DigitWidth * indent);
                }
            }
            else
            {
                if (isPercent && angel == 0)//加长数字
                {
                    // A rectangle with an icon-set selection at rotation 0 gives up 14 units on
                    // its left side.
                    bounds.InflateEdges(-14, 0, 0, 0);
                }

                // Horizontal inset is a quarter of the character width and vertical inset a sixth
                // of its height; for example 8 and 18 give 2 and 3.
                bounds.InflateXY(-textSize.Width / 4, -textSize.Height / 6);
                if (hAlign == HorizontalAlignment.Left)
                {
                    bounds.InflateEdges(-DigitWidth * indent, 0, 0, 0);
                }
                else if (hAlign == HorizontalAlignment.Right)
                {
                    bounds.InflateEdges(0, 0, -DigitWidth * indent, 0);
                }
                else if (hAlign == HorizontalAlignment.Distributed)
                {
                    // Distributed indent is applied to both sides but capped at half of the free
                    // space. Example: width 50, char width 8, DigitWidth 7 and indent 4 give 28,
                    // which is capped to 21 per side.
                    double markLeft = DigitWidth * indent;
                    if (markLeft * 2 > (bounds.Width - textSize.Width))
                    {
                        markLeft = (bounds.Width - textSize.Width) / 2;
                        bounds.InflateEdges(-markLeft, 0, -markLeft, 0);
                    }
                    else
                    {
                        bounds.InflateEdges(-markLeft, 0, -markLeft, 0);
                    }
                }
            }

            // The width adjustment is applied last, whatever the rotation.
            if (this.Width > 0)
            {
                bounds.InflateEdges(-this.Width, 0, 0, 0);
            }

            return bounds;
        }

        /// <summary>
        /// Formats with the cell's real font metrics; only the general layout kind gets the
        /// available width, and a null return means the text does not fit, which GetDescendants
        /// treats as overflow.
        /// </summary>
        private string FormatAccounting(double value, CellFormat3 format, DoubleRect bounds, INumberFormatter formatter)
        {
            var info = new CellSizeMeasurer(this.Size, format.Font);
            FormatSymbolInfo re;
            switch (formatter.Kind)
            {
                case CellFormatKind.TextLayout:
                    re = formatter.Format(value);
                    break;
                case CellFormatKind.DateTimeLayout:
                    re = formatter.FormatWithFlag(value, false);
                    break;
                case CellFormatKind.GeneralLayout:
                    re = formatter.FormatWithContext(value, info, bounds.Width);
                    break;
                default:
                    // Any other formatter kind is logged and then throws, so callers must only
                    // pass formatters that TryGetAccountingFormat produced.
                    LoggerExtensions.LogError(CellRenderBase.Logger, "Internal Error: Format mode is not accounting mode.",
                        Array.Empty<object>());
                    throw new InvalidOperationException("Internal Error: Format mode is not accounting mode.");
            }

            return FormatRenderer.RenderLayoutOrNull(re, info, bounds.Width);
        }

        /// <summary>
        /// Builds the display element for the numeric value of the cell.
        /// </summary>
        protected DrawingElement GetDescendants()
        {
            // Unboxes the cell value, so a value that is not a double throws here.
            var value = (double)Visible2;
            CellFormat3 format = null;

            // When zeros are hidden, a zero is drawn only if the format code has a non-blank third
            // section. Example: "0;-0;\"-\"" continues, while "0.00" or "0;-0" returns null.
            if (value == 0 && !this.IsGroup.Sheet.SheetView.DisplayZeros)
            {
                format = this.GetFormat(this);

                if (string.IsNullOrWhiteSpace(format.FormatCode))
                {
                    return null;
                }

                var op = format.FormatCode.Split(';');
                if (op.Length < 3 || string.IsNullOrWhiteSpace(op[2]))
                {
                    return null;
                }
            }

            // Reuses the format already fetched by the zero check.
            if (format == null)
            {
                format = this.GetFormat(this);
            }

            var whc = this.CreateLayout(format.Font);
            var charWidth = whc.Width;

            if (format.Alignment == null)
            {
                // The new alignment is stored on the format object itself, so later reads in this
                // method and elsewhere see it.
                format.Alignment = new CellAlignment2();
            }
            var indent = format.Alignment.IndentLevel;
            var rotation = format.Alignment.TextRotation;

            HorizontalAlignment hAlign = ResolveHorizontalAlignment(this, format.FormatCode, this.Visible2);

            VerticalAlignment va = this.ResolveVerticalAlignment(this);

            // rect is the padded cell area and is kept as the clip bounds; result is the area
            // inset for alignment in which the text is laid out.
            DoubleRect rect = this.GetContentBounds();
            var result = this.AdjustForAlignment(rect, whc, hAlign, va, rotation, indent, this.Parent.HasValue);

            // Distributed or Justify on either axis, or WrapText, counts as wrapping; this
            // disables the accounting layout and changes the shrink-to-fit output.
            var isWrapped = (format.Alignment != null &&
                (hAlign == HorizontalAlignment.Distributed ||
                hAlign == HorizontalAlignment.Justify ||
                va == VerticalAlignment.Distributed ||
                va == VerticalAlignment.Justify || format.Alignment.WrapText));

            var text = ((string)null);
            var isCustomFormat = false;
            INumberFormatter numberFormatter = null;
            // Reports whether the value uses an accounting-style format and sets numberFormatter
            // for both accounting paths below.
            var Type = AccountingFormatter.TryGetAccountingFormat(format.FormatCode, value, Workbook.Book, ref numberFormatter);

            var shrinkToFit = format.Alignment != null && format.Alignment.ShrinkToFit && !(hAlign == HorizontalAlignment.Fill);
            // Rotation is treated as zero when it lies within 1e-15 of it.
            var noRotation = Math.Abs(rotation) < 1e-15;
            // The accounting layout is only built for unwrapped, non-shrinking, unrotated cells.
            var useAccounting = Type && !isWrapped && !shrinkToFit && noRotation;

            bool overflow = false;
            if (useAccounting)
            {
                var formatter = new AccountingFormatter
                {
                    Format = numberFormatter,
                    CellBorder = CellRenderBase.CreateCellInfo(format.Font),
                    Padding = format.Font.Size,
                    FontColor = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color)),
                    HorizontalAnchor = hAlign,
                    VerticalAnchor = va,
                    ContextBounds = result,
                    OuterBounds = rect,
                    TextValue = this.Children,
                    NumericValue = value,
                    Options = new CellSizeMeasurer(Size, format.Font),
                    ValueTypeCode = TypeCode.Double
                };

                // When the layout overflows, control falls through to the text path with overflow
                // set; it formats the value again and ends in the '#' fill.
                var element = formatter.BuildLayout();
                if (formatter.IsOverflow)
                {
                    overflow = true;
                }
                else
                    return element;
            }

            var exceeds = false;
            if (shrinkToFit)
            {
                // Shrink-to-fit formats without a width limit (100 characters, auto width) so the
                // whole number is kept and the font is scaled instead.
                text = FormatNumberText(value, 100, charWidth, -1, format, out isCustomFormat, out exceeds);
                if (isWrapped)
                {
                    // For wrapped text the element is given the full text and the ShrinkToFit
                    // flag, and no font scaling is done here.
                    return new TextElement
                    {
                        Text = text,
                        Format = CellRenderBase.CreateCellInfo(format.Font),
                        FontSize = format.Font.Size,
                        Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color)),
                        HorizontalAlign = hAlign,
                        VerticalAlign = va,
                        TextBounds = result,
                        ClipBounds = rect,
                        IsWrapped = true,
                        Rotation = rotation,
                        ShrinkToFit = true,
                        OriginalText = this.Children,
                    };
                }

                // Measured at the format's font size; this is the size scaled below.
                var textSize = this.Size.CreateTypedValue(text, format.Font, null, false, 0);

                var textElement = new TextElement();
                textElement.Text = text;
                textElement.Format = CellRenderBase.CreateCellInfo(format.Font);
                if (rotation == 90 || rotation == 180)
                {
                    // For 90/180 the text runs along the height. Example: size 11, height 40 and
                    // text width 80 give font size 5.5; a zero height blanks the text.
                    if (result.Height == 0)
                        textElement.Text = string.Empty;
                    else if (textSize.Width < result.Height)
                        textElement.FontSize = format.Font.Size;
                    else
                    {
                        textElement.FontSize = format.Font.Size * result.Height / textSize.Width;
                    }
                }
                else if (rotation == 255)
                {
                    // For stacked text each character takes 1.1 line heights, and this branch
                    // always rescales. Example: size 10, height 66, line height 12 and 5
                    // characters give 10·66/66 = 10.
                    if (result.Height == 0)
                        textElement.Text = string.Empty;
                    else
                        textElement.FontSize = format.Font.Size * result.Height / (textSize.Height * 1.1 * text.Length);
                }
                else
                {
                    // Horizontal text keeps its size when it fits and otherwise scales by width
                    // over text width; a zero width blanks the text.
                    if (result.Width == 0)
                        textElement.Text = string.Empty;
                    else if (textSize.Width < result.Width)
                        textElement.FontSize = format.Font.Size;
                    else
                    {
                        textElement.FontSize = format.Font.Size * result.Width / textSize.Width;
                    }
                }

                textElement.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color));
                textElement.HorizontalAlign = hAlign;
                textElement.VerticalAlign = va;
                textElement.TextBounds = result;
                textElement.ClipBounds = rect;
                textElement.Rotation = rotation;
                textElement.OriginalText = this.Children;

                return textElement;
            }

            // Character budget from the aligned width; for example 50 / 7 gives 7 characters.
            var maxChars = (int)(result.Width / charWidth);
            if (Type && noRotation)
            {
                // The accounting text is used when the cell is unrotated; a null result forces the
                // '#' fill, and otherwise its own length becomes the budget so the length check
                // cannot fail.
                text = FormatAccounting(value, format, result, numberFormatter);
                if (text == null)
                {
                    overflow = true;
                    text = "#";
                }
                else
                    maxChars = text.Length;
            }
            else if (indent > 0 || hAlign == HorizontalAlignment.Fill)
            {
                // Indent and Fill format without a limit; the length check below then decides
                // whether the text overflows.
                text = FormatNumberText(value, 100, charWidth, -1, format, out isCustomFormat, out exceeds);
            }
            else
            {
                // Otherwise General formatting is limited to the character budget and aligned
                // width, and may already report exceeds.
                text = FormatNumberText(value, maxChars, charWidth, result.Width, format, out isCustomFormat, out exceeds);
            }

            if (string.IsNullOrEmpty(text))
            {
                // A null or empty result draws nothing, including the zero-width case from
                // FormatNumberText.
                return null;
            }

            if (isCustomFormat)
            {
                // Custom-format text is measured with the real font: against the height for 90/180
                // and against the width for other angles, while stacked text is never marked as
                // exceeding here.
                var textWidth = this.Size.CreateTypedValue(text, format.Font, null, false, 0).Width;

                if (rotation == 90 || rotation == 180)
                {
                    if (textWidth > result.Height)
                    {
                        exceeds = true;
                    }
                }
                else if (rotation != 255 && textWidth > result.Width)
                {
                    exceeds = true;
                }
            }
            else if (text.Length > maxChars)
            {
                exceeds = true;
            }

            if (overflow)
            {
                exceeds = true;
            }

            if (!exceeds)
            {
                return new TextElement
                {
                    Text = text,
                    Format = CellRenderBase.CreateCellInfo(format.Font),
                    FontSize = format.Font.Size,
                    Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color)),
                    HorizontalAlign = hAlign,
                    VerticalAlign = va,
                    TextBounds = result,
                    ClipBounds = rect,
                    Rotation = rotation,
                    OriginalText = this.Children,
                };
            }

            // Overflow output: the cell is inset again, and the number of '#' characters that fit
            // is counted from the measured width of "#". For example, 40 / 7 gives 5.
            var fitRect = ApplyFitOffset(rect, charWidth, this.Parent.HasValue);
            var hashSize = this.Size.CreateTypedValue("#", format.Font, null, false, 0);
            if (rotation == 90 || rotation == 180)
            {
                maxChars = (int)(fitRect.Height / hashSize.Width);
            }
            else
            {
                maxChars = (int)(fitRect.Width / hashSize.Width);
            }
            if (maxChars == 0)
            {
                // If not even one '#' fits, nothing is drawn.
                return null;
            }
            // In Overflow mode the formatted text is kept and laid out in the fit rectangle,
            // clipped to rect; every other mode shows only the '#' run.
            if (this.Workbook.Book.WorkbookModel.NumberFitMode != NumbersFitMode.Overflow)
            {
                text = new string('#', maxChars);
            }

            return new TextElement
            {
                Text = text,
                Format = CellRenderBase.CreateCellInfo(format.Font),
                FontSize = format.Font.Size,
                Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color)),
                HorizontalAlign = hAlign,
                VerticalAlign = va,
                TextBounds = fitRect,
                ClipBounds = rect,
                Rotation = rotation,
                OriginalText = this.Children,
            };
        }

        /// <summary>
        /// Fixed-width measurer for General formatting: every character counts as CharWidth, so
        /// fitting comes down to character count times width.
        /// </summary>
        private class FixedWidthMeasure : INumberParser
        {
            private readonly double charWidth;
            private readonly bool isAuto;

            public FixedWidthMeasure(double charWidth, bool isAuto)
            {
                this.charWidth = charWidth;
                this.isAuto = isAuto;
            }

            public double CharWidth
            {
                get
                {
                    return this.charWidth;
                }
            }

            public bool IsAuto
            {
                get
                {
                    return this.isAuto;
                }
            }

            /// <summary>
            /// Null or empty text measures 0; otherwise, for example, 5 characters at width 7
            /// measure 35.
            /// </summary>
            public double MeasureString(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return 0;
                }

                return this.CharWidth * text.Length;
            }

            /// <summary>
            /// Same rule for a character buffer: a null or empty buffer measures 0.
            /// </summary>
            public double MeasureValue(ICharBuffer buffer)
            {
                if (buffer == null || buffer.Length == 0)
                {
                    return 0;
                }

                return this.CharWidth * buffer.Length;
            }

            /// <summary>
            /// The explicit interface members forward to the public ones, so Scale is the character
            /// width and IsRounded is the auto flag.
            /// </summary>
            double INumberParser.Scale
            {
                get
                {
                    return this.CharWidth;
                }
            }

            bool INumberParser.IsRounded
            {
                get
                {
                    return this.IsAuto;
                }
            }

            double INumberParser.ParseText(string text)
            {
                return this.MeasureString(text);
            }

            double INumberParser.ParseBuffer(ICharBuffer buffer)
            {
                return this.MeasureValue(buffer);
            }
        }

        internal DoubleRect GetContentBounds()
        {
            // Each side of Bounds2 is inset by its padding. Example: (10, 20, 75, 18) with padding
            // 2 on every side gives (12, 22, 71, 14).
            var padding = this.GetPaddingInsets();
            var re = new DoubleRect(this.Bounds2.X + padding.Left, this.Bounds2.Y + padding.Top, this.Bounds2.Width - padding.Left - padding.Right, this.Bounds2.Height - padding.Top - padding.Bottom);
            return re;
        }
        internal PaddingValues GetPaddingInsets()
        {
            // Zero on every side unless a CellPadding string is present to parse.
            PaddingValues res = new PaddingValues(0);
            if (this.Padding != null && this.Padding.CellPadding != null)
            {
                res = PaddingValues.Parse(this.Padding.CellPadding);
            }
            return res;
        }

        /// <summary>
        /// Returns the Offset on the right is used to hide overflow values when draw.
        /// </summary>
        protected DoubleRect ApplyFitOffset(DoubleRect bounds, double charWidth, bool isPercent)
        {
            if (isPercent)
            {
                // Reserves the same 14 units on the left for icon-set cells as AdjustForAlignment
                // does at rotation 0.
                bounds.InflateEdges(-14, 0, 0, 0);
            }

            // Only the horizontal extent is inset, by a quarter of the character width, and the
            // vertical extent is left as it is.
            bounds.InflateXY(-charWidth / 4, 0);
            return bounds;
        }
        #endregion

    }
}
