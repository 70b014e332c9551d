/*
 * Builds legend options for a chart: GetGlobalLegendOption reads the chart-wide legend, and
 * GetLegendOption converts one plot-level legend, adding an icon color, a value template and, for
 * range legends, a list of ranges. Both share GetLegendStyle for fill, stroke and dash settings
 * and the style converter for text styles, padding and borders.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.DataVisualization.Options;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	internal static class LegendConverter
	{
		/// <summary>
		/// Range legends show each entry as its from and to values in general format; other legend
		/// types show a single value.
		/// </summary>
		private const string DefaultRangeLegendTemplate = "{from:g}-{to:g}";
		private const string DefaultLegendTemplate = "{value:g}";

		public static _GlobalLegendOption GetGlobalLegendOption(IChart chart)
		{
			// A hidden legend is reported with position none instead of being left out.
			return new _GlobalLegendOption
			{
				position = chart.Legend.Hidden ? LegendPosition.none : DV.ParseEnum<LegendPosition>(chart.Legend.Position.ToString()),
				orientation = DV.ParseEnum<Orientation>(chart.Legend.Orientation.ToString()),
				wrapping = chart.Legend.Wrapping,
				textStyle = StyleConverter.GetTextStyle(chart.Legend.TextStyle),
				titleStyle = StyleConverter.GetTextStyle(chart.Legend.TitleStyle),
				style = GetLegendStyle(chart.Legend.Style),
				padding = StyleConverter.GetPaddings(chart.Legend.Style),
				borderStyle = StyleConverter.GetLineStyle(chart.Legend.Style)
			};
		}

		public static GrapeCity.DataVisualization.Options.ILegendOption GetLegendOption(GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.ILegendOption legend)
		{
			// The gradient is always disabled; the icon color is passed only for individual-series
			// and range legends, and null for every other type.
			var legendOption = new _LegendOption
			{
				gradient = new _LegendGradientOption
				{
					enabled = false
				},
				position = legend.Hidden ? LegendPosition.none : DV.ParseEnum<LegendPosition>(legend.Position.ToString()),
				orientation = DV.ParseEnum<Orientation>(legend.Orientation.ToString()),
				textStyle = StyleConverter.GetTextStyle(legend.TextStyle),
				titleStyle = StyleConverter.GetTextStyle(legend.TitleStyle),
				style = GetLegendStyle(legend.Style, legend.Type == PageReportModel.DV.LegendType.IndividualSeries ||
				legend.Type == PageReportModel.DV.LegendType.Range ? legend.IconColor : null),
				padding = StyleConverter.GetPaddings(legend.Style),
				title = legend.Title,
				type = DV.ParseEnum<LegendType>(legend.Type.ToString()),
				borderStyle = StyleConverter.GetLineStyle(legend.Style),
				template = legend.Type == PageReportModel.DV.LegendType.Range ? DefaultRangeLegendTemplate : DefaultLegendTemplate,
				maxHeight = legend.MaxHeight == null ? null : DV.CreateValueOption(legend.MaxHeight.Value, ValueOptionType.Pixel),
				maxWidth = legend.MaxWidth == null ? null : DV.CreateValueOption(legend.MaxWidth.Value, ValueOptionType.Pixel),
			};
			// Only range legends get a range list; for other types ranges is left unset.
			if (legend.Type == PageReportModel.DV.LegendType.Range)
			{
				legendOption.ranges = GetRangeOptions(legend.RangeOptions);
			}
			return legendOption;
		}

		private static List<GrapeCity.DataVisualization.Options.ILegendRangeOption> GetRangeOptions(IItemCollection<GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.ILegendRangeOption> rangeOptions)
		{
			// A null or empty collection yields null rather than an empty list; otherwise each
			// range keeps only its upper bound and title.
			if (rangeOptions == null || rangeOptions.Count == 0)
			{
				return null;
			}

			return rangeOptions.Select(range => new _LegendRangeOption()
			{
				to = range.To,
				title = range.Title
			}).ToList<GrapeCity.DataVisualization.Options.ILegendRangeOption>();
		}

		private static ILegendStyleOption GetLegendStyle(IStyle style, string legendIconColor = null)
		{
			// backgroundColor is null for an empty background, but fill is always created from the
			// same value, empty or not; the icon color is likewise null when empty.
			var legendStyle = new _LegendStyleOption
			{
				backgroundColor = string.IsNullOrEmpty(style.BackgroundColor) ? null : DV.CreateColorOption(style.BackgroundColor),
				fill = DV.CreateColorOption(style.BackgroundColor),
				stroke = DV.CreateColorOption(style.DefaultBorderColor),
				strokeDasharray = StyleConverter.GetDashArray(style),
				strokeWidth = StyleConverter.GetStrokeWidth(style),
				iconColor = string.IsNullOrEmpty(legendIconColor) ? null : DV.CreateColorOption(legendIconColor)
			};
			return legendStyle;
		}
	}
}
