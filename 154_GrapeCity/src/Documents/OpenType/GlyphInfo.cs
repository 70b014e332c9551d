namespace GrapeCity.Documents.OpenType
{
	internal sealed class GlyphInfo
	{
		public ushort GlyphId;
		public short Metric1, Metric2, Width, VerticalAdvance, VerticalOriginX, VerticalOriginY;
	}
}
