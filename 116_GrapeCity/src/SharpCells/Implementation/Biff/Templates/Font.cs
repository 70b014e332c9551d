using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a font.
	/// </summary>
	internal class Font
	{
		private int size;
		private bool italic;
		private bool bold;
		private string name;

		/// <summary>
		/// Initializes a new instance of the <see cref="Font"/> class.
		/// </summary>
		/// <param name="data">Font data.</param>
		public Font(byte[] data)
		{
			// Height is stored in twentieths of a point; 240 gives 12. Integer division drops
			// fractions.
			this.size= BitConverter.ToUInt16(data, 0) / 20;
			this.italic= (BitConverter.ToUInt16(data, 2) & 0x0002) > 0;
			// Only weight 0x02BC counts as bold; any other weight reads as not bold.
			this.bold= BitConverter.ToUInt16(data, 6) == 0x02BC;
			// The name starts at byte 14 of the record body.
			BinaryReader br= new BinaryReader(new MemoryStream(data){Position= 14});
			this.name= Utility.ReadN1UnicodeString(br);
		}

		/// <summary>
		/// Returns true if font is bold.
		/// </summary>
		public bool Bold
		{
			get
			{
				return this.bold;
			}
		}
		/// <summary>
		/// Returns true if font is italic.
		/// </summary>
		public bool Italic
		{
			get
			{
				return italic;
			}
		}
		/// <summary>
		/// Gets the height of font.
		/// </summary>
		public int Size
		{
			get
			{
				return size;
			}
		}
		/// <summary>
		/// Gets the Name of the font.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}
	}
}
