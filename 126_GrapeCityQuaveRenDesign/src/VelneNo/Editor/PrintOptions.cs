/*
 * Print flags from 0x1 to 0x100, each a distinct bit; e.g. LineNumbers|UseHeader|UseFooter = 0xC1.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum PrintOptions
	{
		None = 0,
		LineNumbers = 1,
		PageNumbers = 2,
		WordWrap = 4,
		PrintSelection = 8,
		UseColors = 0x10,
		UseSyntax = 0x20,

		UseHeader = 0x40,
		UseFooter = 0x80,
		DisplayProgress = 0x100
	}
}
