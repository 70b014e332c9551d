/*
 * Flags describing where a point falls, and several can be set at once, e.g. Text|Selection =
 * 0x0030. Above, Below, Left and Right use the low four bits.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum HitTest
	{
		None = 0,
		Above = 1,
		Below = 2,
		Left = 4,
		Right = 8,
		Text = 0x0010,
		Selection = 0x0020,
		BeyondEol = 0x0040,
		BeyondEof = 0x0080,
		Gutter = 0x0100,
		Margin = 0x0200,
		GutterImage = 0x0400,
		BookMark = 0x0800,
		OutlineArea = 0x1000,
		OutlineImage = 0x2000,
		OutlineButton = 0x4000,
		LineModificator = 0x8000,
		LineNumber = 0x010000,
		HyperText = 0x020000,
		Page = 0x040000,
		PageWhiteSpace = 0x080000
	}
}
