/*
 * Ruler behavior flags; AllowDrag|DisplayDragLine = 6 turns on both drag bits.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum RulerOptions
	{
		None = 0,
		Discrete = 0x0001,
		AllowDrag = 0x0002,
		DisplayDragLine = 0x0004
	}
}
