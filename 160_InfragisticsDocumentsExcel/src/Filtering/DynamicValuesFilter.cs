using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Filtering
{
	/// <summary>
	/// A filter whose kept values are worked out when it is applied: above or below the average,
	/// or the dates of a period relative to today, of a quarter or month, or of the year so far.
	/// </summary>
	public abstract class DynamicValuesFilter : Filter
	{
		internal DynamicValuesFilter(IFilterable owner)
			: base(owner)
		{
		}

		/// <summary>The kind of dynamic filter an xls file stores the filter as.</summary>
		internal abstract ST_DynamicFilterType Type2003 { get; }

		/// <summary>
		/// The filter of a dynamic filter type of a file, with the average (value1) of an average
		/// filter or the start and end (value1, value2) of a date range as the file gives them;
		/// null for no dynamic filter.
		/// </summary>
		internal static Filter CreateDynamicValuesFilter(WorkbookLoadManager loadManager, IFilterable owner, ST_DynamicFilterType type, double? value1, double? value2)
		{
			DateTime? start, end;
			bool isAverage = type == ST_DynamicFilterType.aboveAverage || type == ST_DynamicFilterType.belowAverage;
			GetRange(loadManager, isAverage ? null : value1, value2, out start, out end);
			return CreateDynamicValuesFilter(owner, type, value1, start, end);
		}

		/// <summary>
		/// The filter of a dynamic filter type of a file, with the average (value) of an average filter or the start and
		/// end of a date range as dates; null for no dynamic filter.
		/// </summary>
		internal static Filter CreateDynamicValuesFilter(IFilterable owner, ST_DynamicFilterType type, double? value, DateTime? start, DateTime? end)
		{
			switch (type)
			{
				case ST_DynamicFilterType.aboveAverage:
				case ST_DynamicFilterType.belowAverage:
					AverageFilterType averageType = type == ST_DynamicFilterType.aboveAverage ? AverageFilterType.AboveAverage : AverageFilterType.BelowAverage;
					return new AverageFilter(owner, averageType, value ?? 0);

				case ST_DynamicFilterType.yearToDate:
					return start.HasValue && end.HasValue
						? new YearToDateFilter(owner, start.Value, end.Value)
						: new YearToDateFilter(owner);
			}

			if (type >= ST_DynamicFilterType.Q1 && type <= ST_DynamicFilterType.Q4)
				return new DatePeriodFilter(owner, DatePeriodFilterType.Quarter, type - ST_DynamicFilterType.Q1 + 1);

			if (type >= ST_DynamicFilterType.M1 && type <= ST_DynamicFilterType.M12)
				return new DatePeriodFilter(owner, DatePeriodFilterType.Month, type - ST_DynamicFilterType.M1 + 1);

			if (type >= ST_DynamicFilterType.Tomorrow && type <= ST_DynamicFilterType.lastYear)
			{
				// Three types a duration, in the order next, current, previous.
				int index = type - ST_DynamicFilterType.Tomorrow;
				RelativeDateRangeDuration duration = (RelativeDateRangeDuration)(index / 3);
				RelativeDateRangeOffset offset = index % 3 == 0 ? RelativeDateRangeOffset.Next
					: index % 3 == 1 ? RelativeDateRangeOffset.Current
					: RelativeDateRangeOffset.Previous;

				return start.HasValue && end.HasValue
					? new RelativeDateRangeFilter(owner, offset, duration, start.Value, end.Value)
					: new RelativeDateRangeFilter(owner, offset, duration);
			}

			return null;
		}

		private static bool GetRange(WorkbookLoadManager loadManager, double? value1, double? value2, out DateTime? start, out DateTime? end)
		{
			start = value1.HasValue ? ExcelCalcValue.ExcelDateToDateTime(loadManager.Workbook, value1.Value) : null;
			end = value2.HasValue ? ExcelCalcValue.ExcelDateToDateTime(loadManager.Workbook, value2.Value) : null;
			return start.HasValue && end.HasValue;
		}
	}

	/// <summary>A filter that keeps cells by a color: their fill, or their font's color.</summary>
	internal interface IColorFilter
	{
		/// <summary>True for a filter of the cells' fill, false for one of their font's color.</summary>
		bool IsCellColorFilter { get; }
	}
}
