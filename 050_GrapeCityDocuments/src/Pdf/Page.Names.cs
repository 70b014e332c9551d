using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// The names the page's callers in the document, page tree, redaction and image code use for
    /// its members: each hands on to the member that does the work.
    /// </summary>
    public partial class Page
    {
        internal PageResources Resources
        {
            get => ResourceDictionary;
            set => ResourceDictionary = value;
        }

        internal static Page Load(EldeRaDocument doc, IPdfDict dict) => ParsePage(doc, dict);

        internal static Page CreateWithSizeAndKind(SizeF size, PaperKind paperKind, bool landscape) => CreateCustom(size, paperKind, landscape);
        internal static Page CreateWithSize(SizeF size) => CreateFromSize(size);
        internal static Page CreateWithPaperKind(PaperKind paperKind) => CreateFromPaperKind(paperKind);

        internal RectangleF? FindInheritedMediaBox(out IPdfDict owner) => GetMediaBoxRect(out owner);
        internal RectangleF? FindInheritedCropBox(out IPdfDict owner) => GetCropBoxRect(out owner);
        internal int? FindInheritedRotate(out IPdfDict owner) => GetInheritedRotate(out owner);
        internal PageResources FindInheritedResources(out IPdfDict owner) => GetInheritedResources(out owner);

        internal static void ApplySizeToPaper(SizeF size, ref PaperKind paperKind, ref bool landscape) => ResolvePaperKind(size, ref paperKind, ref landscape);

        internal static void AddBackgroundRect(GcSvgDocument doc, Color backColor, float width, float height) => AddSvgBackColor(doc, backColor, width, height);

        /// <summary>Render settings for drawing pages into a bitmap (no glyph bitmap cache; hinting as the native rasterizer wants).</summary>
        internal static void ConfigureGraphics(GcBitmapGraphics graphics, bool enableNativeRasterizer, bool allowFontSbits, InterpolationMode interpolationMode)
            => ApplyRenderSettings(graphics, false, enableNativeRasterizer, allowFontSbits, interpolationMode);

        internal void RenderToBitmap(ViewState viewState, float zoomFactor, Color backColor, float resolution, bool drawAnnotations, bool drawFormFields,
            bool useCache, bool useGlyphCache, bool allowFontSbits, bool ignoreErrors, InterpolationMode interpolationMode, object unused,
            out GcBitmap bmp, out GcBitmapGraphics gr, out SizeF renderSize)
            => RenderBitmap(viewState, zoomFactor, backColor, resolution, drawAnnotations, drawFormFields, useCache, useGlyphCache, true, allowFontSbits,
                ignoreErrors, interpolationMode, out bmp, out gr, out renderSize);

        internal void ac(AnnotationBase annotation, FormXObject form, Matrix3x2 transform, out Matrix3x2 matrix, out PageResources resources)
            => GetFormXObjectTransformMatrix(annotation, form, transform, out matrix, out resources);

        internal void ad(float dpiX, float dpiY, ErrorMode mode, ImageInfoCollection images, System.Collections.Generic.HashSet<AnnotationBase> ignoreAnnotations)
            => AddBitmapsOnPage(dpiX, dpiY, mode, images, ignoreAnnotations);

        /// <summary>Finishes drawing on the content streams (before the page leaves its document).</summary>
        internal void FinalizeContentStreams()
        {
            foreach (var stream in ContentStreams)
                stream?.FinalizeContent();
        }
    }
}
