/*
 * Writes a font as its name, size and style number, and reads it back in that same order. SaveFont
 * and LoadFont must stay in step.
 */
using System.IO;
using GrapeCity.QuaveRen.Document.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal static class FontSerializer
	{
		internal static void SaveFont(Font font, BinaryWriter writer)
		{
			// OriginalFontName is written when it is non-empty; otherwise Name is written.
			writer.Write(string.IsNullOrEmpty(font.OriginalFontName) ? font.Name : font.OriginalFontName);
			writer.Write(font.Size);
			writer.Write((int)font.Style);
		}

		internal static Font LoadFont(BinaryReader reader)
		{
			string name = reader.ReadString();
			float size = reader.ReadSingle();
			FontStyle style = (FontStyle)reader.ReadInt32();
			return new Font(name, size, style);
		}
	}
}
