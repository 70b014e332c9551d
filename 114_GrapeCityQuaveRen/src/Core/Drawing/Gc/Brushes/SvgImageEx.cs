/*
 * Parses an SVG stream into a GcSvgDocument once and measures it at 1440 units per inch, so Size
 * is in twips. When fonts are supplied, font lookup is limited to that collection. Clones share
 * the parsed document and its measured size.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Brushes
{
    internal sealed class SvgImageEx : ImageEx
    {
        private readonly SizeF size;
        private readonly GcSvgDocument svgDocument;

        public SvgImageEx(System.IO.Stream imageData, FontCollection fonts)
        {
            this.svgDocument = GcSvgDocument.FromStream(imageData.MakeUndisposable());
            // The stream is rewound after parsing so the caller can read it again from the start.
            imageData.Position = 0L;
            // A null or empty collection leaves the document's default font settings unchanged.
            if (fonts != null && fonts.Count > 0)
            {
                this.SvgDocument.FontCollection = fonts;
                this.SvgDocument.FontFallbackScope = FontFallbackScope.FontCollectionOnly;
                this.SvgDocument.RestrictedFontLookup = true;
            }

            this.size = this.SvgDocument.Measure(new PointF(0f, 0f), 1440f).Size;
        }

        /// <summary>
        /// Used by Clone to reuse an already parsed document without parsing or measuring it again.
        /// </summary>
        private SvgImageEx(GcSvgDocument svgDocument, SizeF size)
        {
            this.svgDocument = svgDocument;
            this.size = size;
        }

        public override object Clone() => new SvgImageEx(SvgDocument, Size);

        public override SizeF Size => size;

        public GcSvgDocument SvgDocument => svgDocument;

        public override void Dispose()
        {
        }
    }
}
