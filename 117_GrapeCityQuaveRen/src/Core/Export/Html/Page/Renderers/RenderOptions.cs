/*
 * Bit flags, held in a 64-bit ulong, that renderers combine and pass along inside RenderInfo to
 * turn off or change parts of an area's HTML output.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers
{
	using System;

	[Flags]
	internal enum RenderOptions : ulong
	{
		None = 0,
		Normal = None,
		NoPadding = 1 << 8,
		NestedTable = 1 << 9,
		NoPositioning = 1 << 10,
		NoWidth = 1 << 11,
		NoHeight = 1 << 12,
		HideOverflow = 1 << 13,
		HideOverflowStyle = 1 << 14,
		ForceRelative = 1 << 15,
		NoMargin = 1 << 16,
		NoPagination = 1 << 17,
		AsJsonString = 1 << 18,
		NoRenderVisibility = 1 << 19,
		NoBorders = 1 << 26,
		NoBackground = 1 << 27,
		DivFullSize = 1 << 28,
		NotShifted = 1 << 29,
		InTable = 1 << 30,
		/// <summary>
		/// From bit 32 upward the literal must be 1UL, because an int 1 &lt;&lt; 32 masks the shift
		/// count to 0 and yields 1.
		/// </summary>
		ParentFrozenRows = 1UL << 32,
		ParentFrozenColumns = 1UL << 33,
		DelayedRender = 1UL << 34,
		DelayedVisible = 1UL << 35,
		IsFrozen = 1UL << 36
	}
}
