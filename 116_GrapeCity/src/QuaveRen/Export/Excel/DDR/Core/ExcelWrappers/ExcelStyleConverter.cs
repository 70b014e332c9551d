using System;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	// Inside the namespace, so they win over the engine's own GrapeCity.QuaveRen.BorderLineStyle.
	using BorderLineStyle = GrapeCity.SharpCells.BorderLineStyle;
	using LineStyle = GrapeCity.QuaveRen.Export.Excel.DDR.Common.LineStyle;

	/// <summary>
	/// Report borders to sheet borders, for the DDR wrappers' own <see cref="Border"/>,
	/// <see cref="BorderIndex"/> and <see cref="LineStyle"/>: written from its callers after 128's
	/// ExcelTemplateGenerator.ExcelStyleConverter, which does the same for the template generator's
	/// types.
	/// </summary>
	internal static class ExcelStyleConverter
	{
		internal static void SetBorder(Range range, BorderIndex index, Border border)
		{
			// The four sides have the same numbers in both enums.
			var sheetBorder = range.Borders[(BordersIndex)(int)index];
			sheetBorder.LineStyle = GetSharpCellsLineStyle(border.LineStyle, border.LineWeight);
			sheetBorder.Color = border.Color;
		}

		/// <summary>
		/// Solid lines grow from Thin (1px) to Medium (2px) and Thick (3px); dashed lines of more than
		/// 1px are MediumDashed; Transparent writes no border.
		/// </summary>
		internal static BorderLineStyle GetSharpCellsLineStyle(LineStyle lineStyle, double lineWeightInPoints)
		{
			var pixels = PointsToPixels(lineWeightInPoints);
			switch (lineStyle)
			{
				case LineStyle.Solid:
					return pixels <= 1 ? BorderLineStyle.Thin : pixels <= 2 ? BorderLineStyle.Medium : BorderLineStyle.Thick;
				case LineStyle.Dashed:
					return pixels <= 1 ? BorderLineStyle.Dashed : BorderLineStyle.MediumDashed;
				case LineStyle.Dotted:
					return BorderLineStyle.Dotted;
				case LineStyle.DashDot:
					return pixels <= 1 ? BorderLineStyle.DashDot : BorderLineStyle.MediumDashDot;
				case LineStyle.DashDotDot:
					return pixels <= 1 ? BorderLineStyle.DashDotDot : BorderLineStyle.MediumDashDotDot;
				case LineStyle.Double:
					return BorderLineStyle.Double;
				default:
					return BorderLineStyle.None;
			}
		}

		/// <summary>
		/// The part of a border's line that lies inside its cell, in pixels: a sheet draws the line
		/// centred on the grid line, so half of its width (Thin 0, Medium 1, Thick and Double 1).
		/// </summary>
		internal static int GetInnerBorderWidthInPixels(BorderIndex borderIndex, LineStyle lineStyle, double lineWeightInPoints)
		{
			switch (GetSharpCellsLineStyle(lineStyle, lineWeightInPoints))
			{
				case BorderLineStyle.None:
					return 0;
				case BorderLineStyle.Medium:
				case BorderLineStyle.MediumDashed:
				case BorderLineStyle.MediumDashDot:
				case BorderLineStyle.MediumDashDotDot:
					return 1;
				case BorderLineStyle.Thick:
				case BorderLineStyle.Double:
					return 1;
				default:
					return 0;
			}
		}

		private static int PointsToPixels(double points)
		{
			// 72 points an inch, 96 pixels an inch: 0.75pt is 1px.
			return (int)Math.Round(points * 96.0 / 72.0);
		}
	}
}
