/*
 * Bridges spreadsheet text and pictures to GcPdf: it turns rich text documents and fonts into
 * GcPdf TextLayout and TextFormat objects, measures text, and builds GDI+ ImageAttributes colour
 * matrices for picture effects. ConvertToPdf walks each paragraph and its runs and asks
 * GetPdfTextFormat for the format of each piece, which fills gaps in fill, stroke and font size
 * from the default format. The MeasureText overloads that build a layout end in one private helper
 * that applies size limits, wrap mode and ZoomScale. PdfTextMeasurer and PdfTextLayout build a new
 * GcPdf layout on each call with the font converted by the printing context.
 */
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Numerics;
using GrapeCity.CalcEngine;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Text;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Printing;
using PictureColorType = GrapeCity.Spreadsheet.Drawing.PictureColorType;
using FlowDirection = GrapeCity.Documents.Text.FlowDirection;
using Image = GrapeCity.Documents.Drawing.Image;
using TextFormat = GrapeCity.Documents.Text.TextFormat;
using TextLayout = GrapeCity.Documents.Text.TextLayout;
using TextLine = GrapeCity.Spreadsheet.Printing.TextLine;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    sealed partial class PdfPrintingContext : PrintingContext
    {
        internal sealed partial class PdfDrawingContext : IDrawingContext
        {
            /// <summary>
            /// Builds one TextLayout holding every paragraph of the document. Paragraphs with runs
            /// are split into run text and the gaps around runs. A paragraph without runs is
            /// appended as one piece. Its format is chosen in this order: defaultFormat when the
            /// paragraph has none, then defaultTextFormat, then the shape's composite format, then
            /// defaultFormat merged under the paragraph's own format.
            /// </summary>
            internal TextLayout ConvertToPdf(GrapeCity.Drawing.TextDocument textDocument,
                GrapeCity.Drawing.TextFormat defaultFormat,
                Shape shape,
                GrapeCity.Drawing.Brush defaultTextFill,
                bool verticalText,
                GrapeCity.Drawing.TextFormat defaultTextFormat)
            {
                GcGraphics gdi = _graphics;
                Workbook workbook = _workbook;
                PdfPrintingContext printingContext = _context;
                TextLayout tl = gdi.CreateTextLayout();
                for (int i = 0, cnt = textDocument.ParagraphCount; i < cnt; i++)
                {
                    GrapeCity.Drawing.TextParagraph paragraph = textDocument[i];
                    int runCount = paragraph.TextRunCount;
                    if (runCount > 0 && paragraph.TextRunCount > 0)
                    {
                        int start = paragraph.Start;
                        int end = start + paragraph.Length;
                        string str;
                        for (int j = 0; j < runCount; j++)
                        {
                            int runStart, runEnd;
                            GrapeCity.Drawing.TextFormat textFormat = paragraph.GetRun(j, out runStart, out runEnd);
                            // Text before this run that no run covers takes the paragraph's
                            // default format.
                            if (start < runStart)
                            {
                                str = textDocument.Text.Substring(start, runStart - start);
                                tl.Append(str, GetPdfTextFormat(workbook, printingContext, paragraph.DefaultFormat, verticalText, defaultFormat, defaultTextFill));
                            }
                            // runEnd is inclusive, hence the + 1, and the next gap starts just
                            // after it. Example: a paragraph at 0 with length 10 and one run 3..5
                            // appends 0..2 with the paragraph format, then 3..5 with the run
                            // format merged over it, then 6..9 after the loop.
                            str = textDocument.Text.Substring(runStart, runEnd - runStart + 1);
                            tl.Append(str, GetPdfTextFormat(workbook, printingContext, GrapeCity.Drawing.TextFormat.Merge(textFormat, paragraph.DefaultFormat), verticalText, defaultFormat, defaultTextFill));
                            start = runEnd + 1;
                        }
                        // Trailing text after the last run, again in the paragraph's default
                        // format.
                        if (start < end)
                        {
                            str = textDocument.Text.Substring(start, end - start);
                            tl.Append(str, GetPdfTextFormat(workbook, printingContext, paragraph.DefaultFormat, verticalText, defaultFormat, defaultTextFill));
                        }
                    }
                    else
                    {
                        GrapeCity.Drawing.TextFormat format;
                        string str = paragraph.GetTextRun(0, out format);//This value useless
                        GrapeCity.Drawing.TextFormat paragraphFormat = paragraph.DefaultFormat;
                        if (paragraphFormat == null)
                        {
                            paragraphFormat = defaultFormat;
                        }
                        else
                        {
                            if (defaultTextFormat != null)
                            {
                                paragraphFormat = defaultTextFormat;
                            }
                            else
                            {
                                if (shape != null)
                                {
                                    paragraphFormat = shape.GetCompositeTextFormat(paragraphFormat, textDocument, workbook);
                                }
                                else
                                {
                                    if (defaultFormat != null)
                                    {
                                        // The paragraph format is merged into a clone rather than
                                        // into defaultFormat itself.
                                        var customFormat = defaultFormat.Clone(true);
                                        customFormat.Merge(paragraphFormat);
                                        paragraphFormat = customFormat;
                                    }
                                }

                            }
                        }
                        TextFormat textFormat = GetPdfTextFormat(workbook, printingContext, paragraphFormat, verticalText, defaultFormat, defaultTextFill);
                        // Without a fill brush, the text is filled with defaultTextFill only when
                        // the format has no stroke; otherwise it gets a transparent brush and is
                        // drawn hollow.
                        if (textFormat.FillBrush == null)
                        {
                            if (paragraphFormat.Stroke == null && defaultTextFill != null)
                            {
                                textFormat.FillBrush = printingContext.ConvertToPdf(defaultTextFill);
                            }
                            else
                            {
                                textFormat.FillBrush = new GrapeCity.Documents.Drawing.SolidBrush(System.Drawing.Color.Transparent);
                                textFormat.Hollow = true;
                            }
                        }
                        else
                        {
                            // An invisible fill is dropped and the text is marked hollow, so it is
                            // not painted with that brush.
                            if (!textFormat.FillBrush.Visible)
                            {
                                textFormat.FillBrush = null;
                                textFormat.Hollow = true;
                            }
                        }
                        tl.Append(str, textFormat);
                    }
                    // Breaks go only between paragraphs, so the last paragraph gets no break after
                    // it.
                    if (i != cnt - 1)
                        tl.AppendParagraphBreak();
                }
                // Vertical text here flows left to right, while the string overload of MeasureText
                // uses right to left.
                if (verticalText)
                    tl.FlowDirection = FlowDirection.VerticalLeftToRight;
                return tl;
            }
            /// <summary>
            /// Starts from the TextFormat the printing context builds for the format's font, then
            /// overrides the stroke, fill and font size.
            /// </summary>
            private TextFormat GetPdfTextFormat(IWorkbook workbook, PdfPrintingContext printingContext, GrapeCity.Drawing.TextFormat format, bool verticalText, GrapeCity.Drawing.TextFormat defaultFormat, GrapeCity.Drawing.Brush defaultTextFill)
            {
                Font font = format.ToFont(workbook);
                var tf = printingContext.ConvertToPdf(ref font, false);
                TextFormat textFormat = null;

                // A stroke pen is set only when the stroke is present and visible; otherwise
                // whatever the font conversion produced is kept.
                if (format.Stroke != null)
                {
                    if (format.Stroke.Visible)
                    {
                        GrapeCity.Documents.Drawing.Pen pen = printingContext.ConvertToPdf(format.Stroke);
                        tf.StrokePen = pen;
                    }
                }

                if (format.Fill != null)
                {
                    if (format.Fill.Visible)
                    {
                        GrapeCity.Documents.Drawing.Brush brush = printingContext.ConvertToPdf(format.Fill, default(GeometryFillMode), true);
                        tf.FillBrush = brush;
                    }
                    else
                    {
                        // A fill that is present but invisible still leaves a brush on the format,
                        // a transparent one, rather than leaving it unset.
                        tf.FillBrush = new GrapeCity.Documents.Drawing.SolidBrush(System.Drawing.Color.Transparent);
                    }
                }
                else
                {
                    // With no fill of its own, the piece takes the fill of defaultFormat's
                    // converted font, then defaultFormat.Fill, then defaultTextFill. With no
                    // defaultFormat, the brush from the font conversion stays; textFormat is kept
                    // for reuse in the size step below.
                    if (defaultFormat != null)
                    {
                        Font cellFont = defaultFormat.ToFont(workbook);
                        textFormat = printingContext.ConvertToPdf(ref cellFont, false);
                        GrapeCity.Drawing.Brush cellTextBrush = defaultFormat.Fill ?? defaultTextFill;

                        tf.FillBrush = textFormat.FillBrush ?? (cellTextBrush == null ? null : printingContext.ConvertToPdf(cellTextBrush, default(GeometryFillMode), true));
                    };
                }

                // A font size of zero means unset. The size then comes from defaultFormat's
                // converted font, reusing the conversion above if one was made; if that is also
                // zero, it comes from defaultFormat.FontSize directly.
                if (format.FontSize == 0.0)
                {
                    if (defaultFormat != null)
                    {
                        if (textFormat == null)
                        {
                            Font cellFont = defaultFormat.ToFont(workbook);
                            textFormat = printingContext.ConvertToPdf(ref cellFont, false);
                        }
                        tf.FontSize = textFormat.FontSize;
                    }

                    if (tf.FontSize == 0.0f)
                    {
                        tf.FontSize = (float)defaultFormat.FontSize;
                    }
                }
                else
                {
                    tf.FontSize = (float)format.FontSize;
                }

                // Vertical text keeps glyphs upright at quarter widths and does not treat a run as
                // one cluster.
                if (verticalText)
                {
                    tf.UprightInVerticalText = true;
                    tf.GlyphWidths = GlyphWidths.QuarterWidths;
                    tf.TextRunAsCluster = false;
                }
                return tf;
            }
            /// <summary>
            /// Limits are applied only when positive, so zero or negative sizes, such as the -10000
            /// from GetAutoMargins, leave that direction unbounded. Fonts are scaled by ZoomScale
            /// through FontScaleFactor, and the content size is rounded up: 12.3 by 14.01 becomes
            /// 13 by 15.
            /// </summary>
            private GrapeCity.Drawing.Size MeasureText(TextLayout tl, GrapeCity.Drawing.Size size, WrapMode wrapMode)
            {
                if (size.Width > 0)
                    tl.MaxWidth = (float)size.Width;
                if (size.Height > 0)
                    tl.MaxHeight = (float)size.Height;
                tl.WrapMode = wrapMode;
                tl.FontScaleFactor = (float)ZoomScale;
                tl.PerformLayout(false);
                return new GrapeCity.Drawing.Size(Math.Ceiling(tl.ContentWidth), Math.Ceiling(tl.ContentHeight));
            }
            /// <summary>
            /// The rich text is converted with ZoomScale and the wrap flag, then measured with the
            /// matching wrap mode.
            /// </summary>
            public GrapeCity.Drawing.Size MeasureText(RichText richText, Font baseFont, GrapeCity.Drawing.Size size, bool wordWrap)
            {
                TextLayout tl = _context.ConvertToPdf(richText, baseFont, ZoomScale, wordWrap, false);
                return MeasureText(tl, size, wordWrap ? WrapMode.WordWrap : WrapMode.NoWrap);
            }

            /// <summary>
            /// The Wrap flag selects word wrapping, and VerticalText lays the string out right to
            /// left with upright glyphs.
            /// </summary>
            public GrapeCity.Drawing.Size MeasureText(string str, Font font, GrapeCity.Drawing.Size size, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None, double rotation = 0)
            {
                font.Size *= ZoomScale;
                TextLayout tl = _graphics.CreateTextLayout();
                TextFormat tf = _context.ConvertToPdf(ref font, false);
                if ((drawingTextFormat & DrawingTextFormat.VerticalText) != 0)
                {
                    tl.FlowDirection = FlowDirection.VerticalRightToLeft;
                    tf.UprightInVerticalText = true;
                }
                tl.Append(str, tf);
                return MeasureText(tl, size, ((drawingTextFormat & DrawingTextFormat.Wrap) != 0) ? WrapMode.WordWrap : WrapMode.NoWrap);
            }

            /// <summary>
            /// This context creates no empty image drawing, so callers get null.
            /// </summary>
            public IDrawingVisual CreateEmptyImageDrawing(int width, int height, IShape shape)
            {
                return null;
            }

            /// <summary>
            /// The visual sits at the origin with the requested paint size and draws through the
            /// context's GcGraphics.
            /// </summary>
            public IVisualShape CreateVisualShape(IShape shape, GrapeCity.Drawing.Size paintSize)
            {
                GrapeCity.Drawing.Rectangle visualRect = new GrapeCity.Drawing.Rectangle(new GrapeCity.Drawing.Point(), paintSize);
                var visual = new PdfVisualShape(shape, _graphics);
                visual.Bounds = visualRect;
                return visual;
            }

            /// <summary>
            /// Children are skipped for shapes with any effects and for raster shapes; every other
            /// shape paints its children.
            /// </summary>
            public bool ShouldPaintChildren(IVisualShape visualShape)
            {
                if (visualShape.Effects != null && visualShape.Effects.Length > 0)
                    return false;
                if (((PdfVisualShape)visualShape).Shape is GrapeCity.Spreadsheet.Charts.Drawing.RasterShape)
                    return false;
                return true;
            }

            /// <summary>
            /// Margins are a fixed fraction of one text line's height at the current zoom, measured
            /// from the sample "Ag" with no size limit. Example: a measured height of 24 gives 4.75
            /// on every side.
            /// </summary>
            public GrapeCity.Drawing.Rectangle GetAutoMargins(Font font)
            {
                font.Size = WindowsGraphics.ZoomFontSize(font.Size, ZoomScale);
                float rowHeight = (float)this.MeasureText("Ag", font, new GrapeCity.Drawing.Size(-10000, -10000)).Height;
                double m = rowHeight * 0.19791666666666666;
                return new GrapeCity.Drawing.Rectangle(m, m, m, m);
            }

            /// <summary>
            /// Each output channel gets the same weighted sum of red, green and blue, so the
            /// picture turns gray. The weights add up to 1, so white stays white, and alpha passes
            /// through unchanged.
            /// </summary>
            public static ImageAttributes CreateGrayscaleImageAttributes()
            {
                ImageAttributes attributes = new ImageAttributes();
                attributes.SetColorMatrix(new ColorMatrix(new float[][]{
                    new float[]{0.299f, 0.299f, 0.299f, 0.0f, 0.0f},
                    new float[]{0.587f, 0.587f, 0.587f, 0.0f, 0.0f},
                    new float[]{0.114f, 0.114f, 0.114f, 0.0f, 0.0f},
                    new float[]{0.0f, 0.0f, 0.0f, 1.0f, 0.0f},
                    new float[]{0.0f, 0.0f, 0.0f, 0.0f, 1.0f}}));
                return attributes;
            }
            /// <summary>
            /// Builds a saturation matrix scaled by contrast, with brightness added in the fifth
            /// row, which GDI+ uses as the offset. Saturation 1 makes the change terms zero and
            /// leaves a plain contrast diagonal; saturation 0 turns every channel into the same
            /// weighted gray. Gamma is applied to bitmaps only.
            /// </summary>
            private static ImageAttributes CreateAdjustmentImageAttributes(float contrast = 0.0f, float brightness = 0.0f, float saturation = 1.0f, float gamma = 1.0f, bool isGrayScale = false)
            {
                float rChange = (1f - saturation) * 0.299f;
                float gChange = (1f - saturation) * 0.587f;
                float bChange = (1f - saturation) * 0.114f;

                ImageAttributes attributes = new ImageAttributes();
                var matrix = new float[][]{
                  new float[]{contrast * (rChange + saturation), contrast * rChange, contrast * rChange, 0.0f, 0.0f},
                  new float[]{contrast * gChange, contrast * (gChange + saturation), contrast * gChange, 0.0f, 0.0f},
                  new float[]{contrast * bChange, contrast * bChange, contrast * (bChange + saturation), 0.0f, 0.0f},
                  new float[]{0.0f, 0.0f, 0.0f, 1.0f, 0.0f},
                  new float[]{brightness, brightness, brightness, 0.0f, 1.0f}};
                if (isGrayScale)
                {
                    var grayMatrix = new float[][] {
                        new float[]{0.299f, 0.299f, 0.299f, 0.0f, 0.0f},
                        new float[]{0.587f, 0.587f, 0.587f, 0.0f, 0.0f},
                        new float[]{0.114f, 0.114f, 0.114f, 0.0f, 0.0f},
                        new float[]{0.0f, 0.0f, 0.0f, 1.0f, 0.0f},
                        new float[]{0.0f, 0.0f, 0.0f, 0.0f, 1.0f}};
                    // Multiply returns grayMatrix × matrix. Since GDI+ multiplies a row colour
                    // vector on the left, colours are grayed first and then adjusted.
                    matrix = Multiply(matrix, grayMatrix);
                }
                attributes.SetColorMatrix(new ColorMatrix(matrix), ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                attributes.SetGamma(gamma, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                return attributes;
            }
            /// <summary>
            /// Computes a fixed 5 by 5 product in which result[i][j] is row i of f2 times column j
            /// of f1, that is f2 × f1. Column j of f1 is copied once into column before the rows of
            /// f2 are walked.
            /// </summary>
            static float[][] Multiply(float[][] f1, float[][] f2)
            {
                float[][] result = new float[5][];
                for (int i = 0; i < 5; i++)
                {
                    result[i] = new float[5];
                }
                int col = 5;
                float[] column = new float[5];
                for (int j = 0; j < 5; j++)
                {
                    for (int k = 0; k < 5; k++)
                    {
                        column[k] = f1[k][j];
                    }
                    for (int i = 0; i < 5; i++)
                    {
                        float[] row2 = f2[i];
                        float s = 0;
                        for (int k = 0; k < col; k++)
                        {
                            s += row2[k] * column[k];
                        }

                        result[i][j] = s;
                    }
                }
                return result;
            }
            /// <summary>
            /// Adds a GDI+ threshold on top of the grayscale matrix, which gives a two-tone
            /// picture.
            /// </summary>
            private static ImageAttributes CreateBlackAndWhiteImageAttributes(float threshold)
            {
                ImageAttributes attributes = CreateGrayscaleImageAttributes();
                attributes.SetThreshold(threshold);
                return attributes;
            }
            /// <summary>
            /// Only Watermark uses contrast, brightness, saturation and gamma. Grayscale and
            /// BlackAndWhite use fixed matrices, and any other type gets a grayscale matrix when
            /// isGrayscale is set and null otherwise.
            /// </summary>
            public static ImageAttributes CreateAttributes(PictureColorType colorType, float contrast, float brightness, float saturation = 1f, float gamma = 1f, float blackWhiteThreshold = 0.5f, bool isGrayscale = false)
            {
                ImageAttributes attributes = null;
                switch (colorType)
                {
                    case PictureColorType.Watermark:
                        // These two steps turn contrast c into (2c)²: 0 gives 0, 0.5 gives 1, and
                        // 1 gives 4.
                        contrast = contrast * 2 - 1f;
                        contrast = (1f + contrast) * (1f + contrast);

                        // min keeps mid-gray centred under the new contrast factor k, since 0.5k +
                        // (1 − k) / 2 = 0.5. Brightness b becomes 2b − 1 + min; with contrast 0.5
                        // (factor 1), min is 0 and b = 0.5 gives 0.
                        double min = (1 - contrast) / 2;
                        brightness = brightness * 2 - 1f;
                        brightness += (float)min;
                        // Values above 1 are passed through Smoothstep over min − 1..min + 1 and
                        // mapped back by ×2 − 1, instead of being used as they are.
                        if (brightness > 1f)
                        {
                            brightness = (float)GrapeCity.CalcEngine.CalcHelper.Smoothstep(min - 1, min + 1, brightness) * 2f - 1f;
                        }
                        attributes = CreateAdjustmentImageAttributes(contrast, brightness, saturation, gamma, isGrayscale);
                        break;
                    case PictureColorType.Grayscale:
                        attributes = CreateGrayscaleImageAttributes();
                        break;
                    case PictureColorType.BlackAndWhite:
                        attributes = CreateBlackAndWhiteImageAttributes(blackWhiteThreshold);
                        break;
                    default:
                        if (isGrayscale)
                        {
                            attributes = CreateGrayscaleImageAttributes();
                        }
                        break;
                }
                return attributes;
            }

            /// <summary>
            /// No automatic number text is produced here; null is returned for every value.
            /// </summary>
            public string GetAutoNumberFormatText(object value, double renderWidth, GrapeCity.Drawing.TextFormat textFormat)
            {
                return null;
            }
            public bool SupportOutsetPen()
            {
                return false;
            }

            static float[] SLANT_DASH_DOT_UP = { 11, 1, 5, 1 };
            static float[] SLANT_DASH_DOT_DOWN = { 10, 2, 4, 2 };
        }
        /// <summary>
        /// Measures text with a new GcPdf layout on each call, using the font stored at
        /// construction as converted by the printing context.
        /// </summary>
        internal sealed class PdfTextMeasurer : TextMeasurer
        {
            private PdfPrintingContext _context;
            private Font _font;
            internal PdfTextMeasurer(PdfPrintingContext context, ref Font font) : base(context, ref font)
            {
                _context = context;
                _font = font;
            }
            /// <summary>
            /// Widths are cumulative: widths[i] is the rounded sum of the first i + 1 character
            /// boxes, so rounding errors do not add up along the string. Example: three boxes of
            /// 5.4 give 5, 11 and 16.
            /// </summary>
            internal override TupleCore<int[], bool> MeasureCharWidthsCore(string text, int index, int length)
            {
                var gdi = _context.GetGraphics();
                TextLayout tl = gdi.CreateTextLayout();
                tl.Append(text, _context.ConvertToPdf(ref _font, false));
                tl.PerformLayout(false);
                int count = text.Length;
                var widths = new int[count];
                float total = 0;
                for (int i = 0; i < count; i++)
                {
                    var rect = tl.GetTextRects(i, 1)[0];
                    total += rect.Width;
                    widths[i] = (int)Math.Round(total, MidpointRounding.AwayFromZero);
                }
                return new TupleCore<int[], bool>(widths, true);
            }
            /// <summary>
            /// Returns the content width of the laid-out text, rounded up to a whole unit.
            /// </summary>
            internal override int MeasureWidthCore(string text, int index, int length)
            {
                var gdi = _context.GetGraphics();
                TextLayout tl = gdi.CreateTextLayout();
                tl.Append(text, _context.ConvertToPdf(ref _font, false));
                tl.PerformLayout(false);
                return (int)Math.Ceiling(tl.ContentWidth);
            }
        }
        /// <summary>
        /// Breaks text into lines over a GcPdf layout. The font is converted once in the
        /// constructor, and PerformLayout rebuilds Lines, Size and the exposed Layout from the text
        /// and the current MaxWidth.
        /// </summary>
        internal sealed class PdfTextLayout : GrapeCity.Spreadsheet.Printing.TextLayout
        {
            private EldeRaGraphics _graphics;
            private TextFormat _format;
            private string _text;
            private Font _font;
            private TextLine[] _lines;
            private GrapeCity.Drawing.Size _size;
            private double _maxWidth;
            private double _maxHeight;
            /// <summary>
            /// Holds the last GcPdf layout built by PerformLayout; it stays null until
            /// PerformLayout has run on non-empty text.
            /// </summary>
            internal GrapeCity.Documents.Text.TextLayout Layout;
            internal PdfTextLayout(PdfPrintingContext context, string text, Font font) : base(text, font)
            {
                _graphics = context.GetGraphics();
                _format = context.ConvertToPdf(ref font, false);
                _text = text;
                _font = font;
            }

            public override string Text
            {
                get
                {
                    return _text;
                }
            }
            public override TextLine[] Lines
            {
                get
                {
                    return _lines;
                }
            }
            public override GrapeCity.Drawing.Size Size
            {
                get
                {
                    return _size;
                }
            }
            public override void PerformLayout()
            {
                // Empty or null text yields no lines and a zero size, and Layout keeps its
                // previous value.
                if (string.IsNullOrEmpty(_text))
                {
                    _lines = null;
                    _size = new GrapeCity.Drawing.Size();
                    return;
                }
                var tl = _graphics.CreateTextLayout();
                var lines = new DynamicArray<TextLine>(0);
                tl.Append(_text, _format);
                // A NaN MaxWidth lays the text out with no width limit.
                tl.MaxWidth = !double.IsNaN(_maxWidth) ? (float)_maxWidth : (float?)null;
                tl.PerformLayout(false);
                Layout = tl;

                // A MaxWidth of zero, which is also its value before it is set, yields one line
                // built from the first rectangle of the whole text.
                if (_maxWidth == 0)
                {
                    TextRect rect = tl.GetTextRects(0, _text.Length)[0];
                    lines.Add(new TextLine(0, _text.Length,
                        new GrapeCity.Drawing.Rectangle(rect.X, rect.Y, rect.Right, rect.Bottom)));
                    _lines = lines.ToArray();
                    _size = new GrapeCity.Drawing.Size(rect.Right, rect.Bottom);
                    return;
                }

                var rects = tl.GetTextRects(0, _text.Length);
                int rcCount = rects.Count;
                double width = 0;
                double height = 0;
                // Every text rectangle becomes one line; Size takes the widest right edge and the
                // bottom of the last rectangle.
                for (int i = 0; i < rcCount; i++)
                {
                    TextRect rect = rects[i];
                    lines.Add(new TextLine(rect.CodePointCount, rect.CodePointIndex + rect.CodePointCount - 1,
                        new GrapeCity.Drawing.Rectangle(rect.X, rect.Y, rect.Right, rect.Bottom)));
                    width = Math.Max(width, rect.Right);
                    height = rect.Bottom;
                }
                _lines = lines.ToArray();

                _size = new GrapeCity.Drawing.Size(width, height);
            }
            public override double MaxWidth
            {
                get
                {
                    return _maxWidth;
                }
                set
                {
                    _maxWidth = value;
                }
            }
            public override double MaxHeight
            {
                get
                {
                    return _maxHeight;
                }
                set
                {
                    _maxHeight = value;
                }
            }
        }
    }
}
