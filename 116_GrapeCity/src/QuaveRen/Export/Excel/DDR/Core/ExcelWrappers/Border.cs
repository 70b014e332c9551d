/*
 * Immutable value describing one side of a cell border: its color, line style and line weight;
 * Utils stores these per BorderIndex and reads style and weight to compute border widths in
 * pixels.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	internal readonly struct Border
	{
		public Border(Color color, LineStyle lineStyle, double lineWeight)
		{
			Color = color;
			LineStyle = lineStyle;
			LineWeight = lineWeight;
		}

		public Color Color { get; }

		public LineStyle LineStyle { get; }

		public double LineWeight { get; }
	}
}
