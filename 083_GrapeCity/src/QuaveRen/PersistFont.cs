/*
 * Stores a font as its name, size and style in that order, and rebuilds it by reading the same
 * three values. The rebuilt Font uses the constructor's default point unit, and other settings are
 * dropped.
 */
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen
{
	internal static class PersistFont
	{
		internal static void SaveFont(Font font, BinaryWriter writer)
		{
			writer.Write(font.Name);
			writer.Write(font.Size);
			writer.Write((int)font.Style);
		}

		internal static Font ReadFont(BinaryReader reader)
		{
			string name = reader.ReadString();
			float size = reader.ReadSingle();
			FontStyle style = (FontStyle)reader.ReadInt32();

			return new Font(name, size, style);
		}
	}
}
