using System;

namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// braces options
	/// </summary>
	[Flags]
	internal enum BracesOptions
	{
		/// <summary>
		/// none
		/// </summary>
		None = 0,
		/// <summary>
		/// highlight
		/// </summary>
		Highlight = 0x0001,
		/// <summary>
		/// highlightBounds
		/// </summary>
		HighlightBounds = 0x0002,
		/// <summary>
		/// tempHighlight
		/// </summary>
		TempHighlight = 0x0004
	}
}
