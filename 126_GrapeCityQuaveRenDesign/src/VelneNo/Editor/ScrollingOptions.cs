/*
 * Scrolling flags, one bit each from 0x0001 to 0x0200; e.g.
 * SmoothScroll|AllowSplitHorz|AllowSplitVert = 0x0061.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum ScrollingOptions
	{
		None = 0x0000,
		SmoothScroll = 0x0001,
		ShowScrollHint = 0x0002,
		UseScrollDelta = 0x0004,
		SystemScrollbars = 0x0008,
		FlatScrollbars = 0x0010,
		AllowSplitHorz = 0x0020,
		AllowSplitVert = 0x0040,
		HorzButtons = 0x0080,
		VertButtons = 0x0100,
		ScrollByPixels = 0x0200
	}
}
