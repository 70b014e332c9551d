/*
 * Bit flags for control sides; All is 1 | 2 | 4 | 8 = 15, which covers every edge.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	[Flags]
	public enum Edges
	{
		Left = 1,
		Top = 2,
		Right = 4,
		Bottom = 8,
		All = Left | Top | Right | Bottom
	}
}
