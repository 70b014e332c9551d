namespace GrapeCity.Documents.OpenType
{
	public sealed class GlyphInfo
	{
		public ushort GlyphId;
		public short Metric1, Metric2, Width, VerticalAdvance, VerticalOriginX, VerticalOriginY;

		/// <summary>The glyph id (another name of <see cref="GlyphId"/>).</summary>
		public ushort GlyphIndex => GlyphId;

		// The metrics by the names the PDF graphics read them: advances in font units, and the
		// PDF widths (thousandths of an em) of the W and W2 arrays.
		public short AdvanceWidth => Metric1;
		public short AdvanceHeight => Metric2;
		public short PdfWidth => Width;
		public short PdfVWidth => VerticalAdvance;
		public short PdfVX => VerticalOriginX;
		public short PdfVY => VerticalOriginY;
	}
}
