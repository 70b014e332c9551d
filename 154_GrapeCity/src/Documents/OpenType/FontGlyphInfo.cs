using GrapeCity.Documents.Pdf;

namespace GrapeCity.Documents.OpenType
{
	internal class FontGlyphInfo
	{
		public uint Cid;
		public string GlyphName;
		public int Sid;
		public float? Width;
		/// <summary>The character code, its text and how many times it is used (the glyph usage scanner and the fallback font scorer read them).</summary>
		public uint Code;
		public string Unicode;
		public int Count;
	}
}
