using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	/// <summary>
	/// This static class implements helper methods for quicksaving <see cref="System.Drawing.Font"/> instances.
	/// </summary>
	internal static class FontSerializer
	{
		/// <summary>
		/// Quicksaves the font the specified <see cref="System.IO.BinaryWriter"/>.
		/// </summary>
		internal static void WriteFont( System.Drawing.Font font, System.IO.BinaryWriter writer )
		{
			// Only the name, size and style are stored; the unit and other font settings are lost.
			writer.Write( font.Name );
			writer.Write( font.Size );
			writer.Write( (int)font.Style );
		}

		/// <summary>
		/// Quickloads a font with the specified <see cref="System.IO.BinaryReader"/>.
		/// </summary>
		internal static Font ReadFont( System.IO.BinaryReader reader )
		{
			// Must be read in the order WriteFont writes: name, size, style.
			string name		= reader.ReadString();
			float size		= reader.ReadSingle();
			FontStyle style = (FontStyle)reader.ReadInt32();

			// The size is read back in the default font unit, whatever unit the saved font used.
			return new Font( name, size, style );
		}
	}
}
