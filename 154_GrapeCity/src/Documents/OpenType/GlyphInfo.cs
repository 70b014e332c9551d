namespace GrapeCity.Documents.OpenType
{
	internal sealed class GlyphInfo
	{
		public ushort GlyphId;
		public short Metric1, Metric2, Width, VerticalAdvance, VerticalOriginX, VerticalOriginY;

		/// <summary>The glyph id (another name of <see cref="GlyphId"/>).</summary>
		public ushort GlyphIndex => GlyphId;
	}
}
