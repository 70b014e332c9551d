using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using GrapeCity.SpreadBuilder;

namespace GrapeCity.SpreadBuilder.Style
{
	/// <summary>
	/// Font record; names are stored with their length in cch.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 0, Size = 0)]
	internal struct BiffFont
	{
		/// <summary>
		/// Example: a 10 point font is stored as 200.
		/// </summary>
		public UInt16 dyHeight;     // Height of the font (in twips = 1/20 of a point)
		public UInt16 grbit;  // Font attribute option flags (italic, struck out, etc)
		public UInt16 icv; // Index to color palette
		public UInt16 bls;  // Bold style
		public BiffFont_ScriptStyles sss; // Special script style
		public BiffFont_UnderlineStyles uls;// Underline style
		public byte bFamily; // Font family
		public byte bCharSet;  // Character set
		public byte reserved;
		/// <summary>
		/// Must match the length of rgch_FontName.
		/// </summary>
		public byte cch;    // Length of the font name 
		public string rgch_FontName; // Font name 
	}
}
