using System;
using System.Windows.Forms;

namespace VelneNo.Editor
{
	#region EditRulers
	/// <summary>
	/// Flags: Horizonal | Vertical (3) shows both rulers.
	/// </summary>
	[Flags]
	internal enum EditRulers
	{
		None				= 0,
		Horizonal			= 1,
		Vertical			= 2,
	}
	#endregion
	#region GutterOptions
	/// <summary>
	/// Gutter's PaintOptions.
	/// </summary>
	[Flags]internal enum GutterOptions
	{
		/// <summary>
		/// Each option is its own bit; PaintLineNumbers | PaintBookMarks is 9.
		/// </summary>
		None					= 0,
		/// <summary>
		/// Paint linenumber.
		/// </summary>
		PaintLineNumbers		= 1,
		/// <summary>
		/// Paint verticle line.
		/// </summary>
		PaintLinesOnGutter		= 2,
		/// <summary>
		/// Paint verticle line beyond eof.
		/// </summary>
		PaintLinesBeyondEof		= 4,
		/// <summary>
		/// Paint bookmarks.
		/// </summary>
		PaintBookMarks			= 8,
		/// <summary>
		/// Paint modification bar. VS.net style
		/// </summary>
		PaintLineModificators	= 16,
		/// <summary>
		/// Paint user margins.
		/// </summary>
		PaintUserMargin			= 32,
		/// <summary>
		/// Simulate select line when click on gutter.
		/// </summary>
		SelectLineOnClick		= 64
	}
	#endregion
	#region HitTest
	/// <summary>
	/// The low byte (0x01 to 0x80) describes the text area. Bits from 0x100 up name the gutter,
	/// margin, outline and page parts, so one result can carry several. The top value, 0x80000,
	/// still fits in an int.
	/// </summary>
	[Flags]
	internal enum HitTest
	{
		None				= 0,

		//TextView
		Above				= 0x0001,
		Below				= 0x0002,
		Left				= 0x0004,
		Right				= 0x0008,
		Text				= 0x0010,
		Selection			= 0x0020,
		BeyondEol			= 0x0040,
		BeyondEof			= 0x0080,

		//Gutter
		Gutter				= 0x0100,

		//UserMargin
		Margin				= 0x0200,

		//GutterImage
		GutterImage			= 0x0400,

		//Bookmark
		BookMark			= 0x0800,

		//Outline
		OutlineArea			= 0x1000,
		OutlineImage		= 0x2000,
		OutlineButton		= 0x4000,

		//LineModificator
		LineModificator		= 0x8000,

		//LineNumber
		LineNumber			= 0x10000,

		//TipText
		HyperText			= 0x20000,

		//FooterHeader
		Page				= 0x40000,

		//Page free area
		PageWhiteSpace		= 0x80000,

	}
	#endregion
}
