using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Charts;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The rules of the chart types of the series of a combo chart. The series of one axis group
	/// share its axes, so they must all be of one family of chart types: bars (whose category axis
	/// is vertical), radars, pies (which have no axes) or the rest (columns, lines, areas and
	/// scatters). With two axis groups a combo chart holds at most two families.
	/// </summary>
	internal static class ComboChartGroupValidator
	{
		internal enum ChartTypeFamily
		{
			Unsupported,
			Bar,
			Pie,
			Radar,
			Other,
		}

		/// <summary>The family the chart type belongs to.</summary>
		internal static ChartTypeFamily GetFamily(ChartType chartType)
		{
			switch (ComboChartGroup.ToSeriesChartTypeGroup(chartType))
			{
				case SeriesChartTypeGroup.BarClustered:
				case SeriesChartTypeGroup.BarStacked:
				case SeriesChartTypeGroup.BarStacked100:
					return ChartTypeFamily.Bar;

				case SeriesChartTypeGroup.Pie:
				case SeriesChartTypeGroup.PieOfPie:
				case SeriesChartTypeGroup.BarOfPie:
				case SeriesChartTypeGroup.Doughnut:
					return ChartTypeFamily.Pie;

				case SeriesChartTypeGroup.Radar:
				case SeriesChartTypeGroup.RadarFilled:
					return ChartTypeFamily.Radar;

				case SeriesChartTypeGroup.Unsupported:
					return ChartTypeFamily.Unsupported;

				default:
					return ChartTypeFamily.Other;
			}
		}

		/// <summary>
		/// Checks the chart types given for the series of a new combo chart: the first family
		/// goes on the primary axis group and a second one on the secondary.
		/// </summary>
		/// <param name="seriesChartTypes">The chart type of each series.</param>
		/// <param name="allowNormalization">True to allow the result to give changed chart types.</param>
		internal static ComboChartGroupValidationResult Analyze(ChartType[] seriesChartTypes, bool allowNormalization)
		{
			List<ChartTypeFamily> families = new List<ChartTypeFamily>();
			foreach (ChartType chartType in seriesChartTypes)
			{
				ChartTypeFamily family = GetFamily(chartType);
				if (family == ChartTypeFamily.Unsupported)
					return new ComboChartGroupValidationResult(null, null, NotSupported(chartType));

				if (families.Contains(family) == false)
					families.Add(family);
			}

			if (families.Count > 2)
				return new ComboChartGroupValidationResult(null, null, TooManyAxes());

			// The types need no change: series of one family share an axis group whatever their
			// stacking, and markers are a setting of each series.
			return new ComboChartGroupValidationResult(families, null, null);
		}

		/// <summary>
		/// Checks moving the series to the axis group: the series there, other than it, must be of
		/// its family.
		/// </summary>
		internal static ComboChartGroupValidationResult ValidateAxisGroup(Series series, SeriesCollection seriesCollection, AxisGroup axisGroup)
		{
			ChartTypeFamily family = GetFamily(series.ChartType);
			ChartTypeFamily? targetFamily = GetFamilyOfAxisGroup(seriesCollection, axisGroup, series);
			if (targetFamily.HasValue && targetFamily.Value != family)
				return new ComboChartGroupValidationResult(null, null, new InvalidOperationException(
					Utilities.GetString("LE_Series_AxisGroup_IncompatibleChartType", series.ChartType, axisGroup)));

			return new ComboChartGroupValidationResult(null, null, null);
		}

		/// <summary>
		/// Checks changing the chart type of the series. The series stays on its axis group when
		/// the other series there are of the new type's family; else it moves to the other axis
		/// group if that one can take it; else the change is refused.
		/// </summary>
		internal static ChartTypeValidationResult ValidateChartType(Series series, SeriesCollection seriesCollection, ChartType chartType, AxisGroup axisGroup)
		{
			ChartTypeFamily family = GetFamily(chartType);
			if (family == ChartTypeFamily.Unsupported)
				return new ChartTypeValidationResult(NotSupported(chartType), null, null);

			ChartTypeFamily? currentFamily = GetFamilyOfAxisGroup(seriesCollection, axisGroup, series);
			if (currentFamily.HasValue == false || currentFamily.Value == family)
				return new ChartTypeValidationResult(null, null, null);

			AxisGroup otherAxisGroup = axisGroup == AxisGroup.Primary ? AxisGroup.Secondary : AxisGroup.Primary;
			ChartTypeFamily? otherFamily = GetFamilyOfAxisGroup(seriesCollection, otherAxisGroup, series);
			if (otherFamily.HasValue == false || otherFamily.Value == family)
				return new ChartTypeValidationResult(null, null, otherAxisGroup);

			return new ChartTypeValidationResult(TooManyAxes(), null, null);
		}

		/// <summary>
		/// Makes the chart type and axis group lists one entry per series: extra entries are
		/// dropped and missing ones repeat the last entry.
		/// </summary>
		internal static void CorrectArrays(SeriesCollection seriesCollection, ref ChartType[] chartTypes, ref AxisGroup[] axisGroups)
		{
			int count = seriesCollection.Count;
			chartTypes = Resize(chartTypes, count, ChartType.ColumnClustered);
			axisGroups = Resize(axisGroups, count, AxisGroup.Primary);
		}

		private static T[] Resize<T>(T[] items, int count, T defaultItem)
		{
			if (items != null && items.Length == count)
				return items;

			T[] resized = new T[count];
			for (int i = 0; i < count; i++)
			{
				if (items != null && i < items.Length)
					resized[i] = items[i];
				else if (items != null && items.Length > 0)
					resized[i] = items[items.Length - 1];
				else
					resized[i] = defaultItem;
			}

			return resized;
		}

		/// <summary>The family of the series on the axis group, leaving one out; null when there are none.</summary>
		private static ChartTypeFamily? GetFamilyOfAxisGroup(SeriesCollection seriesCollection, AxisGroup axisGroup, Series excluded)
		{
			if (seriesCollection == null)
				return null;

			for (int i = 0; i < seriesCollection.Count; i++)
			{
				Series other = seriesCollection[i];
				if (other != excluded && other.AxisGroup == axisGroup)
					return GetFamily(other.ChartType);
			}

			return null;
		}

		private static Exception NotSupported(ChartType chartType)
		{
			return new NotSupportedException(Utilities.GetString("LE_Series_ChartType_InvalidForComboChart", chartType));
		}

		private static Exception TooManyAxes()
		{
			return new NotSupportedException(Utilities.GetString("LE_WorksheetChart_SetSourceData_TooManyAxes"));
		}
	}

	/// <summary>What <see cref="ComboChartGroupValidator.Analyze"/> found.</summary>
	internal sealed class ComboChartGroupValidationResult
	{
		private readonly List<ComboChartGroupValidator.ChartTypeFamily> families;

		internal ComboChartGroupValidationResult(List<ComboChartGroupValidator.ChartTypeFamily> families, ChartType[] normalized, Exception exception)
		{
			this.families = families;
			this.Normalized = normalized;
			this.Exception = exception;
		}

		/// <summary>Null when the types are fine.</summary>
		internal Exception Exception { get; private set; }

		internal bool IsValid { get { return this.Exception == null; } }

		/// <summary>Changed chart types to use instead of the given ones; null for none.</summary>
		internal ChartType[] Normalized { get; private set; }

		/// <summary>The axis group of each series: that of the family of its chart type.</summary>
		internal AxisGroup[] GetAxisGroups(ChartType[] chartTypes)
		{
			AxisGroup[] axisGroups = new AxisGroup[chartTypes.Length];
			for (int i = 0; i < chartTypes.Length; i++)
			{
				int index = this.families != null ? this.families.IndexOf(ComboChartGroupValidator.GetFamily(chartTypes[i])) : 0;
				axisGroups[i] = index > 0 ? AxisGroup.Secondary : AxisGroup.Primary;
			}

			return axisGroups;
		}
	}

}

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>What <see cref="ComboChartGroupValidator.ValidateChartType"/> found.</summary>
	internal sealed class ChartTypeValidationResult
	{
		internal ChartTypeValidationResult(Exception exception, IList<Series> affected, AxisGroup? adjustedAxisGroup)
		{
			this.Exception = exception;
			this.Affected = affected;
			this.AdjustedAxisGroup = adjustedAxisGroup;
		}

		/// <summary>Null when the change can be made.</summary>
		internal Exception Exception { get; private set; }

		/// <summary>Other series that take the same chart type along; null for none.</summary>
		internal IList<Series> Affected { get; private set; }

		/// <summary>The axis group the series moves to; null when it stays.</summary>
		internal AxisGroup? AdjustedAxisGroup { get; private set; }
	}
}
