using GrapeCity.Documents.Pdf;

namespace GrapeCity.Documents.OpenType
{
	internal class FontGlyphInfo
	{
		public uint Cid;
		public string GlyphName;
		public int Sid;
		public float? Width;
	}
}
