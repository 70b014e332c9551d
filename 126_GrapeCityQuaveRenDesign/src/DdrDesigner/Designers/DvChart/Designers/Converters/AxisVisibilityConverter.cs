/*
 * Hides an axis designer's LabelRowCount entry in the property grid unless the axis's chart needs
 * it. GetProperties takes the base expandable properties and filters that name out for an
 * AxisDesigner that AxisUtils.IsRowCountVisible rejects. IsRowCountVisible picks the parent
 * chart's plots whose names the axis component lists, then tests them in turn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters
{
	public class AxisVisibilityConverter : ExpandableObjectConverter
	{
		private static readonly List<string> UnsupportedProperties = new List<string>()
		{
			nameof(AxisDesigner.LabelRowCount),
		};

		/// <summary>
		/// Builds a new collection from the descriptors whose names are not in the exclusion list,
		/// leaving the input collection as it is.
		/// </summary>
		private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties, IEnumerable<string> propertiesToExclude)
		{
			return new PropertyDescriptorCollection(
				allProperties
					.Cast<PropertyDescriptor>()
					.Where(pd => !propertiesToExclude.Contains(pd.Name))
					.ToArray()
				);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			var axis = value as AxisDesigner;
			// Excluding an empty list yields a plain copy of the base properties.
			var excludedProperties = ExcludeProperties(base.GetProperties(context, value, attributes), Array.Empty<string>());
			if (axis is null || AxisUtils.IsRowCountVisible(axis))
			{
				return excludedProperties;
			}
			return ExcludeProperties(excludedProperties, UnsupportedProperties);
		}
	}

	internal static class AxisUtils
	{
		private static readonly List<PlotChartType> LabelRowCountCharts = new List<PlotChartType>
		{
			PlotChartType.ColumnBar,
			PlotChartType.StepBar,
			PlotChartType.Waterfall,
			PlotChartType.Bubble,
			PlotChartType.Pie,
			PlotChartType.Bar,
			PlotChartType.BoxPlot,
			PlotChartType.Histogram,
			PlotChartType.Pareto,
			PlotChartType.Line,
			PlotChartType.Mekko,
			PlotChartType.Funnel,
			PlotChartType.Gauge,
		};

		public static bool IsRowCountVisible(AxisDesigner axis)
		{
			if (axis == null)
			{
				return true;
			}
			var chart = axis.Parent as Chart;
			// All is true on an empty sequence, so an axis that matches no plot takes the first
			// false branch below.
			var plots = chart?.Plots?.Where(p => axis.Component.Plots.Contains(p.Name)).ToArray();
			if (chart != null)
			{
				if (plots != null && plots.All(p => LabelRowCountCharts.Contains(p.PlotChartType)))
				{
					return false;
				}
				else
				{
					// False when a category axis has every plot swapped, or when any other axis
					// type has no plot swapped.
					if ((axis.Type == AxisType.Category && plots != null && plots.All(p => p.Config.SwapAxes)) || (axis.Type != AxisType.Category && plots != null && plots.All(p => !p.Config.SwapAxes)))
					{
						return false;
					}

					if (plots != null && plots.All(p =>
					{
						// Count is nullable, so a plot without a category field compares false and
						// keeps the row count visible.
						var count = p.Encodings?.Category?.Field?.Items?.Count;
						return count > 1;
					}
					))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
