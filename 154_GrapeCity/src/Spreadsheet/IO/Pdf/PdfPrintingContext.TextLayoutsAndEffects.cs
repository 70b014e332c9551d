using System;
using System.IO;
using System.Linq;
using System.Numerics;

using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Imaging;

using Image = GrapeCity.Documents.Drawing.Image;
using VISUALSHAPE = GrapeCity.Drawing.IVisualShape;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Point = GrapeCity.Drawing.Point;
using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;

using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.MarkedContent;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Imaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Charts.Drawing;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    internal sealed partial class PdfPrintingContext : PrintingContext
    {
        internal static void AdjustVerticalTextLayout(GrapeCity.Documents.Text.TextLayout tl, HorizontalAlignment horzAlign,
            VerticalAlignment vertAlign, bool rightToLeft)
        {
            tl.FlowDirection = rightToLeft ?
                   GrapeCity.Documents.Text.FlowDirection.VerticalRightToLeft : GrapeCity.Documents.Text.FlowDirection.VerticalLeftToRight;

            switch (horzAlign)
            {
                case HorizontalAlignment.Distributed:
                    tl.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Distributed;
                    break;

                case HorizontalAlignment.Justify:
                    tl.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Justified;
                    break;

                case HorizontalAlignment.Center:
                    tl.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                    break;

                case HorizontalAlignment.Right:
                    tl.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Far;
                    break;

                default:
                    tl.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Near;
                    break;
            }

            switch (vertAlign)
            {
                case VerticalAlignment.Top:
                    tl.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Leading;
                    break;

                case VerticalAlignment.Center:
                    tl.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                    break;

                case VerticalAlignment.Bottom:
                    tl.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Trailing;
                    break;

                case VerticalAlignment.Distributed:
                    tl.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Distributed;
                    break;

                case VerticalAlignment.Justify:
                    tl.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Justified;
                    break;
            }
        }

        internal override void DrawText(RichText richText, Font baseFont, Rectangle rect,
            Rectangle padding, HorizontalAlignment horzAlign, VerticalAlignment vertAlign, bool wordWrap)
        {
            Page page = GetPage();
            EldeRaGraphics g = page.Graphics;
            Rectangle newrect = new
            Rectangle(rect.X + padding.Left, rect.Y + padding.Top, rect.Right - padding.Right, rect.Bottom - padding.Bottom);
            GrapeCity.Documents.Text.TextLayout tl = ConvertToPdf(richText, baseFont, 1.0, wordWrap);

            if (wordWrap)
            {
                tl.WrapMode = GrapeCity.Documents.Text.WrapMode.WordWrap;
                tl.MaxWidth = (float)(rect.Width - padding.Left - padding.Right);
            }
            else
            {
                tl.WrapMode = GrapeCity.Documents.Text.WrapMode.NoWrap;
                switch (horzAlign)
                {
                    case HorizontalAlignment.General:
                    case HorizontalAlignment.Left:
                        tl.MaxWidth = (float)(rect.Width - padding.Left); break;
                    case HorizontalAlignment.Right:
                        tl.MaxWidth = (float)(rect.Width - padding.Right); break;
                    default:
                        tl.MaxWidth = (float)rect.Width; break;
                }
            }

            tl.TextAlignment = ConvertToPdf(horzAlign);
            tl.ParagraphAlignment = ConvertToPdf(vertAlign);

            // Calc layout
            tl.PerformLayout(false);

            PointF pntText;
            switch (vertAlign)
            {
                case VerticalAlignment.Top:
                    pntText = ConvertToGdiPlus(newrect.Location);
                    break;

                case VerticalAlignment.Bottom:
                    pntText = new PointF((float)newrect.Location.X, (float)newrect.Bottom - tl.ContentHeight);
                    break;

                case VerticalAlignment.Center:
                    pntText = new PointF((float)newrect.Location.X, (float)((double)newrect.Bottom - (double)newrect.Height / 2.0 - tl.ContentHeight / 2.0f));
                    break;

                default:
                    pntText = ConvertToGdiPlus(newrect.Location);
                    break;
            }
            using (g.PushClip(new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height)))
            {
                if (IsRequiredTagContent)
                {
                    var tagId = this._tagId++;
                    var structTreeRoot = page.Doc.StructTreeRoot;
                    var structuralItem = new StructElement("P") { DefaultPage = page };
                    structTreeRoot.Children.Add(structuralItem);

                    g.BeginMarkedContent(new TagMcid("P", tagId));
                    g.DrawTextLayout(tl, pntText);

                    ImageAlign tagImageAlign = new ImageAlign(ImageAlignHorz.Left, ImageAlignVert.Top, true, true, false, false, false);
                    foreach (var i in tl.InlineObjects)
                    {
                        var iob = i.ObjectRect.ToRectangleF();
                        iob.Offset(pntText.X, pntText.Y);
                        g.DrawImage(i.Object as IImage, iob, null, tagImageAlign);
                    }
                    g.EndMarkedContent();
                    structuralItem.ContentItems.Add(
                        new McidContentItemLink(tagId));
                }
                else
                {
                    g.DrawTextLayout(tl, pntText);

                    ImageAlign imageAlign = new ImageAlign(ImageAlignHorz.Left, ImageAlignVert.Top, true, true, false, false, false);
                    foreach (var i in tl.InlineObjects)
                    {
                        var iob = i.ObjectRect.ToRectangleF();
                        iob.Offset(pntText.X, pntText.Y);    
                        g.DrawImage(i.Object as IImage, iob, null, imageAlign);
                    }
                }
            }
        }
        internal GrapeCity.Documents.Text.TextLayout ConvertToPdf(RichText richText, Font baseFont, double scale, bool wordWrap = false, bool isVerticalText = false)
        {                       
            baseFont.Size *= scale;

            EldeRaGraphics g = GetGraphics();
            bool hasBase = !baseFont.IsEmpty();
            GrapeCity.Documents.Text.TextFormat itemfont = null;

            // Create TextLayout from RichText object 
            GrapeCity.Documents.Text.TextLayout tl = g.CreateTextLayout();
            string s = richText.Text;
            int end = 0;
            int lenTotal = s == null ? 0 : s.Length;

            for (int i = 0, n = richText.RunCount; i < n; i++)
            {
                RichText.Run item = richText._runs._innerArray[i];
                int start = item._start;
                int length = item._length;                

                if (hasBase && start != end)
                {
                    if (itemfont == null)
                    {
                        itemfont = ConvertToPdf(ref baseFont, isVerticalText);
                    }

                    tl.Append(NormalizeText(s.Substring(end, start - end), wordWrap), itemfont);
                    end = start;
                }

                if (item._picture != null)
                {
                    Graphic shape = item._picture;
                    if (shape._media.Data == null)
                    {
                        if (shape._mediaRef == null)
                        {
                            continue;
                        }

                        shape._media.ContentType = shape._mediaRef.ContentType;
                        if (shape._media.ContentType == null)
                        {
                            if (shape._media.Data != null)
                            {
                                shape._media.ContentType = ImagingHelper.GetContentType(shape._media.Data);
                            }
                            else if (shape._mediaRef.Data != null)
                            {
                                shape._media.ContentType = ImagingHelper.GetContentType(shape._mediaRef.Data);
                            }
                        }
                        shape.ReCalculateSize();
                    }

                    GrapeCity.Drawing.ImageBrush brush;
                    Stream ms = ((IMedia)shape).Data;
                    if (ms != null)
                    {
                        if (ms.CanSeek)
                        {
                            long pos = ms.Position;
                            brush = new GrapeCity.Drawing.ImageBrush(ms);
                            ms.Position = pos;
                        }
                        else
                        {
                            brush = new GrapeCity.Drawing.ImageBrush(ms);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(shape.Filename))
                        {
                            continue;
                        }

                        brush = new GrapeCity.Drawing.ImageBrush(shape.Filename);
                        brush.Load();
                    }

                    Image bitmap = Image.FromStream(brush.Data);
                    GcBitmap gcBitmap = CreateCropBitmap(bitmap, shape.CropLeft, shape.CropRight, shape.CropTop, shape.CropBottom);
                    if (gcBitmap != null)
                    {
                        ApplyEffect(gcBitmap, shape.ColorType, shape.Contrast, shape.Brightness);

                        double k = Page.Paragraph._pixelsToDots;
                        float width = (float)((shape.Width - shape.CropLeft - shape.CropRight) * scale);
                        float height = (float)((shape.Height - shape.CropTop - shape.CropBottom) * scale);                        

                        InlineObject line = new InlineObject(gcBitmap, (float)(width * k), (float)(height * k));
                        tl.Append(line, true);
                    }
                }
                else if (length > 0)
                {
                    var font = item._font;
                    font.Size *= scale;
                    font.Merge(ref baseFont, true);
                    tl.Append(NormalizeText(s.Substring(start, length), wordWrap), ConvertToPdf(ref font, isVerticalText));
                    end = start + length;
                }
            }

            if (hasBase && end < lenTotal)
            {
                if (itemfont == null)
                {
                    itemfont = ConvertToPdf(ref baseFont, isVerticalText);
                }

                tl.Append(NormalizeText(s.Substring(end, lenTotal - end), wordWrap), itemfont);
            }

            return tl;
        }

        GcBitmap CreateCropBitmap(GrapeCity.Documents.Drawing.Image bitmap, int cropLeft, int cropRight, int cropTop, int cropBottom)
        {
            int left = 0;
            int top = 0;
            int width = bitmap.Width;
            int height = bitmap.Height;

            if ((cropLeft + cropRight) > width || ((cropTop + cropBottom) > height))
                return null;

            if (cropLeft > 0)
            {
                left = cropLeft;
                width -= cropLeft;
            }
            if (cropRight > 0)
            {
                width -= cropRight;
            }

            if (cropTop > 0)
            {
                top = cropTop;
                height -= cropTop;
            }
            if (cropBottom > 0)
            {
                height -= cropBottom;
            }

            GcBitmap gcBitmap = new GcBitmap(bitmap, new System.Drawing.Rectangle(left, top, width, height), false);

            GcBitmap createBitmap = new GcBitmap(width + (cropLeft < 0 ? -cropLeft : 0) + (cropRight < 0 ? -cropRight : 0),
               height + (cropTop < 0 ? -cropTop : 0) + (cropBottom < 0 ? -cropBottom : 0), false, 96.0f, 96.0f, false);

            using (GcBitmapGraphics imgGraphics = createBitmap.CreateGraphics(System.Drawing.Color.Transparent))
            {
                left = 0;
                top = 0;
                float newWdith = gcBitmap.PixelWidth;
                float newHeight = gcBitmap.PixelHeight;
                if (cropLeft < 0)
                {
                    left -= cropLeft;
                }
                if (cropTop < 0)
                {
                    top -= cropTop;
                }

                imgGraphics.DrawImage(gcBitmap, new System.Drawing.RectangleF(left, top, newWdith, newHeight),
                    null, ImageAlign.StretchImage);
            }
            return createBitmap;
        }


        private void ApplyEffect(GcBitmap gcBitmap, PictureColorType colorType, double pictureContrast, double pictureBrightness, bool isGrayscale = false)
        {           
            double pictureContrastRaw = pictureContrast;
            double pictureBrightnessRaw = pictureBrightness;

            switch (colorType)
            {
                case PictureColorType.Watermark:
                    {
                        pictureContrastRaw = pictureContrastRaw * 2.0 - 1.0;
                        pictureContrastRaw = (1.0 + pictureContrastRaw) * (1.0 + pictureContrastRaw);

                        double contrastTransfer = (1 - pictureContrastRaw) / 2;

                        // Map brightness to range [-1, 1].
                        pictureBrightnessRaw = pictureBrightnessRaw * 2.0 - 1.0;

                        // The brightness transfer curve is a transform of x -> x + contrastTransfer.
                        double brightnessTransfer = pictureBrightnessRaw + (float)contrastTransfer;

                        // Apply smoothstep curve when result is out of range.
                        if (brightnessTransfer > 1.0f)
                        {
                            brightnessTransfer = (2.0f * (float)GrapeCity.CalcEngine.CalcHelper.Smoothstep(contrastTransfer - 1.0, contrastTransfer + 1.0, brightnessTransfer)) - 1.0f;
                        }

                        BrightnessContrastEffect BrightnessContrastEffect = BrightnessContrastEffect.Get(
                            (int)Math.Round(255 * brightnessTransfer, MidpointRounding.AwayFromZero),
                            (int)Math.Round(255 * pictureContrastRaw, MidpointRounding.AwayFromZero)
                            );
                        gcBitmap.ApplyEffect(BrightnessContrastEffect);
                        break;
                    }
                case PictureColorType.Grayscale:
                    GrayscaleEffect GrayscaleEffectBT709 = GrayscaleEffect.Get(GrayscaleStandard.BT709);
                    gcBitmap.ApplyEffect(GrayscaleEffectBT709);
                    break;
                case PictureColorType.BlackAndWhite:
                    OtsuThresholdingEffect otsuThresholdingEffect = OtsuThresholdingEffect.Get();
                    gcBitmap.ApplyEffect(otsuThresholdingEffect);
                    break;
                default:
                    if (isGrayscale) {
                        GrayscaleEffect grayscaleEffect = GrayscaleEffect.Get(GrayscaleStandard.BT709);
                        gcBitmap.ApplyEffect(grayscaleEffect);
                    }
                    break;
            }
        }

        internal GrapeCity.Documents.Text.TextFormat ConvertToPdf(ref Font font,  bool isVerticalText = false)
        {
            GrapeCity.Documents.Text.TextFormat textFormat = new GrapeCity.Documents.Text.TextFormat();
            textFormat.FontName = font.Name;
            textFormat.FontSize = (float)font.Size;
            textFormat.FontBold = font.Bold;
            textFormat.FontItalic = font.Italic;
            textFormat.Strikethrough = font.Strikethrough;
            if (isVerticalText)
                textFormat.UprightInVerticalText = true;

            switch (font.Underline)
            {
                case UnderlineStyle.Double:
                case UnderlineStyle.DoubleAccounting:
                    textFormat.DoubleUnderline = true;
                    break;

                case UnderlineStyle.Single:
                case UnderlineStyle.SingleAccounting:
                    textFormat.Underline = true;
                    break;
            }

            switch (font.VerticalAlign)
            {
                case VerticalTextAlignment.Superscript:
                    textFormat.Superscript = true;
                    break;

                case VerticalTextAlignment.Subscript:
                    textFormat.Subscript = true;
                    break;
            }
            if (!font._color.IsNoDefinedColor()) {
                textFormat.ForeColor = ConvertToGdiPlus(font._color);
            }
            return textFormat;
        }

       


        #region Pdf Convert Functions
        internal static GrapeCity.Documents.Text.ParagraphAlignment ConvertToPdf(VerticalAlignment vertAlign)
        {
            switch (vertAlign)
            {
                case VerticalAlignment.Center:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Center;

                case VerticalAlignment.Bottom:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Far;

                case VerticalAlignment.Justify:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Justified;

                case VerticalAlignment.Distributed:
                    return GrapeCity.Documents.Text.ParagraphAlignment.Distributed;
            }

            return GrapeCity.Documents.Text.ParagraphAlignment.Near;
        }

        internal static GrapeCity.Documents.Text.TextAlignment ConvertToPdf(HorizontalAlignment horzAlign)
        {
            switch (horzAlign)
            {
                case HorizontalAlignment.Center:
                    return GrapeCity.Documents.Text.TextAlignment.Center;

                case HorizontalAlignment.Right:
                    return GrapeCity.Documents.Text.TextAlignment.Trailing;

                case HorizontalAlignment.Justify:
                    return GrapeCity.Documents.Text.TextAlignment.Justified;

                case HorizontalAlignment.Distributed:
                    return GrapeCity.Documents.Text.TextAlignment.Distributed;

                default:
                    return GrapeCity.Documents.Text.TextAlignment.Leading;
            }

        }
        #endregion

        internal override TextMeasurer CreateTextMeasurer(ref Font font)
        {
            if (_lastCreatedTextMeasuredFont.Equals(ref font))
            {
                return _lastCreatedTextMeasurer;
            }
            _lastCreatedTextMeasuredFont = font;
            return _lastCreatedTextMeasurer = new PdfTextMeasurer(this, ref font);
        }

        internal override GrapeCity.Spreadsheet.Printing.TextLayout CreateTextLayout(string text, Font font)
        {
            return new PdfTextLayout(this, text, font);
        }

        internal override void DrawTextLayout(GrapeCity.Spreadsheet.Printing.TextLayout textLayout, Point point)
        {
            PdfTextLayout pdfTextLayout = textLayout as PdfTextLayout;
            Page page = GetPage();
            EldeRaGraphics g = page.Graphics;
            g.DrawTextLayout(pdfTextLayout.Layout, new PointF((float)point.X, (float)point.Y));
        }

        internal override object ScaleTransform(float scale)
        {
            GcGraphics g = GetGraphics();
            Matrix3x2 transform = g.Transform;
            Matrix3x2 m2 = Matrix3x2.CreateScale(scale, scale);
            g.Transform = Matrix3x2.Multiply(transform, m2);
            return transform;
        }

        internal override void RestoreTransform(object saveTransform)
        {
            if (saveTransform is Matrix3x2 matrix)
            {
                GcGraphics g = GetGraphics();
                g.Transform = matrix;
            }
        }
        internal sealed partial class PdfDrawingContext : IDrawingContext
        {
            internal PdfPrintingContext _context;
            internal Color DEFAULT_GRIDLINE_COLOR = Color.FromKnownColor(System.Drawing.KnownColor.Black, 0);

            private GrapeCity.Documents.Drawing.GcGraphics _graphics;
            private Workbook _workbook;
            private bool _ownsGraphics;

            public PdfDrawingContext(PdfPrintingContext context, Worksheet worksheet, bool measuring, double zoomScale)
            {
                _context = context;
                _workbook = (Workbook)context._workbook;
                if (measuring)
                {
                    var doc = new PdfDocument(context.ConformanceLevel);
                    var printingPage = ((PdfDocumentPage)doc.NewParagraph(worksheet).NewPage(0)).EldeRaPage;
                    _graphics = printingPage.Graphics;
                    _ownsGraphics = true;
                }
                else
                {
                    _graphics = context.GetGraphics();
                    
                }
                RetainedGraphicsMode = true;
                ZoomScale = zoomScale;
            }
            public bool RetainedGraphicsMode { get; private set; }
            public Font DefaultFont { get; set; }
            public bool AntiAlias { get => false; set { } }
            public bool Cacheable { get; set; }
            public bool Stateless { get => true; set { } }
            public bool IsPrinting { get => true; set { } }
            public bool IsMeasuring { get => false; set { } }
            public bool ShowColor { get; set; }
            public double ZoomScale { get; }
            public GrapeCity.Drawing.Brush GroupBrush { get; set; }
            public WindowsGraphics Graphics => null;
            public IWorkbook Workbook => _workbook;
            public bool RightToLeft { get; set; }
            public bool Effectless { get; set; }
            public double DpiX => _graphics.Resolution;
            public double DpiY => _graphics.Resolution;
            public void Dispose()
            {
                if (_ownsGraphics)
                    _graphics.Dispose();
            }

            public GrapeCity.Drawing.ImageBrush DrawCamera(ICamera camera, int width = 0, int height = 0)
            {
                IDrawingVisual dv = _workbook
                    ._workbookSet
                    ._factory
                    .CreateDrawingVisual(1, 1, CopyPictureFormat.Bitmap, false, null);

                if (dv != null)
                {
                    IDrawingContext rc = dv.RenderOpen(_workbook, 0.0);
                    GrapeCity.Drawing.ImageBrush ib = rc.DrawCamera(camera, width, height);
                    rc.Dispose();
                    return ib;
                }
                return null;
            }

            public void DrawCheckBox(Rectangle rect, ControlState controlState, CheckState state)
            {

            }

            public void DrawEllipse(GrapeCity.Drawing.Brush brush, GrapeCity.Drawing.Pen pen, Point center, double radiusX, double radiusY)
            {
                RectangleF rect = new RectangleF(
                    (float)(center.X - radiusX),
                    (float)(center.Y - radiusY),
                    (float)radiusX * 2,
                    (float)radiusY * 2);

                if (brush != null)
                {
                    _graphics.FillEllipse(
                        rect,
                       _context.ConvertToPdf(brush, GeometryFillMode.Normal, false));
                }
                if (pen != null)
                    _graphics.DrawEllipse(rect, _context.ConvertToPdf(pen));
            }
            private bool IsPdfPenCompatible(GrapeCity.Drawing.Pen stroke)
            {
                if(stroke != null && !stroke.IsEmpty())
                {
                    if (stroke.IsSet(GrapeCity.Drawing.Pen.Attributes.LineEndHead) && stroke.LineEndHead.Type != ArrowheadStyle.None
                        || stroke.IsSet(GrapeCity.Drawing.Pen.Attributes.LineEndTail) && stroke.LineEndTail.Type != ArrowheadStyle.None
                        || stroke.DashStyle != GrapeCity.Drawing.DashStyle.Solid && stroke.Width >= 3)
                        return false;
                }
                return true;
            }
            public bool IsCompatible(VISUALSHAPE visualShape, bool includedChildren)
            {
                PdfVisualShape pdfVisualShape = (PdfVisualShape)visualShape;
                Shape shape = pdfVisualShape.Shape;

                if (includedChildren && visualShape.ChildCount > 0)
                {
                    for (int i = 0; i < visualShape.ChildCount; i++)
                    {
                        VISUALSHAPE child = visualShape[i];

                        if (!IsCompatible(child, includedChildren))
                            return false;
                    }
                }

                GrapeCity.Drawing.Pen stroke = visualShape.Stroke;

                if (!IsPdfPenCompatible(stroke))
                    return false;

                if (shape != null)
                {
                    if (shape.Type == ShapeType.Picture ||
                        shape.Type == ShapeType.LinkedPicture ||
                        shape is RasterShape ||
                        HasEffects(pdfVisualShape.Effects, out _, out _, out _, out _, out _, out _, out _))
                        return false;
                }
                return true;
            }
            public void DrawFocusRectangle(Rectangle rect)
            {
            }
            public void DrawEffects(VISUALSHAPE visualShape, Rectangle rect)
            {
                if (visualShape.Effects != null && visualShape.Effects.Length > 0)
                {
                    var compat = IsCompatible(visualShape, true);
                    DrawVisualShapePrivate(_graphics, visualShape, rect, true, compat);
                }
            }
            public void DrawVisualShape(VISUALSHAPE visualShape, Rectangle rect)
            {
                var compat = IsCompatible(visualShape, true);
                DrawVisualShapePrivate(_graphics, visualShape, rect, false, compat);
            }
        }
    }
}
