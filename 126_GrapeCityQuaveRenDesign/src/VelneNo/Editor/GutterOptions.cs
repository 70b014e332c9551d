/*
 * Gutter flags in three groups: line painting, marker painting and click behavior, each a distinct
 * bit.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum GutterOptions
	{
		None = 0x0000,
		PaintLineNumbers = 0x0001,
		PaintLinesOnGutter = 0x0002,
		PaintLinesBeyondEof = 0x0004,

		PaintBookMarks = 0x0008,
		PaintLineModificators = 0x0010,
		PaintUserMargin = 0x0020,

		SelectLineOnClick = 0x0040
	}
}
