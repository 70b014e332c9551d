/*
 * Declares a ulong bit-flag set of rendering options that callers combine with bitwise OR and test
 * one flag at a time.
 */
using System;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers
{
	[Flags]
	internal enum RenderOptions : ulong
	{
		None = 0,
		NoPadding = 1 << 8,
		NoPositioning = 1 << 10,
		NoWidth = 1 << 11,
		NoHeight = 1 << 12,
		HideOverflow = 1 << 13,
		HideOverflowStyle = 1 << 14,
		ForceRelative = 1 << 15,
		NoBorders = 1 << 26,
		NoBackground = 1 << 27,
		DivFullSize = 1 << 28,
		NotShifted = 1 << 29,
		InTable = 1 << 30,
		/// <summary>
		/// Bits 32 and above need a ulong operand, because on an int, 1 &lt;&lt; 32 gives 1 and
		/// would collide with other values.
		/// </summary>
		ParentFrozenRows = 1ul << 32,
		ParentFrozenColumns = 1ul << 33,
		DelayedRender = 1ul << 34
	}
}
