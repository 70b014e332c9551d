/*
 * Flags for line separators and highlighting; bits 0x0004 to 0x0020 choose which lines get
 * separators.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum SeparatorOptions
	{
		None = 0,
		HighlightCurrentLine = 0x0001,
		HideHighlighting = 0x0002,

		SeparateLines = 0x0004,
		SeparateWrapLines = 0x0008,
		SeparateContent = 0x0010,
		SeparateBeyondEof = 0x0020
	}
}
