/*
 * Parses an SVG from a stream and measures its size once, when it is built. It can limit the SVG's
 * font lookup to a supplied collection. Clones share the parsed document and the stored size.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
	internal sealed class SvgImage : ImageEx
	{
		public SvgImage(System.IO.Stream imageData, FontCollection fonts)
		{
			// After parsing, the stream is set back to position 0 so it can be read again. This
			// needs a seekable stream.
			SvgDocument = GcSvgDocument.FromStream(imageData.MakeUndisposable());
			imageData.Position = 0;
			// With a non-empty collection, fonts are looked up only in it and never fall back
			// beyond it. A null or empty collection keeps the document's default lookup.
			if (fonts != null && fonts.Count > 0)
			{
				SvgDocument.FontCollection = fonts;
				SvgDocument.FontFallbackScope = FontFallbackScope.FontCollectionOnly;
				SvgDocument.RestrictedFontLookup = true;
			}
			Size = SvgDocument.Measure(new PointF(0, 0), 1440).Size;
		}

		private SvgImage(GcSvgDocument svgDocument, SizeF size)
		{
			SvgDocument = svgDocument;
			Size = size;
		}

		public override object Clone()
		{
			return new SvgImage(SvgDocument, Size);
		}

		public override SizeF Size { get; }

		public GcSvgDocument SvgDocument { get; }

		public override void Dispose()
		{
		}
	}
}
