/*
 * Flags for the clickable tablix areas; each is a power of two, so values can be OR-combined, for
 * example Corner | Body = 3.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	[Flags]
	internal enum Areas
	{   // clickable areas
		Corner = 1,
		Body = 2,
		RowHierarchy = 4,
		ColumnHierarchy = 8
	}
}
