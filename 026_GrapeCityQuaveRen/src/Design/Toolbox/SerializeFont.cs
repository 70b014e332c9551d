/*
 * Writes a Font to a binary stream and reads it back, one field at a time in a fixed order: name,
 * bold, GDI charset, vertical flag, size, italic, underline, strikeout, and the unit as an int.
 * Load must read the same types in the same order that Save wrote them, or every following field
 * is misread.
 */
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal static class SerializeFont
	{
		internal static void Save( BinaryWriter writer, Font font )
		{
			writer.Write( font.Name );
			writer.Write( font.Bold );
			writer.Write( font.GdiCharSet );
			writer.Write( font.GdiVerticalFont );
			writer.Write( font.Size );
			writer.Write( font.Italic );
			writer.Write( font.Underline );
			writer.Write( font.Strikeout );
			writer.Write( (int)font.Unit );
		}
		internal static Font Load( BinaryReader reader )
		{
			string fontName = reader.ReadString();
			bool fontBold = reader.ReadBoolean();
			byte fontCharSet = reader.ReadByte();
			bool fontVertical = reader.ReadBoolean();
			float fontSize = reader.ReadSingle();
			bool fontItalic = reader.ReadBoolean();
			bool fontUnderline = reader.ReadBoolean();
			bool fontStrikeout = reader.ReadBoolean();
			GraphicsUnit fontUnit = ( GraphicsUnit )reader.ReadInt32();

			// The four flags combine into one FontStyle; bold plus underline gives Bold |
			// Underline.
			FontStyle style = FontStyle.Regular;
			if( fontBold )
				style |= FontStyle.Bold;
			if( fontItalic )
				style |= FontStyle.Italic;
			if( fontUnderline )
				style |= FontStyle.Underline;
			if( fontStrikeout )
				style |= FontStyle.Strikeout;
			return new Font( fontName, fontSize, style, fontUnit, fontCharSet, fontVertical );
		}
	}
}
