/*
 * Converts chart axis definitions into axis option objects: GetAxisOption maps scale, ticks,
 * grids, styles, bounds and label placement into a new option, and FillAxisProperties then adds
 * size limits and a label template to that same object. Label styles combine the shared text style
 * with padding and text decoration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.DataVisualization.Options;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	internal static class AxisConverter
	{
		/// <summary>
		/// Used only when the format is null; an empty format string is passed through unchanged.
		/// </summary>
		private const string DefaultFormatValue = "g";

		public static List<IAxisOption> GetChartAxisOptions(IEnumerable<IAxis> axes)
		{
			// The List constructor enumerates the Select at once, so every axis is converted here,
			// each through GetAxisOption and then FillAxisProperties, which only adds fields to
			// the option already built.
			return new List<IAxisOption>(axes.Select(axis =>
			{
				var axisOption = GetAxisOption(axis);
				FillAxisProperties(axisOption, axis);
				return axisOption;
			}));
		}

		private static _AxisOption GetAxisOption(IAxis axis)
		{
			var maxValue = (axis.Max == null || string.IsNullOrEmpty(axis.Max.ToString())) ? (double?)null : DV.ConvertToDouble(axis.Max);
			var minValue = (axis.Min == null || string.IsNullOrEmpty(axis.Min.ToString())) ? (double?)null : DV.ConvertToDouble(axis.Min);
			// Lifted comparison is false when either bound is null, so this fires only for two
			// inverted bounds, e.g. min 10 and max 5, which are both dropped; a null or empty-text
			// bound is never set.
			if (minValue > maxValue)
			{
				maxValue = null;
				minValue = null;
			}

			// Tick sizes are twip counts divided by 15, so 150 twips becomes 10.
			var axisOption = new _AxisOption
			{
				axisLine = axis.AxisLine,
				format = GetAxisFormatOption(axis.Format),
				labelAngle = new List<double?>() { Convert.ToDouble(axis.LabelAngle) },
				reversed = axis.Reversed,
				logBase = axis.LogBase,
				labelStyle = GetLabelStyle(axis.LabelStyle),
				lineStyle = StyleConverter.GetLineStyle(axis.LineStyle),
				majorGrid = axis.MajorGrid,
				majorGridStyle = StyleConverter.GetLineStyle(axis.MajorGridStyle),
				majorTickSize = axis.MajorTickSize.ToTwips() / 15f,
				majorTickStyle = StyleConverter.GetLineStyle(axis.MajorTickStyle),
				majorTicks = DV.ParseEnum<TickMark>(axis.MajorTicks.ToString()),
				majorUnit = GetAxisUnitOption(DV.ConvertToNullableDouble(axis.MajorUnit)),
				max = maxValue.HasValue ? DV.CreateValueOption(maxValue.Value) : null,
				min = minValue.HasValue ? DV.CreateValueOption(minValue.Value) : null,
				minorGrid = axis.MinorGrid,
				minorGridStyle = StyleConverter.GetLineStyle(axis.MinorGridStyle),
				minorTickSize = axis.MinorTickSize.ToTwips() / 15f,
				minorTickStyle = StyleConverter.GetLineStyle(axis.MinorTickStyle),
				minorTicks = DV.ParseEnum<TickMark>(axis.MinorTicks.ToString()),
				minorUnit = GetAxisUnitOption(DV.ConvertToNullableDouble(axis.MinorUnit)),
				origin = DV.ConvertToNullableDouble(axis.Origin),
				overlappingLabels = axis.OverlappingLabels,
				plots = new List<string>(axis.Plots),
				position = DV.ParseEnum<AxisPosition>(axis.Position.ToString()),
				scale = new _ValueScaleOption { type = DV.ParseEnum<ValueScaleType>(axis.Scale.ToString()) },
				textStyle = StyleConverter.GetTextStyle(axis.TextStyle),
				title = axis.Title ?? string.Empty,
				titleStyle = GetLabelStyle(axis.TitleStyle),
				type = DV.ParseEnum<AxisType>(axis.Type.ToString()),
			};
			if (axis is IDateAxis dateAxis && dateAxis.DateMode != PageReportModel.DV.AxisDateMode.None)
			{
				axisOption.dateMode = DV.ParseEnum<DateMode>(dateAxis.DateMode.ToString());
			}
			// Labels are none when switched off, null when on and an origin is set, and otherwise
			// follow the axis position.
			if(!axis.Labels)
			{
				axisOption.labels = AxisPosition.none;
			}
			else if(axis.Labels && axisOption.origin != null)
			{
				axisOption.labels = null;
			}
			else
			{
				axisOption.labels = DV.ParseEnum<AxisPosition>(axis.Position.ToString());
			}
			return axisOption;
		}

		private static void FillAxisProperties(_AxisOption axisOption, IAxis axis)
		{
			// Each size limit becomes a pixel value only when set.
			axisOption.width = axis.Width.HasValue ? DV.CreateValueOption(axis.Width.Value, ValueOptionType.Pixel) : null;
			axisOption.maxWidth = axis.MaxWidth.HasValue ? DV.CreateValueOption(axis.MaxWidth.Value, ValueOptionType.Pixel) : null;
			axisOption.height = axis.Height.HasValue ? DV.CreateValueOption(axis.Height.Value, ValueOptionType.Pixel) : null;
			axisOption.maxHeight = axis.MaxHeight.HasValue ? DV.CreateValueOption(axis.MaxHeight.Value, ValueOptionType.Pixel) : null;
			// A non-empty label field yields a placeholder keyed by its expression's hash code,
			// e.g. a hash of 42 gives "{42.value}".
			axisOption.labelTemplate = !axis.LabelField.IsEmptyString ? "{" + axis.LabelField.Expression.GetHashCode() + ".value}" : null;
		}

		private static IFormatOption GetAxisFormatOption(string format) =>
			new _FormatOption { value = format ?? DefaultFormatValue };

		private static IAxisUnitOption GetAxisUnitOption(double? value) =>
			new _AxisUnitOption { value = value };

		private static _LabelStyleOption GetLabelStyle(IStyle style)
		{
			// Font properties come from the text style conversion, while padding and decoration
			// are read from the original style.
			var _style = StyleConverter.GetTextStyle(style);
			return new _LabelStyleOption
			{
				color = _style.color,
				fontFamily = _style.fontFamily,
				fontSize = _style.fontSize,
				fontStyle = _style.fontStyle,
				fontWeight = _style.fontWeight,
				padding = StyleConverter.GetPaddings(style),
				textDecoration = StyleConverter.GetTextDecorationOption(style),
				writingMode = _style.writingMode
			};
		}
	}
}
