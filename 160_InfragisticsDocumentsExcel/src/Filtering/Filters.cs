using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Filtering
{
	#region Enums

	/// <summary>Which side of the average an <see cref="AverageFilter"/> keeps.</summary>
	public enum AverageFilterType
	{
		AboveAverage,
		BelowAverage,
	}

	/// <summary>The calendar the dates of a <see cref="FixedValuesFilter"/> are grouped in.</summary>
	public enum CalendarType
	{
		None,
		Gregorian,
		GregorianArabic,
		GregorianMiddleEastFrench,
		GregorianUS,
		GregorianTransliteratedEnglish,
		GregorianTransliteratedFrench,
		Hebrew,
		Hijri,
		Japan,
		Korea,
		Saka,
		Taiwan,
		Thai,
	}

	/// <summary>How the two conditions of a <see cref="CustomFilter"/> combine.</summary>
	public enum ConditionalOperator
	{
		And,
		Or,
	}

	/// <summary>The period of the year a <see cref="DatePeriodFilter"/> keeps.</summary>
	public enum DatePeriodFilterType
	{
		/// <summary>A month, 1 to 12, of any year.</summary>
		Month,

		/// <summary>A quarter, 1 to 4, of any year.</summary>
		Quarter,
	}

	/// <summary>How a comparison of a <see cref="CustomFilterCondition"/> tests a cell.</summary>
	public enum ExcelComparisonOperator
	{
		Equals,
		NotEqual,
		GreaterThan,
		GreaterThanOrEqual,
		LessThan,
		LessThanOrEqual,
		BeginsWith,
		DoesNotBeginWith,
		EndsWith,
		DoesNotEndWith,
		Contains,
		DoesNotContain,
	}

	/// <summary>The precision a <see cref="FixedDateGroup"/> matches dates at.</summary>
	public enum FixedDateGroupType
	{
		Year,
		Month,
		Day,
		Hour,
		Minute,
		Second,
	}

	/// <summary>The length of the period of a <see cref="RelativeDateRangeFilter"/>.</summary>
	public enum RelativeDateRangeDuration
	{
		Day,
		Week,
		Month,
		Quarter,
		Year,
	}

	/// <summary>
	/// Which period of a <see cref="RelativeDateRangeFilter"/>: the current one, the one before or
	/// the one after. The order is the order of the file's filter types.
	/// </summary>
	public enum RelativeDateRangeOffset
	{
		Current,
		Previous,
		Next,
	}

	/// <summary>Which values a <see cref="TopOrBottomFilter"/> keeps.</summary>
	public enum TopOrBottomFilterType
	{
		TopValues,
		BottomValues,
		TopPercentage,
		BottomPercentage,
	}

	#endregion // Enums

	#region Filter

	/// <summary>
	/// The criteria of one column of a filter area: rows whose cell in the column does not meet
	/// them are hidden.
	/// </summary>
	public abstract class Filter : IChangeInfoContext
	{
		private IFilterable _owner;

		internal Filter(IFilterable owner)
		{
			_owner = owner;
		}

		#region Properties

		internal IFilterable Owner
		{
			get { return _owner; }
		}

		internal Worksheet Worksheet
		{
			get { return _owner != null ? _owner.Worksheet : null; }
		}

		internal Workbook Workbook
		{
			get
			{
				Worksheet worksheet = this.Worksheet;
				return worksheet != null ? worksheet.Workbook : null;
			}
		}

		#endregion // Properties

		#region Methods

		internal abstract Filter Clone(IFilterable owner);

		/// <summary>True when the other filter is of the same kind with the same criteria.</summary>
		internal abstract bool HasSameData(Filter filter);

		/// <summary>True when the row's cell in the column passes the filter; row is null for a row never made.</summary>
		internal abstract bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex);

		/// <summary>
		/// Called once before the rows are tested, for filters that need the whole column (an
		/// average, the top values). Returning false stops the filtering.
		/// </summary>
		internal virtual bool OnBeforeFilterColumn(Worksheet worksheet, int firstRowIndex, int lastRowIndex, short columnIndex)
		{
			return true;
		}

		/// <summary>Attaches the filter to (another) column.</summary>
		internal void SetOwner(IFilterable owner)
		{
			_owner = owner;
		}

		/// <summary>Applies the filter again once one of its criteria changed.</summary>
		internal void OnModified()
		{
			if (_owner != null && _owner.Filter == this)
				_owner.OnFilterModified();
		}

		#region Cell helpers

		internal static object GetCellValue(WorksheetRow row, short columnIndex)
		{
			return row != null ? row.GetCellValue(columnIndex) : null;
		}

		internal static string GetCellText(WorksheetRow row, short columnIndex)
		{
			return row != null ? row.GetCellText(columnIndex, TextFormatMode.IgnoreCellWidth) : string.Empty;
		}

		internal static bool IsBlank(object value)
		{
			return value == null || value is DBNull || (value is string && ((string)value).Length == 0);
		}

		/// <summary>The number of a cell that holds a number or a date; false for text, booleans and errors.</summary>
		internal static bool TryGetNumber(Workbook workbook, object value, out double number)
		{
			return Utilities.TryGetNumericValue(workbook, value, out number);
		}

		/// <summary>The date of a cell that holds a date, or a number read as one.</summary>
		internal static bool TryGetDate(Workbook workbook, object value, out DateTime date)
		{
			if (value is DateTime)
			{
				date = (DateTime)value;
				return true;
			}

			double number;
			if (Utilities.IsNumber(value) && TryGetNumber(workbook, value, out number))
			{
				DateTime? converted = ExcelCalcValue.ExcelDateToDateTime(workbook, number);
				if (converted.HasValue)
				{
					date = converted.Value;
					return true;
				}
			}

			date = DateTime.MinValue;
			return false;
		}

		/// <summary>The numbers in the column between the rows: the data the column's filter looks at.</summary>
		internal List<double> GetColumnNumbers(Worksheet worksheet, int firstRowIndex, int lastRowIndex, short columnIndex)
		{
			if (_owner != null)
			{
				int top, bottom;
				_owner.GetDataAreaRowIndexes(out top, out bottom);
				if (top >= 0 && bottom >= top)
				{
					firstRowIndex = top;
					lastRowIndex = bottom;
				}
			}

			List<double> numbers = new List<double>();
			Workbook workbook = worksheet.Workbook;
			foreach (WorksheetRow row in worksheet.Rows.GetItemsInRange(firstRowIndex, lastRowIndex))
			{
				double number;
				if (TryGetNumber(workbook, row.GetCellValue(columnIndex), out number))
					numbers.Add(number);
			}

			return numbers;
		}

		#endregion // Cell helpers

		#endregion // Methods

		#region IChangeInfoContext

		object IChangeInfoContext.Source { get { return this; } }

		Workbook IWorkbookProvider.Workbook { get { return this.Workbook; } }

		Sheet ISheetProvider.Sheet { get { return this.Worksheet; } }

		#endregion // IChangeInfoContext
	}

	#endregion // Filter

	#region AverageFilter

	/// <summary>Keeps the numbers above, or below, the average of the column.</summary>
	public class AverageFilter : DynamicValuesFilter
	{
		private AverageFilterType _type;
		private double _average;

		internal AverageFilter(IFilterable owner, AverageFilterType type)
			: this(owner, type, 0) { }

		internal AverageFilter(IFilterable owner, AverageFilterType type, double average)
			: base(owner)
		{
			Utilities.VerifyEnumValue(type);
			_type = type;
			_average = average;
		}

		internal override ST_DynamicFilterType Type2003
		{
			get { return _type == AverageFilterType.AboveAverage ? ST_DynamicFilterType.aboveAverage : ST_DynamicFilterType.belowAverage; }
		}

		/// <summary>Gets or sets whether the values above or below the average are kept.</summary>
		public AverageFilterType Type
		{
			get { return _type; }
			set
			{
				if (_type == value)
					return;

				Utilities.VerifyEnumValue(value);
				_type = value;
				this.OnModified();
			}
		}

		/// <summary>The average of the column when the filter was last applied.</summary>
		public double Average
		{
			get { return _average; }
		}

		internal override Filter Clone(IFilterable owner)
		{
			return new AverageFilter(owner, _type, _average);
		}

		internal override bool HasSameData(Filter filter)
		{
			AverageFilter other = filter as AverageFilter;
			return other != null && other._type == _type && other._average == _average;
		}

		internal override bool OnBeforeFilterColumn(Worksheet worksheet, int firstRowIndex, int lastRowIndex, short columnIndex)
		{
			List<double> numbers = this.GetColumnNumbers(worksheet, firstRowIndex, lastRowIndex, columnIndex);
			double sum = 0;
			foreach (double number in numbers)
				sum += number;

			_average = numbers.Count > 0 ? sum / numbers.Count : 0;
			return true;
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			double number;
			if (TryGetNumber(worksheet.Workbook, GetCellValue(row, columnIndex), out number) == false)
				return false;

			return _type == AverageFilterType.AboveAverage ? number > _average : number < _average;
		}
	}

	#endregion // AverageFilter

	#region CustomFilter

	/// <summary>Keeps the cells that meet one condition, or two joined by And or Or.</summary>
	public class CustomFilter : Filter
	{
		private CustomFilterCondition _condition1;
		private CustomFilterCondition _condition2;
		private ConditionalOperator _conditionalOperator;

		internal CustomFilter(IFilterable owner, CustomFilterCondition condition1, CustomFilterCondition condition2, ConditionalOperator conditionalOperator)
			: base(owner)
		{
			if (condition1 == null)
				throw new ArgumentNullException("condition1");

			Utilities.VerifyEnumValue(conditionalOperator);

			_condition1 = condition1;
			_condition2 = condition2;
			_conditionalOperator = conditionalOperator;
		}

		/// <summary>Gets or sets the first condition; it can't be null.</summary>
		public CustomFilterCondition Condition1
		{
			get { return _condition1; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				if (_condition1 == value)
					return;

				_condition1 = value;
				this.OnModified();
			}
		}

		/// <summary>Gets or sets the second condition; null for none.</summary>
		public CustomFilterCondition Condition2
		{
			get { return _condition2; }
			set
			{
				if (_condition2 == value)
					return;

				_condition2 = value;
				this.OnModified();
			}
		}

		/// <summary>Gets or sets how the conditions combine.</summary>
		public ConditionalOperator ConditionalOperator
		{
			get { return _conditionalOperator; }
			set
			{
				if (_conditionalOperator == value)
					return;

				Utilities.VerifyEnumValue(value);
				_conditionalOperator = value;
				this.OnModified();
			}
		}

		internal override Filter Clone(IFilterable owner)
		{
			return new CustomFilter(owner, _condition1, _condition2, _conditionalOperator);
		}

		internal override bool HasSameData(Filter filter)
		{
			CustomFilter other = filter as CustomFilter;
			return other != null && other._conditionalOperator == _conditionalOperator
				&& object.Equals(other._condition1, _condition1) && object.Equals(other._condition2, _condition2);
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			object value = GetCellValue(row, columnIndex);
			string text = GetCellText(row, columnIndex);
			Workbook workbook = worksheet.Workbook;

			bool first = _condition1.MeetsCriteria(workbook, value, text);
			if (_condition2 == null)
				return first;

			if (_conditionalOperator == ConditionalOperator.And)
				return first && _condition2.MeetsCriteria(workbook, value, text);

			return first || _condition2.MeetsCriteria(workbook, value, text);
		}
	}

	/// <summary>
	/// A comparison of a cell with a value. Text compares ignoring case, where * stands for any
	/// characters, ? for one and ~ makes the next character plain.
	/// </summary>
	public class CustomFilterCondition
	{
		private readonly ExcelComparisonOperator _comparisonOperator;
		private readonly object _value;

		public CustomFilterCondition(ExcelComparisonOperator comparisonOperator, string value)
			: this(comparisonOperator, (object)value) { }

		public CustomFilterCondition(ExcelComparisonOperator comparisonOperator, double value)
			: this(comparisonOperator, (object)value) { }

		public CustomFilterCondition(ExcelComparisonOperator comparisonOperator, DateTime value)
			: this(comparisonOperator, (object)value) { }

		internal CustomFilterCondition(ExcelComparisonOperator comparisonOperator, object value)
		{
			Utilities.VerifyEnumValue(comparisonOperator);
			_comparisonOperator = comparisonOperator;
			_value = value;
		}

		/// <summary>
		/// The condition of a file's operator and value; text compared for equality with Excel's wildcards is a text
		/// condition: "abc*" begins with, "*abc" ends with, "*abc*" contains.
		/// </summary>
		internal static CustomFilterCondition CreateCustomFilterCondition(ST_FilterOperator sign, object value)
		{
			bool isEqual = sign == ST_FilterOperator.equal;
			string text = value as string;
			if (text != null && text.Length > 1 && (isEqual || sign == ST_FilterOperator.notEqual))
			{
				bool starts = text.EndsWith("*") && text.StartsWith("*") == false;
				bool ends = text.StartsWith("*") && text.EndsWith("*") == false;
				bool contains = text.Length > 2 && text.StartsWith("*") && text.EndsWith("*");
				if (starts)
					return new CustomFilterCondition(isEqual ? ExcelComparisonOperator.BeginsWith : ExcelComparisonOperator.DoesNotBeginWith, text.Substring(0, text.Length - 1));
				if (ends)
					return new CustomFilterCondition(isEqual ? ExcelComparisonOperator.EndsWith : ExcelComparisonOperator.DoesNotEndWith, text.Substring(1));
				if (contains)
					return new CustomFilterCondition(isEqual ? ExcelComparisonOperator.Contains : ExcelComparisonOperator.DoesNotContain, text.Substring(1, text.Length - 2));
			}

			ExcelComparisonOperator comparison;
			switch (sign)
			{
				case ST_FilterOperator.lessThan: comparison = ExcelComparisonOperator.LessThan; break;
				case ST_FilterOperator.lessThanOrEqual: comparison = ExcelComparisonOperator.LessThanOrEqual; break;
				case ST_FilterOperator.greaterThan: comparison = ExcelComparisonOperator.GreaterThan; break;
				case ST_FilterOperator.notEqual: comparison = ExcelComparisonOperator.NotEqual; break;
				case ST_FilterOperator.greaterThanOrEqual: comparison = ExcelComparisonOperator.GreaterThanOrEqual; break;
				default: comparison = ExcelComparisonOperator.Equals; break;
			}
			return new CustomFilterCondition(comparison, value);
		}

		/// <summary>The operator and value a file keeps for the condition: text conditions as wildcards, dates as serial numbers.</summary>
		internal void GetSaveValues(WorkbookSaveManager saveManager, out ST_FilterOperator sign, out object value)
		{
			string prefix = string.Empty, suffix = string.Empty;
			switch (_comparisonOperator)
			{
				case ExcelComparisonOperator.LessThan: sign = ST_FilterOperator.lessThan; break;
				case ExcelComparisonOperator.LessThanOrEqual: sign = ST_FilterOperator.lessThanOrEqual; break;
				case ExcelComparisonOperator.GreaterThan: sign = ST_FilterOperator.greaterThan; break;
				case ExcelComparisonOperator.GreaterThanOrEqual: sign = ST_FilterOperator.greaterThanOrEqual; break;
				case ExcelComparisonOperator.NotEqual: sign = ST_FilterOperator.notEqual; break;
				case ExcelComparisonOperator.BeginsWith: sign = ST_FilterOperator.equal; suffix = "*"; break;
				case ExcelComparisonOperator.DoesNotBeginWith: sign = ST_FilterOperator.notEqual; suffix = "*"; break;
				case ExcelComparisonOperator.EndsWith: sign = ST_FilterOperator.equal; prefix = "*"; break;
				case ExcelComparisonOperator.DoesNotEndWith: sign = ST_FilterOperator.notEqual; prefix = "*"; break;
				case ExcelComparisonOperator.Contains: sign = ST_FilterOperator.equal; prefix = suffix = "*"; break;
				case ExcelComparisonOperator.DoesNotContain: sign = ST_FilterOperator.notEqual; prefix = suffix = "*"; break;
				default: sign = ST_FilterOperator.equal; break;
			}

			value = _value;
			if (value is DateTime)
				value = (saveManager != null ? ExcelCalcValue.DateTimeToExcelDate(saveManager.Workbook, (DateTime)value) : null) ?? ((DateTime)value).ToOADate();

			if (value is int || value is float || value is decimal)
				value = Convert.ToDouble(value);
			else if (value is double == false && value is bool == false)
				value = prefix + Convert.ToString(value, CultureInfo.InvariantCulture) + suffix;
		}

		public ExcelComparisonOperator ComparisonOperator { get { return _comparisonOperator; } }

		/// <summary>The value compared with: text, a number or a date.</summary>
		public object Value { get { return _value; } }

		internal bool MeetsCriteria(Workbook workbook, object cellValue, string cellText)
		{
			switch (_comparisonOperator)
			{
				case ExcelComparisonOperator.BeginsWith:
					return this.MatchesText(cellText, "*", false) == true;
				case ExcelComparisonOperator.DoesNotBeginWith:
					return this.MatchesText(cellText, "*", false) == false;
				case ExcelComparisonOperator.EndsWith:
					return this.MatchesText(cellText, "*", true) == true;
				case ExcelComparisonOperator.DoesNotEndWith:
					return this.MatchesText(cellText, "*", true) == false;
				case ExcelComparisonOperator.Contains:
					return this.MatchesPattern(cellText, "*" + this.ValueText + "*");
				case ExcelComparisonOperator.DoesNotContain:
					return this.MatchesPattern(cellText, "*" + this.ValueText + "*") == false;
			}

			int? comparison = this.Compare(workbook, cellValue, cellText);
			switch (_comparisonOperator)
			{
				case ExcelComparisonOperator.Equals:
					return comparison == 0;
				case ExcelComparisonOperator.NotEqual:
					return comparison != 0;
				case ExcelComparisonOperator.GreaterThan:
					return comparison > 0;
				case ExcelComparisonOperator.GreaterThanOrEqual:
					return comparison >= 0;
				case ExcelComparisonOperator.LessThan:
					return comparison < 0;
				case ExcelComparisonOperator.LessThanOrEqual:
					return comparison <= 0;
				default:
					return false;
			}
		}

		private string ValueText
		{
			get
			{
				if (_value == null)
					return string.Empty;

				IFormattable formattable = _value as IFormattable;
				return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : _value.ToString();
			}
		}

		private bool? MatchesText(string text, string wildcard, bool atEnd)
		{
			string pattern = atEnd ? wildcard + this.ValueText : this.ValueText + wildcard;
			return this.MatchesPattern(text, pattern);
		}

		private bool MatchesPattern(string text, string pattern)
		{
			return WildcardToRegex(pattern).IsMatch(text ?? string.Empty);
		}

		/// <summary>
		/// The cell compared with the value: numbers and dates by number, text by text ignoring
		/// case and with wildcards for equality. Null where they can't be compared (text with a
		/// number), which meets no condition but "not equal".
		/// </summary>
		private int? Compare(Workbook workbook, object cellValue, string cellText)
		{
			double valueNumber;
			bool valueIsNumber = (_value is DateTime || Utilities.IsNumber(_value)) && Filter.TryGetNumber(workbook, _value, out valueNumber);
			if (valueIsNumber)
			{
				Filter.TryGetNumber(workbook, _value, out valueNumber);

				double cellNumber;
				if (Filter.TryGetNumber(workbook, cellValue, out cellNumber))
					return cellNumber.CompareTo(valueNumber);

				return null;
			}

			string valueText = this.ValueText;
			if (_comparisonOperator == ExcelComparisonOperator.Equals || _comparisonOperator == ExcelComparisonOperator.NotEqual)
			{
				if (valueText.Length == 0)
					return Filter.IsBlank(cellValue) ? 0 : 1;

				return this.MatchesPattern(cellText, valueText) ? 0 : 1;
			}

			// Text against a number does not compare.
			if (cellValue != null && (Utilities.IsNumber(cellValue) || cellValue is DateTime))
				return null;

			return string.Compare(cellText ?? string.Empty, valueText, StringComparison.CurrentCultureIgnoreCase);
		}

		private static Regex WildcardToRegex(string pattern)
		{
			StringBuilder regex = new StringBuilder("^");
			for (int i = 0; i < pattern.Length; i++)
			{
				char c = pattern[i];
				if (c == '~' && i + 1 < pattern.Length)
				{
					regex.Append(Regex.Escape(pattern[++i].ToString()));
					continue;
				}

				if (c == '*')
					regex.Append(".*");
				else if (c == '?')
					regex.Append('.');
				else
					regex.Append(Regex.Escape(c.ToString()));
			}

			regex.Append('$');
			return new Regex(regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
		}

		public override bool Equals(object obj)
		{
			CustomFilterCondition other = obj as CustomFilterCondition;
			return other != null && other._comparisonOperator == _comparisonOperator && object.Equals(other._value, _value);
		}

		public override int GetHashCode()
		{
			return (int)_comparisonOperator ^ (_value != null ? _value.GetHashCode() : 0);
		}
	}

	#endregion // CustomFilter

	#region DatePeriodFilter

	/// <summary>Keeps the dates in a month, or a quarter, of any year.</summary>
	public class DatePeriodFilter : DynamicValuesFilter
	{
		private DatePeriodFilterType _type;
		private int _value;

		internal DatePeriodFilter(IFilterable owner, DatePeriodFilterType type, int value)
			: base(owner)
		{
			Utilities.VerifyEnumValue(type);
			VerifyValue(type, value);
			_type = type;
			_value = value;
		}

		/// <summary>Gets the kind of period.</summary>
		public DatePeriodFilterType Type
		{
			get { return _type; }
		}

		internal override ST_DynamicFilterType Type2003
		{
			get { return (_type == DatePeriodFilterType.Quarter ? ST_DynamicFilterType.Q1 : ST_DynamicFilterType.M1) + (_value - 1); }
		}

		/// <summary>Gets the month (1 to 12) or quarter (1 to 4).</summary>
		public int Value
		{
			get { return _value; }
		}

		/// <summary>Sets both, since the value's range depends on the kind.</summary>
		public void SetPeriod(DatePeriodFilterType type, int value)
		{
			Utilities.VerifyEnumValue(type);
			VerifyValue(type, value);

			if (_type == type && _value == value)
				return;

			_type = type;
			_value = value;
			this.OnModified();
		}

		private static void VerifyValue(DatePeriodFilterType type, int value)
		{
			int max = type == DatePeriodFilterType.Month ? 12 : 4;
			if (value < 1 || max < value)
				throw new ArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_DatePeriodFilterValue"));
		}

		internal override Filter Clone(IFilterable owner)
		{
			return new DatePeriodFilter(owner, _type, _value);
		}

		internal override bool HasSameData(Filter filter)
		{
			DatePeriodFilter other = filter as DatePeriodFilter;
			return other != null && other._type == _type && other._value == _value;
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			DateTime date;
			if (TryGetDate(worksheet.Workbook, GetCellValue(row, columnIndex), out date) == false)
				return false;

			if (_type == DatePeriodFilterType.Month)
				return date.Month == _value;

			return Utilities.GetQuarter(date) == _value;
		}
	}

	#endregion // DatePeriodFilter

	#region DateRangeFilter

	/// <summary>
	/// Keeps the dates from a start up to, but not including, an end. The range is worked out
	/// from the clock when the filter is first applied.
	/// </summary>
	public abstract class DateRangeFilter : DynamicValuesFilter
	{
		private DateTime _start;
		private DateTime _end;
		private bool _isInitialized;

		internal DateRangeFilter(IFilterable owner)
			: base(owner) { }

		internal DateRangeFilter(IFilterable owner, DateTime start, DateTime end)
			: base(owner)
		{
			_start = start;
			_end = end;
			_isInitialized = true;
		}

		/// <summary>The first date kept.</summary>
		public DateTime Start
		{
			get
			{
				this.EnsureInitialized();
				return _start;
			}
		}

		/// <summary>The first date after the range.</summary>
		public DateTime End
		{
			get
			{
				this.EnsureInitialized();
				return _end;
			}
		}

		/// <summary>True once the range was worked out (or read from a file).</summary>
		internal bool IsInitialized
		{
			get { return _isInitialized; }
		}

		/// <summary>The kind of dynamic filter the file stores the filter as.</summary>
		internal abstract ST_DynamicFilterType Type2007 { get; }

		internal override ST_DynamicFilterType Type2003 { get { return this.Type2007; } }

		/// <summary>Works out the range from the current date.</summary>
		internal abstract void ReinitializeRangeHelper(out DateTime start, out DateTime end);

		/// <summary>Works out the range again, as Excel does when the filter is applied again.</summary>
		internal void ReinitializeRange()
		{
			this.ReinitializeRangeHelper(out _start, out _end);
			_isInitialized = true;
		}

		private void EnsureInitialized()
		{
			if (_isInitialized == false)
				this.ReinitializeRange();
		}

		internal override bool HasSameData(Filter filter)
		{
			DateRangeFilter other = filter as DateRangeFilter;
			if (other == null || other._isInitialized != _isInitialized)
				return false;

			return _isInitialized == false || (other._start == _start && other._end == _end);
		}

		internal override bool OnBeforeFilterColumn(Worksheet worksheet, int firstRowIndex, int lastRowIndex, short columnIndex)
		{
			this.ReinitializeRange();
			return true;
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			DateTime date;
			if (TryGetDate(worksheet.Workbook, GetCellValue(row, columnIndex), out date) == false)
				return false;

			this.EnsureInitialized();
			return _start <= date && date < _end;
		}
	}

	#endregion // DateRangeFilter

	#region FillFilter

	/// <summary>Keeps the cells filled with a fill.</summary>
	public class FillFilter : Filter, IColorFilter
	{
		bool IColorFilter.IsCellColorFilter { get { return true; } }

		/// <summary>The filter of the fill of the format a file gives; null where the format has no fill.</summary>
		internal static FillFilter CreateFillFilter(IFilterable owner, WorksheetCellFormatData cellColor)
		{
			CellFill fill = cellColor != null ? cellColor.GetValue(CellFormatValue.Fill) as CellFill : null;
			return fill != null ? new FillFilter(owner, fill) : null;
		}

		private CellFill _fill;

		internal FillFilter(IFilterable owner, CellFill fill)
			: base(owner)
		{
			if (fill == null)
				throw new ArgumentNullException("fill");

			_fill = fill;
		}

		/// <summary>Gets or sets the fill of the cells kept.</summary>
		public CellFill Fill
		{
			get { return _fill; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				if (object.Equals(_fill, value))
					return;

				_fill = value;
				this.OnModified();
			}
		}

		internal override Filter Clone(IFilterable owner)
		{
			return new FillFilter(owner, _fill);
		}

		internal override bool HasSameData(Filter filter)
		{
			FillFilter other = filter as FillFilter;
			return other != null && object.Equals(other._fill, _fill);
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			WorksheetCellFormatData format = worksheet.GetCellFormatElementReadOnly(row, columnIndex);
			CellFill fill = format != null ? format.FillResolved : CellFill.NoColor;
			return object.Equals(fill, _fill);
		}
	}

	#endregion // FillFilter

	#region FixedValuesFilter

	/// <summary>
	/// Keeps the cells showing one of a set of texts, or holding a date in one of a set of date
	/// groups, and optionally the blank cells.
	/// </summary>
	public class FixedValuesFilter : Filter
	{
		private readonly FilterItemCollection<string> _displayValues;
		private readonly FilterItemCollection<FixedDateGroup> _dateGroups;
		private CalendarType _calendarType = CalendarType.Gregorian;
		private bool _includeBlanks;

		internal FixedValuesFilter(IFilterable owner)
			: base(owner)
		{
			_displayValues = new FilterItemCollection<string>(this);
			_dateGroups = new FilterItemCollection<FixedDateGroup>(this);
		}

		/// <summary>Gets or sets the calendar the date groups are in.</summary>
		public CalendarType CalendarType
		{
			get { return _calendarType; }
			set
			{
				if (_calendarType == value)
					return;

				Utilities.VerifyEnumValue(value);
				_calendarType = value;
				this.OnModified();
			}
		}

		/// <summary>The date groups whose dates are kept.</summary>
		public Collection<FixedDateGroup> DateGroups
		{
			get { return _dateGroups; }
		}

		/// <summary>The texts, as the cells show them, that are kept; they compare ignoring case.</summary>
		public Collection<string> DisplayValues
		{
			get { return _displayValues; }
		}

		/// <summary>Gets or sets whether the blank cells are kept.</summary>
		public bool IncludeBlanks
		{
			get { return _includeBlanks; }
			set
			{
				if (_includeBlanks == value)
					return;

				_includeBlanks = value;
				this.OnModified();
			}
		}

		/// <summary>True when the filter keeps nothing.</summary>
		internal bool IsEmpty
		{
			get { return _includeBlanks == false && _displayValues.Count == 0 && _dateGroups.Count == 0; }
		}

		internal override Filter Clone(IFilterable owner)
		{
			FixedValuesFilter clone = new FixedValuesFilter(owner);
			clone._calendarType = _calendarType;
			clone._includeBlanks = _includeBlanks;
			foreach (string value in _displayValues)
				clone._displayValues.AddWithoutNotification(value);
			foreach (FixedDateGroup group in _dateGroups)
				clone._dateGroups.AddWithoutNotification(group);

			return clone;
		}

		internal override bool HasSameData(Filter filter)
		{
			FixedValuesFilter other = filter as FixedValuesFilter;
			if (other == null || other._includeBlanks != _includeBlanks || other._calendarType != _calendarType
				|| other._displayValues.Count != _displayValues.Count || other._dateGroups.Count != _dateGroups.Count)
				return false;

			foreach (string value in _displayValues)
			{
				if (other.ContainsDisplayValue(value) == false)
					return false;
			}

			foreach (FixedDateGroup group in _dateGroups)
			{
				if (other._dateGroups.Contains(group) == false)
					return false;
			}

			return true;
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			object value = GetCellValue(row, columnIndex);
			if (IsBlank(value))
				return _includeBlanks;

			if (_dateGroups.Count > 0)
			{
				DateTime date;
				bool isDate = value is DateTime
					? TryGetDate(worksheet.Workbook, value, out date)
					: this.CellShowsDate(worksheet, row, columnIndex, value, out date);
				if (isDate)
				{
					foreach (FixedDateGroup group in _dateGroups)
					{
						if (group.Contains(date))
							return true;
					}
				}
			}

			return _displayValues.Count > 0 && this.ContainsDisplayValue(GetCellText(row, columnIndex));
		}

		/// <summary>A number counts as a date when its cell's number format shows it as one.</summary>
		private bool CellShowsDate(Worksheet worksheet, WorksheetRow row, short columnIndex, object value, out DateTime date)
		{
			date = DateTime.MinValue;
			if (Utilities.IsNumber(value) == false)
				return false;

			WorksheetCellFormatData format = worksheet.GetCellFormatElementReadOnly(row, columnIndex);
			string formatString = format != null ? format.FormatStringResolved : null;
			if (string.IsNullOrEmpty(formatString) || IsDateFormat(formatString) == false)
				return false;

			return TryGetDate(worksheet.Workbook, value, out date);
		}

		/// <summary>True for a number format with date or time parts outside quoted text.</summary>
		private static bool IsDateFormat(string formatString)
		{
			bool inQuotes = false;
			for (int i = 0; i < formatString.Length; i++)
			{
				char c = formatString[i];
				if (c == '"')
				{
					inQuotes = !inQuotes;
					continue;
				}

				if (inQuotes)
					continue;

				if (c == '\\' || c == '_' || c == '*')
				{
					i++;
					continue;
				}

				if (c == '[')
				{
					int close = formatString.IndexOf(']', i);
					if (close < 0)
						break;

					i = close;
					continue;
				}

				switch (char.ToLowerInvariant(c))
				{
					case 'y':
					case 'm':
					case 'd':
					case 'h':
					case 's':
						return true;
				}
			}

			return false;
		}

		private bool ContainsDisplayValue(string text)
		{
			foreach (string value in _displayValues)
			{
				if (string.Equals(value, text, StringComparison.CurrentCultureIgnoreCase))
					return true;
			}

			return false;
		}

		/// <summary>A list that applies its filter again when it changes.</summary>
		private sealed class FilterItemCollection<T> : Collection<T>
		{
			private readonly FixedValuesFilter _filter;
			private bool _suspendNotifications;

			internal FilterItemCollection(FixedValuesFilter filter)
			{
				_filter = filter;
			}

			internal void AddWithoutNotification(T item)
			{
				_suspendNotifications = true;
				try
				{
					this.Add(item);
				}
				finally
				{
					_suspendNotifications = false;
				}
			}

			protected override void InsertItem(int index, T item)
			{
				if (item == null)
					throw new ArgumentNullException("item");

				base.InsertItem(index, item);
				this.OnChanged();
			}

			protected override void SetItem(int index, T item)
			{
				if (item == null)
					throw new ArgumentNullException("item");

				base.SetItem(index, item);
				this.OnChanged();
			}

			protected override void RemoveItem(int index)
			{
				base.RemoveItem(index);
				this.OnChanged();
			}

			protected override void ClearItems()
			{
				base.ClearItems();
				this.OnChanged();
			}

			private void OnChanged()
			{
				if (_suspendNotifications == false)
					_filter.OnModified();
			}
		}
	}

	/// <summary>
	/// The dates that agree with a date down to a precision: the same year, the same month of
	/// the same year, and so on.
	/// </summary>
	public sealed class FixedDateGroup
	{
		private readonly FixedDateGroupType _type;
		private readonly DateTime _value;

		/// <param name="type">The precision of the group.</param>
		/// <param name="value">A date in the group; its parts finer than the precision are ignored.</param>
		public FixedDateGroup(FixedDateGroupType type, DateTime value)
		{
			Utilities.VerifyEnumValue(type);
			_type = type;
			_value = Truncate(type, value);
		}

		public FixedDateGroupType Type { get { return _type; } }

		/// <summary>The grouping a file's dateGroupItem names.</summary>
		internal ST_DateTimeGrouping DateTimeGrouping { get { return (ST_DateTimeGrouping)_type; } }

		/// <summary>The group of a file's dateGroupItem: its grouping and the parts of its date down to it; null where they make no date.</summary>
		internal static FixedDateGroup CreateFixedDateGroup(ST_DateTimeGrouping grouping, ushort year, ushort? month, ushort? day, ushort? hour, ushort? minute, ushort? second)
		{
			try
			{
				return new FixedDateGroup((FixedDateGroupType)grouping, new DateTime(year, month ?? 1, day ?? 1, hour ?? 0, minute ?? 0, second ?? 0));
			}
			catch (ArgumentOutOfRangeException)
			{
				return null;
			}
		}

		/// <summary>The first moment of the group.</summary>
		public DateTime Value { get { return _value; } }

		internal bool Contains(DateTime date)
		{
			return Truncate(_type, date) == _value;
		}

		private static DateTime Truncate(FixedDateGroupType type, DateTime date)
		{
			switch (type)
			{
				case FixedDateGroupType.Year:
					return new DateTime(date.Year, 1, 1);
				case FixedDateGroupType.Month:
					return new DateTime(date.Year, date.Month, 1);
				case FixedDateGroupType.Day:
					return date.Date;
				case FixedDateGroupType.Hour:
					return new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0);
				case FixedDateGroupType.Minute:
					return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
				default:
					return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
			}
		}

		public override bool Equals(object obj)
		{
			FixedDateGroup other = obj as FixedDateGroup;
			return other != null && other._type == _type && other._value == _value;
		}

		public override int GetHashCode()
		{
			return (int)_type ^ _value.GetHashCode();
		}
	}

	#endregion // FixedValuesFilter

	#region FontColorFilter

	/// <summary>Keeps the cells whose font has a color; a null color keeps the automatic one.</summary>
	public class FontColorFilter : Filter, IColorFilter
	{
		bool IColorFilter.IsCellColorFilter { get { return false; } }

		/// <summary>The filter of the font color of the format a file gives; the automatic color where it has none.</summary>
		internal static FontColorFilter CreateFontColorFilter(IFilterable owner, WorksheetCellFormatData fontColor)
		{
			WorkbookColorInfo color = fontColor != null ? fontColor.GetValue(CellFormatValue.FontColorInfo) as WorkbookColorInfo : null;
			return new FontColorFilter(owner, color);
		}

		private WorkbookColorInfo _fontColorInfo;

		internal FontColorFilter(IFilterable owner, WorkbookColorInfo fontColorInfo)
			: base(owner)
		{
			_fontColorInfo = fontColorInfo;
		}

		/// <summary>Gets or sets the font color of the cells kept.</summary>
		public WorkbookColorInfo FontColorInfo
		{
			get { return _fontColorInfo; }
			set
			{
				if (object.Equals(_fontColorInfo, value))
					return;

				_fontColorInfo = value;
				this.OnModified();
			}
		}

		internal override Filter Clone(IFilterable owner)
		{
			return new FontColorFilter(owner, _fontColorInfo);
		}

		internal override bool HasSameData(Filter filter)
		{
			FontColorFilter other = filter as FontColorFilter;
			return other != null && object.Equals(other._fontColorInfo, _fontColorInfo);
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			WorksheetCellFormatData format = worksheet.GetCellFormatElementReadOnly(row, columnIndex);
			WorkbookColorInfo color = format != null ? format.FontColorInfoResolved : null;

			bool cellIsAutomatic = color == null || color.IsAutomatic;
			bool filterIsAutomatic = _fontColorInfo == null || _fontColorInfo.IsAutomatic;
			if (cellIsAutomatic || filterIsAutomatic)
				return cellIsAutomatic == filterIsAutomatic;

			return object.Equals(color, _fontColorInfo);
		}
	}

	#endregion // FontColorFilter

	#region TopOrBottomFilter

	/// <summary>Keeps the highest or lowest numbers of the column: a count of them or a percentage.</summary>
	public class TopOrBottomFilter : Filter
	{
		/// <summary>The kind of the filter of a file's top10 element: of values or a percentage, from the top or the bottom.</summary>
		internal static TopOrBottomFilterType GetFilterType(bool percent, bool top)
		{
			if (percent)
				return top ? TopOrBottomFilterType.TopPercentage : TopOrBottomFilterType.BottomPercentage;

			return top ? TopOrBottomFilterType.TopValues : TopOrBottomFilterType.BottomValues;
		}

		private TopOrBottomFilterType _type;
		private int _value;
		private double _referenceValue;

		internal TopOrBottomFilter(IFilterable owner, TopOrBottomFilterType type, int value)
			: this(owner, type, value, 0) { }

		internal TopOrBottomFilter(IFilterable owner, TopOrBottomFilterType type, int value, double referenceValue)
			: base(owner)
		{
			Utilities.VerifyEnumValue(type);
			VerifyValue(type, value);
			_type = type;
			_value = value;
			_referenceValue = referenceValue;
		}

		/// <summary>Gets or sets which values are kept.</summary>
		public TopOrBottomFilterType Type
		{
			get { return _type; }
			set
			{
				if (_type == value)
					return;

				Utilities.VerifyEnumValue(value);
				VerifyValue(value, _value);
				_type = value;
				this.OnModified();
			}
		}

		/// <summary>Gets or sets how many values (1 to 500) or what percentage (1 to 100) are kept.</summary>
		public int Value
		{
			get { return _value; }
			set
			{
				if (_value == value)
					return;

				VerifyValue(_type, value);
				_value = value;
				this.OnModified();
			}
		}

		internal bool IsTop
		{
			get { return _type == TopOrBottomFilterType.TopValues || _type == TopOrBottomFilterType.TopPercentage; }
		}

		internal bool IsPercent
		{
			get { return _type == TopOrBottomFilterType.TopPercentage || _type == TopOrBottomFilterType.BottomPercentage; }
		}

		/// <summary>The last number kept when the filter was last applied.</summary>
		internal double ReferenceValue
		{
			get { return _referenceValue; }
		}

		private static void VerifyValue(TopOrBottomFilterType type, int value)
		{
			bool isPercent = type == TopOrBottomFilterType.TopPercentage || type == TopOrBottomFilterType.BottomPercentage;
			int max = isPercent ? 100 : 500;
			if (value < 1 || max < value)
				throw new ArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_TopOrBottomFilterValue"));
		}

		internal override Filter Clone(IFilterable owner)
		{
			return new TopOrBottomFilter(owner, _type, _value, _referenceValue);
		}

		internal override bool HasSameData(Filter filter)
		{
			TopOrBottomFilter other = filter as TopOrBottomFilter;
			return other != null && other._type == _type && other._value == _value;
		}

		internal override bool OnBeforeFilterColumn(Worksheet worksheet, int firstRowIndex, int lastRowIndex, short columnIndex)
		{
			List<double> numbers = this.GetColumnNumbers(worksheet, firstRowIndex, lastRowIndex, columnIndex);
			if (numbers.Count == 0)
			{
				_referenceValue = this.IsTop ? double.MaxValue : double.MinValue;
				return true;
			}

			numbers.Sort();
			if (this.IsTop)
				numbers.Reverse();

			int count = this.IsPercent ? (int)Math.Floor(numbers.Count * _value / 100.0) : _value;
			count = Math.Max(1, Math.Min(count, numbers.Count));
			_referenceValue = numbers[count - 1];
			return true;
		}

		internal override bool MeetsCriteria(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			double number;
			if (TryGetNumber(worksheet.Workbook, GetCellValue(row, columnIndex), out number) == false)
				return false;

			return this.IsTop ? number >= _referenceValue : number <= _referenceValue;
		}
	}

	#endregion // TopOrBottomFilter
}
