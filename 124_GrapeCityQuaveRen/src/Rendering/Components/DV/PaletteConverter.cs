/*
 * Turns a chart's palette setting into palette items, one per color string: a custom palette uses
 * the chart's own list, and any other choice is looked up by name among the standard palettes.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using DVChart = GrapeCity.DataVisualization.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	internal static class PaletteConverter
	{
		private static IPaletteItemOption GetPaletteItemOption(string value)
		{
			return new _PaletteItemOption
			{
				color = DV.CreateColorOption(value)
			};
		}

		public static List<IPaletteItemOption> GetPallete(IChart chart)
		{
			if (chart.Palette == PageReportModel.DV.ChartPalette.Custom)
			{
				// A missing custom list, or one with no non-empty entry, falls back to the Office
				// palette; otherwise empty entries are kept alongside the others.
				if (chart.CustomPalette == null || !chart.CustomPalette.Any(s => !string.IsNullOrEmpty(s)))
				{
					return DVChart._Palettes.Office.Select(x => GetPaletteItemOption(x)).ToList();
				}
				return chart.CustomPalette.Select(x => GetPaletteItemOption(x)).ToList();
			}

			return GetStandardPalette(chart.Palette);
		}

		internal static List<IPaletteItemOption> GetStandardPalette(PageReportModel.DV.ChartPalette palette)
		{
			// The enum name must match a public static field holding a list of strings; otherwise
			// the result is null.
			var field = typeof(DVChart._Palettes).GetField(palette.ToString(), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			var colors = field == null ? null : field.GetValue(null) as IList<string>;
			if (colors == null)
				return null;
			else
				return colors.Select(x => GetPaletteItemOption(x)).ToList();
		}
	}
}
