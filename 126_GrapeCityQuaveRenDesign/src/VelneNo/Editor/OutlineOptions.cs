/*
 * Outline display flags, combined by bitwise OR, for placement, lines, buttons and hints.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum OutlineOptions
	{
		None = 0,
		DrawOnGutter = 0x0001,
		DrawLines = 0x0002,
		DrawButtons = 0x0004,
		ShowHints = 0x0008
	}
}
