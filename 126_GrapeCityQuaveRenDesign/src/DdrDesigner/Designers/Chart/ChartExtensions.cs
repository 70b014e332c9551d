/*
 * Stores a chart's type-selector flag as a named entry in its Properties collection. The getter
 * parses that entry's expression as a boolean, and the setter rewrites the entry.
 */
using System;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	internal static class ChartExtensions
	{
		private const string DisplayTypeSelectorProperty = "DisplayTypeSelector";

		public static bool DisplayTypeSelector(this GrapeCity.QuaveRen.PageReportModel.Chart chart)
		{
			var displayTypeSelectorProperty = chart.Properties.Cast<Property>()
				.FirstOrDefault(x => x.Name == DisplayTypeSelectorProperty);
			if (displayTypeSelectorProperty != null && displayTypeSelectorProperty.Value != null)
				return Convert.ToBoolean(displayTypeSelectorProperty.Value.Expression, CultureInfo.InvariantCulture);
			return false;
		}

		public static void SetTypeSelectorVisibility(this GrapeCity.QuaveRen.PageReportModel.Chart chart, bool visible)
		{
			if (visible == chart.DisplayTypeSelector())
				return;

			// Only the first entry with this name is removed.
			int typeSelectorPropertyIndex = chart.Properties.Cast<Property>().ToList().FindIndex(x => x.Name == DisplayTypeSelectorProperty);
			if (typeSelectorPropertyIndex >= 0)
				chart.Properties.RemoveAt(typeSelectorPropertyIndex);

			// A missing entry reads as false, so hiding only needs the removal. For example,
			// visible=true with no entry removes nothing and then appends "true".
			if (!visible)
				return;

			chart.Properties.Add(new Property(DisplayTypeSelectorProperty, "true"));
		}
	}
}
