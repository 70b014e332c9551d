using System;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.SpreadBuilder.Style
{
	/// <summary>Different types of front, based on font family.</summary>
	internal enum BiffFont_Families : byte 
	{
		/// <summary>System independent font.</summary>
		DontCare			= 0x00,
		/// <summary>Serif.</summary>
		Romain				= 0x10,
		/// <summary>Sans serif.</summary>
		Swiss				= 0x20,
		/// <summary>Monospace sans serif.</summary>
		Modern				= 0x30,
		/// <summary>Cursive.</summary>
		Script				= 0x40,
		/// <summary>Old English script.</summary>
		Decorative			= 0x50
	}

	/// <summary>Pitches of Biff font.</summary>
	internal enum BiffFont_Pitches : byte
	{

		/// <summary>Differs from font to font.</summary>
		Default = 0x0,
		/// <summary>All characters in this font are the same width.</summary>
		Fixed = 0x1,
		/// <summary>Differs from font to font.</summary>
		Variable = 0x2
	}

	/// <summary>Option flags for Biff Font.</summary>
	internal enum BiffFont_grbits : ushort
	{
		/// <summary>
		/// Each member is a single bit, so several can be combined with bitwise OR. For example,
		/// fItalic | fShadow gives 34. The enum has no Flags attribute, so a combined value prints
		/// as a plain number.
		/// </summary>
		fItalic = 2,
		fStrikeout = 8,
		fOutline = 16,
		fShadow = 32
	}

	/// <summary>Formatting script styles of font.</summary>
	internal enum BiffFont_ScriptStyles : ushort
	{
		/// <summary>
		/// Superscript and Subscript are separate values, not bits to combine; the value 3 has no
		/// member.
		/// </summary>
		None		= 0x0,
		Superscript	= 0x1,
		Subscript	= 0x2
	}

	/// <summary>Formatting underline styles for font.</summary>
	internal enum BiffFont_UnderlineStyles : byte
	{
		/// <summary>
		/// These values match FontUnderlineStyles member for member, so a cast between the two
		/// keeps its meaning. The largest value is 0x22, which fits in the byte backing.
		/// </summary>
		None				= 0x00,
		Single				= 0x01,
		Double				= 0x02,
		SingleAccounting	= 0x21,
		DoubleAccounting	= 0x22
	}
		
	/// <summary>Horizontal text alignments.</summary>
	public enum HorzAlignments : short
	{
		/// <summary>General alignment.</summary>
		General = 0,
		/// <summary>Left alignment.</summary>
		Left = 1,
		/// <summary>Center alignment.</summary>
		Center = 2,
		/// <summary>Right alignment.</summary>
		Right = 3,
		/// <summary>Fill alignment.</summary>
		Fill = 4,
		/// <summary>Justify alignment.</summary>
		Justify = 5,
		/// <summary>Center across selection alignment.</summary>
		CenterAcrossSelection = 6
	}

	/// <summary>Vertical text alignments.</summary>
	public enum VertAlignments : short
	{
		/// <summary>Top alignment.</summary>
		Top = 0,
		/// <summary>Center alignment.</summary>
		Center = 1,
		/// <summary>Bottom alignment.</summary>
		Bottom = 2,
		/// <summary>Justify alignment.</summary>
		Justify = 3
	}

	/// <summary>Border types.</summary>
	public enum BorderDiagonalStyles : byte
	{ 
		/// <summary>No diagonal border.</summary>
		None	= 0x00,
		/// <summary>Border like slash down.</summary>
		Down	= 0x01,
		/// <summary>Border like back slash up.</summary>
		Up		= 0x02,
		/// <summary>Heavy criss cross border.</summary>
		Both	= 0x03
	}

	internal enum XFPropID : int
	{
		ALIGNMENT		= 0,
		VERTALIGNMENT	= 1,
		TEXTROTATION    = 2
	}

	//  HorzAlignments
	internal enum XFRecord8_hAlignments : ushort
	{
		/// <summary>
		/// The values 0 to 6 match HorzAlignments, so a cast from that enum maps each alignment to
		/// its counterpart here.
		/// </summary>
		General		= 0x0,
		Left		= 0x1,
		Center		= 0x2,
		Right		= 0x3,
		Fill		= 0x4,
		Justify		= 0x5,
		CenterAcrossSelection = 0x6
	}
		
	// VertAlignments
	internal enum XFRecord8_vAlignments : ushort
	{
		/// <summary>
		/// Middle has the same value as VertAlignments.Center, so a cast from VertAlignments maps
		/// Center to Middle.
		/// </summary>
		Top		= 0x0,
		Middle	= 0x1,
		Bottom	= 0x2,
		Justify	= 0x3
	}


}
