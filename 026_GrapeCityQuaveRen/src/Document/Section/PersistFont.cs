/*
 * Stores a font's name, size and style, and rebuilds it from them in that order. The unit is not
 * stored, and the rebuilding constructor gives a point-sized font.
 */
namespace GrapeCity.QuaveRen.Document.Section
{ 
	using System.Drawing;
	using System.IO;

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
