/*
 * Translates the export's own cell alignment enums into the Open XML spreadsheet alignment values,
 * one case per member. Values that match no case fall back to Bottom for vertical and General for
 * horizontal, so neither method throws.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal static class AlignmentExtensions
	{
		public static VerticalAlignmentValues ToOpenXml(this CellVerticalAlign cellVertAlign)
		{
			switch (cellVertAlign)
			{
				case CellVerticalAlign.Top:
					return VerticalAlignmentValues.Top;
				case CellVerticalAlign.Center:
					return VerticalAlignmentValues.Center;
				case CellVerticalAlign.Bottom:
					return VerticalAlignmentValues.Bottom;
			}

			// Reached only by a value outside the three cases; Bottom is also the default that
			// CellRange3 starts its vertical alignment with.
			return VerticalAlignmentValues.Bottom;
		}

		public static HorizontalAlignmentValues ToOpenXml(this CellHorizontalAlign cellHorAlign)
		{
			switch (cellHorAlign)
			{
				case CellHorizontalAlign.General:
					return HorizontalAlignmentValues.General;
				case CellHorizontalAlign.Left:
					return HorizontalAlignmentValues.Left;
				case CellHorizontalAlign.Center:
					return HorizontalAlignmentValues.Center;
				case CellHorizontalAlign.Right:
					return HorizontalAlignmentValues.Right;
				case CellHorizontalAlign.Justify:
					return HorizontalAlignmentValues.Justify;
				case CellHorizontalAlign.Distributed:
					return HorizontalAlignmentValues.Distributed;
			}

			return HorizontalAlignmentValues.General;
		}
	}
}
