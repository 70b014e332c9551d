/*
 * Describes one cell format record: font, number format, protection, alignment, text control,
 * borders and interior, plus IsStyle and Index. Most alignment fields and the number format can be
 * set. Font, borders, interior, protection, WrapText, UsedAttrib, IsStyle and Index are read-only.
 */
using System;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal interface ICellFormat
	{
		XfUsedAttrib UsedAttrib { get; }
		IFont Font { get; }
		ICellNumberFormat NumberFormat { get; set; }
		XfTypeProtection  Protection { get; }
		ReadingOrder ReadingOrder { get; set; }
		HAlign HAlign { get; set; }
		bool WrapText { get; }
		VAlign VAlign { get; set; }
		int Orientation { get; set; }
		bool JustLast { get; set; }
		int Indent { get; set; }
		bool ShrinkToFit { get; set; }
		bool MergeCells { get; set; }
		IBorders Borders { get; }
		IInterior Interior { get; }
		bool IsStyle { get; }
		int Index { get; }
	}
}
