using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	/// <summary>
	/// FONT of BIFF8: the font name as a Unicode string with a one-byte character count.
	/// </summary>
	internal class FontRecordSerializer : FontRecordSerializerBase
	{
		protected override void WriteFontName(BinaryWriter bw, string fontStyle)
		{
			Utility.WriteN1UnicodeString(bw, fontStyle);
		}

		protected override int GetFontNameLength(string fontStyle)
		{
			return 2 + Utility.UnicodeCountBytes(fontStyle);
		}

		protected override string ReadFontName(BinaryReader br)
		{
			return Utility.ReadN1UnicodeString(br);
		}
	}

	/// <summary>
	/// FORMAT of BIFF8: the number format as a Unicode string with a two-byte character count.
	/// </summary>
	internal class FormatRecordSerializer : FormatRecordSerializerBase
	{
		protected override void WriteFormatString(BinaryWriter bw, string format)
		{
			Utility.WriteN2UnicodeString(bw, format);
		}

		protected override string ReadFormatString(BinaryReader br)
		{
			return Utility.ReadN2UnicodeString(br);
		}

		protected override int GetFormatStringLength(string format)
		{
			return 3 + Utility.UnicodeCountBytes(format);
		}
	}
}
