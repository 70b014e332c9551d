using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Text;

namespace GrapeCity.Documents.OpenType
{
	public sealed class GlyphRun
	{
		public uint Code;
		/// <summary>
		/// 当前索引对应的字体 glyph 编号
		/// </summary>
		public GlyphInfo Glyph;

		/// <summary>The glyph (another name of <see cref="Glyph"/>).</summary>
		public GlyphInfo GlyphInfo { get => Glyph; set => Glyph = value; }
		public Font Font;
		public int CodeFlags => (int) (Code >> 24);

		/// <summary>The glyph's metrics (another name of <see cref="Glyph"/>).</summary>
		public GlyphInfo Metrics => Glyph;

		/// <summary>Appends the code's bytes (as <see cref="WriteCode"/>).</summary>
		public void AppendCode(byte[] encoding, ref int offset) => WriteCode(encoding, ref offset);

		public void WriteCode(byte[] encoding, ref int offset)
		{
			if ((Code & 0xff000000u) == 0x1000000u)
			{
				encoding[offset++] = (byte) (Code & 0xffu);
				return;
			}

			encoding[offset++] = (byte) (Code >> 8 & 0xffu);
			encoding[offset++] = (byte) (Code & 0xffu);
		}
	}
}
