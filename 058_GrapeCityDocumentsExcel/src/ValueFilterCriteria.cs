/*
 * Supplies the filtering and sorting pieces behind worksheet auto filters. ValueFilterCriteria
 * tests each row of one column against a value set, blanks and date parts, and returns the passing
 * rows as merged runs of row indexes. MultiKeySorter builds one comparer per SortCondition
 * (values, cell color, font color or cell icon) and orders positions by asking each comparer in
 * turn, with position as the final tie-break. Each comparer reads cells from the sheet until
 * SwapKeys caches a window of keys. AutoFilter and AutoFilterColumn2 hold the filter range and
 * per-column settings, and shift them when rows or columns are inserted, deleted or moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Core.Style;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Filter criterion that passes a row when its cell is blank and blanks are wanted, equals one
	/// of Values under number, boolean or case-insensitive text rules, or falls in one of
	/// DateItems; FilterRanges applies it to spans of rows.
	/// </summary>
	internal class ValueFilterCriteria : IPivotFilter2
	{
		/// <summary>
		/// Created on first read of Values. Blank entries are moved out of it by the constructor,
		/// so it holds only non-blank values.
		/// </summary>
		private HashSet<object> values;

		private CalendarType scope;

		/// <summary>
		/// Created on first read of DateItems. A numeric cell can match one of these items even
		/// when no entry in Values matched it.
		/// </summary>
		private List<DateGroupItem> dateItems;

		/// <summary>
		/// True by default. In FilterRanges it makes each cell be read as its displayed text; when
		/// false, the cell's value is read instead.
		/// </summary>
		private bool negate = true;

		/// <summary>
		/// When set, empty or null cells pass. Once any value or date item exists, these are the
		/// only cells that pass without matching one.
		/// </summary>
		public bool MatchBlanks;

		public CalendarType Scope
		{
			get
			{
				return this.scope;
			}
			set
			{
				this.scope = value;
			}
		}

		/// <summary>
		/// Creates the set on first access, so callers can add to it without a null check.
		/// </summary>
		public HashSet<object> Values
		{
			get
			{
				if (this.values == null)
				{
					this.values = new HashSet<object>();
				}
				return this.values;
			}
		}

		public List<DateGroupItem> DateItems
		{
			get
			{
				if (this.dateItems == null)
				{
					this.dateItems = new List<DateGroupItem>();
				}
				return this.dateItems;
			}
		}

		public bool Negate
		{
			get
			{
				return this.negate;
			}
			set
			{
				this.negate = value;
			}
		}

		/// <summary>
		/// Returns the live value set itself rather than a copy, so changes made through it change
		/// the criterion.
		/// </summary>
		public object Value
		{
			get
			{
				return this.Values;
			}
		}

		public object SecondValue
		{
			get
			{
				return null;
			}
		}

		public AutoFilterOperator Operator
		{
			get
			{
				return AutoFilterOperator.Values;
			}
		}

		public ValueFilterCriteria()
		{
		}

		/// <summary>
		/// Copies the given values into a set, so duplicates collapse. If an empty string or null
		/// is among them, MatchBlanks is set and both are removed. For example, {"a", "", null}
		/// leaves Values = {"a"} with MatchBlanks true.
		/// </summary>
		public ValueFilterCriteria(IEnumerable<object> strings)
		{
			this.values = new HashSet<object>(strings);
			if (this.values.Contains(string.Empty) || this.values.Contains(null))
			{
				this.MatchBlanks = true;
				this.values.Remove(string.Empty);
				this.values.Remove(null);
			}
		}

		/// <summary>
		/// Walks each row j of every span, decides whether the cell at (j, column) passes, and
		/// merges consecutive passing rows into IndexSpans. For example, passing rows 3, 4 and 7
		/// give the spans (3, length 2) and (7, length 1). The spans are expected in ascending,
		/// non-overlapping order, because a run can only grow when the next passing row directly
		/// follows it.
		/// </summary>
		public IEnumerable<IndexSpan> FilterRanges(CalcContext3 context, int column, IEnumerable<IndexSpan> spans)
		{
			List<IndexSpan> list = new List<IndexSpan>();
			// Starts as the default span and is flushed to the list only once it has a length, so
			// an untouched default span is never returned.
			IndexSpan current = default(IndexSpan);
			foreach (IndexSpan span in spans)
			{
				for (int j = span.Start; j < span.End; j++)
				{
					object value = null;
					if (this.Negate)
					{
						value = context.GetText(j, column);
					}
					else
					{
						value = context.GetValue(j, column, false, true);
					}
					// Trimming means a cell holding only spaces counts as blank, and "abc "
					// matches an entry "abc".
					if (value is string)
					{
						value = ((string)value).Trim();
					}
					bool matched = false;
					// Blank cells are decided here and nowhere else: they pass only under
					// MatchBlanks and never reach the value or date tests.
					if (value == null || value.Equals(string.Empty))
					{
						if (this.MatchBlanks)
						{
							matched = true;
						}
					}
					else if (this.Values.Count == 0 && this.DateItems.Count == 0)
					{
						if (!this.MatchBlanks)
						{
							matched = true;
						}
					}
					else if (this.Values.Contains(value))
					{
						matched = true;
					}
					else
					{
						// Exact set membership failed, so each entry is compared loosely. Numeric
						// cells compare as doubles after the entry is parsed with the workbook
						// culture, boolean cells compare as booleans, and anything else compares
						// as case-insensitive text. A numeric or boolean cell that fails its own
						// test moves on to the next entry and never reaches the text comparison.
						foreach (object item in this.Values)
						{
							if (ValueConverter.IsNumeric(value))
							{
								double? number = ValueConverter.ToNullableDouble(item, context.Workbook.Culture);
								if (!number.HasValue || !number.Equals(Convert.ToDouble(value)))
								{
									continue;
								}
								matched = true;
								break;
							}
							if (value is bool)
							{
								bool? boolean = ValueConverter.ToNullableBool(item);
								if (!boolean.HasValue || !boolean.Equals(Convert.ToBoolean(value)))
								{
									continue;
								}
								matched = true;
								break;
							}
							if (item.ToString().Equals(value as string, StringComparison.InvariantCultureIgnoreCase))
							{
								matched = true;
								break;
							}
						}
						// The date test runs only for numeric cells. GetNumberOrDefault turns the
						// number into a DateTime or TimeSpan for this cell; any other result skips
						// the date items.
						if (this.DateItems.Count > 0 && ValueConverter.IsNumeric(value))
						{
							object dateValue = context.GetNumberOrDefault(j, column, Convert.ToDouble(value));
							if (dateValue is DateTime || dateValue is TimeSpan)
							{
								using (List<DateGroupItem>.Enumerator enumerator = this.DateItems.GetEnumerator())
								{
									DateTime v;
									while (enumerator.MoveNext())
									{
										DateGroupItem dateItem = enumerator.Current;
										// Each item checks only the single part named by its Unit.
										// For example, an item with Unit Month and Month 3 passes
										// every March date in any year.
										if (dateValue is DateTime)
										{
											v = (DateTime)dateValue;
											switch (dateItem.Unit)
											{
											case DateTimePart.Year:
												if (v.Year == dateItem.Year)
												{
													matched = true;
												}
												break;
											case DateTimePart.Month:
												if (v.Month == dateItem.Month)
												{
													matched = true;
												}
												break;
											case DateTimePart.Day:
												if (v.Day == dateItem.Day)
												{
													matched = true;
												}
												break;
											case DateTimePart.Hour:
												if (v.Hour == dateItem.Hour)
												{
													matched = true;
												}
												break;
											case DateTimePart.Minute:
												if (v.Minute == dateItem.Minute)
												{
													matched = true;
												}
												break;
											case DateTimePart.Second:
												if (v.Second == dateItem.Second)
												{
													matched = true;
												}
												break;
											}
										}
										else
										{
											// A TimeSpan carries only a time of day here, so only
											// Hour, Minute and Second items can match it; Year,
											// Month and Day items are ignored.
											TimeSpan timeSpan = (TimeSpan)dateValue;
											switch (dateItem.Unit)
											{
											case DateTimePart.Hour:
												if (timeSpan.Hours == dateItem.Hour)
												{
													matched = true;
												}
												break;
											case DateTimePart.Minute:
												if (timeSpan.Minutes == dateItem.Minute)
												{
													matched = true;
												}
												break;
											case DateTimePart.Second:
												if (timeSpan.Seconds == dateItem.Second)
												{
													matched = true;
												}
												break;
											}
										}
										if (matched)
										{
											break;
										}
									}
								}
							}
						}
					}
					// A passing row right after the current run extends it. Any other passing row
					// flushes the current run, if it has a length, and starts a new run of length
					// one at j.
					if (matched)
					{
						if (j == current.End)
						{
							current.Length++;
						}
						else
						{
							if (current.Start >= 0 && current.Length != 0)
							{
								list.Add(current);
							}
							current.Start = j;
							current.Length = 1;
						}
					}
				}
			}
			// Flushes the last open run, which the loop above never adds.
			if (current.Start >= 0 && current.Length != 0)
			{
				list.Add(current);
			}
			return list;
		}

		/// <summary>
		/// Returns a fresh set holding the entries of Values plus null when MatchBlanks is set, so
		/// callers can change it without affecting this criterion.
		/// </summary>
		public HashSet<object> GetMatchedValues(Worksheet4 sheet, bool flag = false)
		{
			HashSet<object> hashSet = new HashSet<object>();
			foreach (object item in this.Values)
			{
				hashSet.Add(item);
			}
			if (this.MatchBlanks)
			{
				hashSet.Add(null);
			}
			return hashSet;
		}

		/// <summary>
		/// MemberwiseClone shares the two collections, so both are rebuilt here. Date items are
		/// copied one by one so edits to the clone's items stay separate. The value set is new, but
		/// the value objects in it are the same ones.
		/// </summary>
		public IPivotFilter2 Clone()
		{
			ValueFilterCriteria clone = (ValueFilterCriteria)base.MemberwiseClone();
			if (this.dateItems != null)
			{
				clone.dateItems = new List<DateGroupItem>();
				foreach (DateGroupItem item in this.dateItems)
				{
					clone.dateItems.Add(item.Copy());
				}
			}
			if (this.values != null)
			{
				clone.values = new HashSet<object>();
				foreach (object item2 in this.values)
				{
					clone.values.Add(item2);
				}
			}
			return clone;
		}
	}
    /// <summary>
    /// One date or time part to match. Unit says which field FilterRanges reads. Month through
    /// Second default to -1, which never equals a part of a DateTime, since those parts are never
    /// negative.
    /// </summary>
    internal class DateGroupItem
    {
        public int Year;

        public DateTimePart Unit;

        public DateGroupItem()
        {
        }

        /// <summary>
        /// A field-by-field copy is enough because every field is a value type.
        /// </summary>
        public DateGroupItem Copy()
        {
            DateGroupItem copy = (DateGroupItem)MemberwiseClone();

            return copy;
        }

        public int Month = -1;

        public int Day = -1;

        public int Hour = -1;

        public int Minute = -1;

        public int Second = -1;
    }
	/// <summary>
	/// Settings for one sort key. Range locates the row or column that supplies the key. SortOn
	/// chooses which of the other settings (Values as a custom order, CellColor, FontColor or
	/// CellIcon) MultiKeySorter uses to build the comparer.
	/// </summary>
	internal class SortCondition
	{
		private SortDataOption option;

		private CellRange4 range;

		private SortOrder2 order;

		private StyleBase cellColor;

		private Color2 fontColor;

		private IconSetSelection cellIcon;

		private SortOnType sortOn;

		private IList<object> values;

		public SortDataOption Option
		{
			get
			{
				return this.option;
			}
			set
			{
				this.option = value;
			}
		}

		public CellRange4 Range
		{
			get
			{
				return this.range;
			}
			set
			{
				this.range = value;
			}
		}

		public SortOrder2 Order
		{
			get
			{
				return this.order;
			}
			set
			{
				this.order = value;
			}
		}

		public StyleBase CellColor
		{
			get
			{
				return this.cellColor;
			}
			set
			{
				this.cellColor = value;
			}
		}

		public Color2 FontColor
		{
			get
			{
				return this.fontColor;
			}
			set
			{
				this.fontColor = value;
			}
		}

		public IconSetSelection CellIcon
		{
			get
			{
				return this.cellIcon;
			}
			set
			{
				this.cellIcon = value;
			}
		}

		public SortOnType SortOn
		{
			get
			{
				return this.sortOn;
			}
			set
			{
				this.sortOn = value;
			}
		}

		public IList<object> Values
		{
			get
			{
				return this.values;
			}
			set
			{
				this.values = value;
			}
		}
	}

	/// <summary>
	/// Compares two positions by the cell values at those positions; subclasses decide whether a
	/// position is a row or a column. Nulls always sort last, whatever the order. A custom order
	/// list takes precedence over Order. Otherwise CompareValues ranks the values, and its result
	/// is negated for a non-ascending order.
	/// </summary>
	internal abstract class SortValueComparer : IPositionComparer, IComparer<int>
	{
		protected Worksheet4 sheet;

		protected int columnIndex;

		protected int startIndex;

		protected SortOrder2 order;

		protected SortDataOption sortOption;

		private readonly bool descending;

		/// <summary>
		/// Filled by SwapKeys with the keys from startIndex onward. While isCached is set, GetKeyAt
		/// reads only from here, so later positions must fall within that window.
		/// </summary>
		protected object[] cachedValues;

		protected bool isCached;

		private readonly IList<object> customOrder;

		private InvariantFormats owner;

		public abstract object GetKeyAt(int index);

		public InvariantFormats Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		/// <summary>
		/// groupIndex is stored as columnIndex, the fixed row or column that all keys are read
		/// along. descending is used only to choose case sensitivity in the string comparison, not
		/// the direction.
		/// </summary>
		public SortValueComparer(Worksheet4 sheet, int groupIndex, SortOrder2 order, bool descending, IList<object> customOrder = null, SortDataOption option = SortDataOption.Normal)
		{
			this.sheet = sheet;
			this.columnIndex = groupIndex;
			this.order = order;
			this.descending = descending;
			this.customOrder = customOrder;
			this.sortOption = option;
		}

		public int Compare(int x, int y)
		{
			object left = this.GetKeyAt(x);
			object right = this.GetKeyAt(y);
			// Null keys are checked before Order is applied, so blanks stay at the end in both
			// directions. For example, with keys (null, 5), Compare returns 1, placing the null
			// second.
			if (left == null)
			{
				if (right == null)
				{
					return 0;
				}
				return 1;
			}
			if (right == null)
			{
				return -1;
			}
			if (customOrder != null)
			{
				return this.CompareByCustomOrder(left, right);
			}
			if (order == SortOrder2.Ascending)
			{
				return this.CompareValues(left, right);
			}
			return this.CompareValues(left, right) * -1;
		}

		/// <summary>
		/// Ranks numbers before strings, strings before booleans, and booleans before anything
		/// else; values of the same kind compare by their own ordering. Under
		/// SortDataOption.Normal, a string compared with a number is first parsed as a number: "12"
		/// then sorts as 12, while "abc" sorts after the number.
		/// </summary>
		private int CompareValues(object x, object y)
		{
			if (sortOption == SortDataOption.Normal)
			{
				if (x is string && y is double)
				{
					double result = 0.0;
					if (double.TryParse((string)x, out result))
					{
						x = result;
					}
					else
					{
						return 1;
					}
				}
				else if (y is string && x is double)
				{
					double result2 = 0.0;
					if (double.TryParse((string)y, out result2))
					{
						y = result2;
					}
					else
					{
						return -1;
					}
				}
			}
			// Compares the unboxed doubles with object.Equals first, so the result is 0 only when
			// the two are equal.
			if (x is double)
			{
				if (y is double)
				{
					double left = (double)x;
					double right = (double)y;
					if (object.Equals(left, right))
					{
						return 0;
					}
					if (left < right)
					{
						return -1;
					}
					return 1;
				}
				return -1;
			}
			if (x is string)
			{
				if (y is double)
				{
					return 1;
				}
				if (y is string)
				{
					// The descending flag (the sort's matchCase, as Worksheet3 passes it to
					// MultiKeySorter) reaches the string comparer as ignoreCase, separately from Order.
					return StringComparer2.Compare((string)x, (string)y, !descending, this.Owner);
				}
				return -1;
			}
			if (x is bool)
			{
				if (y is double || y is string)
				{
					return 1;
				}
				// false sorts before true.
				if (y is bool)
				{
					bool left = (bool)x;
					bool right = (bool)y;
					if (left == right)
					{
						return 0;
					}
					if (left)
					{
						return 1;
					}
					return -1;
				}
				return -1;
			}
			if (y is double || y is string || y is bool)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Reads numberToRead keys from position index onward and switches GetKeyAt to this cache.
		/// For example, index 10 with count 5 caches positions 10 to 14, and position 12 is read
		/// from cachedValues[2]. Nothing here clears the flag, so the cache stays in use
		/// afterwards.
		/// </summary>
		public void SwapKeys(int index, int numberToRead)
		{
			this.cachedValues = new object[numberToRead];
			for (int i = 0; i < numberToRead; i++)
			{
				int index2 = index + i;
				this.cachedValues[i] = this.GetKeyAt(index2);
			}
			this.startIndex = index;
			this.isCached = true;
		}

		/// <summary>
		/// Values found in the custom list come first, in list order. Values not in it follow,
		/// ordered by CompareValues. For example, with the list ("Low", "High"), "High" comes after
		/// "Low" but before "Medium". Order is not applied to this result.
		/// </summary>
		private int CompareByCustomOrder(object x, object y)
		{
			int xPosition = customOrder.IndexOf(x);
			int yPosition = customOrder.IndexOf(y);
			if (xPosition != -1)
			{
				if (yPosition == -1 || xPosition < yPosition)
				{
					return -1;
				}
				if (xPosition > yPosition)
				{
					return 1;
				}
				return 0;
			}
			if (yPosition != -1)
			{
				return 1;
			}
			return this.CompareValues(x, y);
		}
	}
	/// <summary>
	/// Sorts positions by whether the cell icon equals the target icon, both index and set.
	/// Matching cells go first when ascending and last otherwise. Two non-matching cells tie, and
	/// nulls go last.
	/// </summary>
	internal abstract class CellIconComparerBase : IPositionComparer, IComparer<int>
	{
		protected readonly int fixedIndex;

		protected Worksheet4 sheet;

		protected SortOrder2 order;

		protected IconSetSelection target;

		protected int cacheStart;

		protected object[] cachedValues;

		protected bool isCached;

		private InvariantFormats owner;

		public abstract object GetKeyAt(int index);

		public InvariantFormats Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		/// <summary>
		/// readingDirection is the fixed row or column index that each position is paired with in
		/// GetKeyAt.
		/// </summary>
		protected CellIconComparerBase(Worksheet4 sheet, IconSetSelection cellIcon, int readingDirection, SortOrder2 order)
		{
			this.sheet = sheet;
			this.order = order;
			this.fixedIndex = readingDirection;
			this.target = cellIcon;
		}

		public int Compare(int x, int y)
		{
			object left = this.GetKeyAt(x);
			object right = this.GetKeyAt(y);
			if (left == null && right == null)
			{
				return 0;
			}
			if (left == null)
			{
				return 1;
			}
			if (right == null)
			{
				return -1;
			}
			IconSetSelection first = (IconSetSelection)left;
			IconSetSelection second = (IconSetSelection)right;
			IconSetSelection wanted = this.target;
			// When both keys match the target, the first check already returns, so two matching
			// cells do not tie here.
			if (first.IconIndex == wanted.IconIndex && first.IconSet == wanted.IconSet)
			{
				if (this.order == SortOrder2.Ascending)
				{
					return -1;
				}
				return 1;
			}
			if (second.IconIndex == wanted.IconIndex && second.IconSet == wanted.IconSet)
			{
				if (this.order == SortOrder2.Ascending)
				{
					return 1;
				}
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Same caching contract as SortValueComparer.SwapKeys: once it runs, GetKeyAt answers only
		/// from the cached window.
		/// </summary>
		public void SwapKeys(int index, int numberToRead)
		{
			this.cachedValues = new object[numberToRead];
			for (int i = 0; i < numberToRead; i++)
			{
				int index2 = index + i;
				this.cachedValues[i] = this.GetKeyAt(index2);
			}
			this.cacheStart = index;
			this.isCached = true;
		}
	}
	/// <summary>
	/// Positions are columns: each key is the raw value at (fixed row, column).
	/// </summary>
	internal class ColumnCellIconComparer : CellIconComparerBase
	{
		public ColumnCellIconComparer(Worksheet4 sheet, int readingDirection, SortOrder2 order, IconSetSelection cellIcon)
			: base(sheet, cellIcon, readingDirection, order)
		{
		}

		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.cacheStart];
			}
			return this.sheet.GetRawValue(this.fixedIndex, itemIndex);
		}
	}
	/// <summary>
	/// Positions are rows: each key is the raw value at (row, fixed column).
	/// </summary>
	internal class RowCellIconComparer : CellIconComparerBase
	{
		public RowCellIconComparer(Worksheet4 runner, int columnIndex, SortOrder2 order, IconSetSelection cellIcon)
			: base(runner, cellIcon, columnIndex, order)
		{
		}

		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.cacheStart];
			}
			return this.sheet.GetRawValue(itemIndex, this.fixedIndex);
		}
	}
	/// <summary>
	/// Sorts positions by whether their font color equals fontColor. Matching cells go first when
	/// ascending and last otherwise. Two matching or two non-matching cells compare by position, so
	/// their original order is kept.
	/// </summary>
	internal abstract class FontColorComparerBase : IPositionComparer, IComparer<int>
	{
		protected Color2 fontColor;

		protected readonly IWorksheetRange sheet;

		protected readonly int fixedIndex;

		protected SortOrder2 order;

		protected int cacheStart;

		protected object[] cachedValues;

		protected bool isCached;

		private InvariantFormats owner;

		public abstract object GetKeyAt(int index);

		public InvariantFormats Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		protected FontColorComparerBase(IWorksheetRange ws, int readingDirection, SortOrder2 order, Color2 fontColor)
		{
			this.sheet = ws;
			this.fixedIndex = readingDirection;
			this.order = order;
			this.fontColor = fontColor;
		}

		/// <summary>
		/// Keys are cast straight to Color2, so GetKeyAt must return a Color2 for every position
		/// compared.
		/// </summary>
		public int Compare(int x, int y)
		{
			Color2 first = (Color2)this.GetKeyAt(x);
			Color2 second = (Color2)this.GetKeyAt(y);
			if (first == second || (this.fontColor != first && this.fontColor != second))
			{
				return x.CompareTo(y);
			}
			if (this.fontColor == first)
			{
				if (this.order == SortOrder2.Ascending)
				{
					return -1;
				}
				return 1;
			}
			if (this.fontColor == second)
			{
				if (this.order == SortOrder2.Ascending)
				{
					return 1;
				}
				return -1;
			}
			return 0;
		}

		public void SwapKeys(int index, int numberToRead)
		{
			this.cachedValues = new object[numberToRead];
			for (int i = 0; i < numberToRead; i++)
			{
				int index2 = index + i;
				this.cachedValues[i] = this.GetKeyAt(index2);
			}
			this.cacheStart = index;
			this.isCached = true;
		}
	}
	/// <summary>
	/// Sorts positions by whether their fill style equals cellColor under Equals(..., false).
	/// Matching cells go first when ascending and last otherwise. When both match, or neither does,
	/// the result is 0, and MultiKeySorter moves on to the next key.
	/// </summary>
	internal abstract class CellColorComparerBase : IPositionComparer, IComparer<int>
	{
		protected StyleBase cellColor;

		protected readonly IWorksheetRange sheet;

		protected readonly Worksheet4 worksheet;

		protected readonly int fixedIndex;

		protected SortOrder2 order;

		protected int cacheStart;

		protected object[] cachedValues;

		protected bool isCached;

		private InvariantFormats owner;

		public abstract object GetKeyAt(int index);

		public InvariantFormats Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		protected CellColorComparerBase(Worksheet4 sheet, int readingDirection, SortOrder2 order, StyleBase cellColor)
		{
			// The same worksheet is kept twice: as its cell-value store and as the sheet itself,
			// which supplies styles.
			this.sheet = (IWorksheetRange)sheet.CellValues;
			this.worksheet = sheet;
			this.fixedIndex = readingDirection;
			this.order = order;
			this.cellColor = cellColor;
		}

		public int Compare(int x, int y)
		{
			StyleBase first = (StyleBase)this.GetKeyAt(x);
			StyleBase second = (StyleBase)this.GetKeyAt(y);
			if (first != null && first.Equals(this.cellColor, false))
			{
				if (second == null || !second.Equals(this.cellColor, false))
				{
					if (this.order == SortOrder2.Ascending)
					{
						return -1;
					}
					return 1;
				}
			}
			else if (second != null && second.Equals(this.cellColor, false))
			{
				if (this.order == SortOrder2.Ascending)
				{
					return 1;
				}
				return -1;
			}
			return 0;
		}

		public void SwapKeys(int index, int numberToRead)
		{
			this.cachedValues = new object[numberToRead];
			for (int i = 0; i < numberToRead; i++)
			{
				int index2 = index + i;
				this.cachedValues[i] = this.GetKeyAt(index2);
			}
			this.cacheStart = index;
			this.isCached = true;
		}
	}
	/// <summary>
	/// Positions are rows read along the fixed column. A cell's fill comes from the first
	/// conditional format rule that applies to it, or from its cell format when no rule applies.
	/// </summary>
	internal class RowCellColorComparer : CellColorComparerBase
	{
		public RowCellColorComparer(Worksheet4 runner, int columnIndex, SortOrder2 order, StyleBase cellColor)
			: base(runner, columnIndex, order, cellColor)
		{
		}

		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.cacheStart];
			}
			// Builds a one-cell region at (itemIndex, fixedIndex) so GetCellStyles reports only
			// the conditional format rules on that cell.
			IntervalList intervals = new IntervalList();
			intervals.AddRegion(new CellRange4(itemIndex, this.fixedIndex, 1, 1));
			RangeMap3<ConditionalFormatRule> ruleMap = this.worksheet.GetCellStyles(intervals) as RangeMap3<ConditionalFormatRule>;
			// Tag on the first matching range entry indexes into ruleMap.Values, which gives the
			// rule whose style fill is used.
			if (ruleMap.Ranges.Count >= 1 && ruleMap.Ranges[0].Values.Count >= 1)
			{
				return ruleMap.Values[ruleMap.Ranges[0].Values[0].Tag].Style.Fill;
			}
			return (this.worksheet.GetRangeValues(itemIndex, this.fixedIndex, false, true, true) as CellFormat3).Fill;
		}
	}
	/// <summary>
	/// Positions are columns read along the fixed row. The key is the fill of the cell's format;
	/// conditional formats are not looked up here.
	/// </summary>
	internal class ColumnCellColorComparer : CellColorComparerBase
	{
		public ColumnCellColorComparer(Worksheet4 runner, int rowIndex, SortOrder2 order, StyleBase cellColor)
			: base(runner, rowIndex, order, cellColor)
		{
		}

		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.cacheStart];
			}
			return (this.worksheet.GetRangeValues(this.fixedIndex, itemIndex, false, true, true) as CellFormat3).Fill;
		}
	}
	internal class RowFontColorComparer : FontColorComparerBase
	{
		public RowFontColorComparer(IWorksheetRange ws, int columnIndex, SortOrder2 order, Color2 fontColor)
			: base(ws, columnIndex, order, fontColor)
		{
		}

		/// <summary>
		/// Positions are rows. The key is the font color from the format of the cell at (row, fixed
		/// column), passed through GetCellValue.
		/// </summary>
		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.cacheStart];
			}
			return this.sheet.GetCellValue(this.sheet.GetCellFormatAt(itemIndex, this.fixedIndex).Font.Color);
		}
	}
	internal class ColumnFontColorComparer : FontColorComparerBase
	{
		public ColumnFontColorComparer(IWorksheetRange ws, int rowIndex, SortOrder2 order, Color2 fontColor)
			: base(ws, rowIndex, order, fontColor)
		{
		}

		/// <summary>
		/// Positions are columns. The key is the font color from the format of the cell at (fixed
		/// row, column), passed through GetCellValue.
		/// </summary>
		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.cacheStart];
			}
			return this.sheet.GetCellValue(this.sheet.GetCellFormatAt(this.fixedIndex, itemIndex).Font.Color);
		}
	}
	/// <summary>
	/// Positions are rows, and keys are the values at (row, fixed column).
	/// </summary>
	internal class RowValuesComparer : SortValueComparer
	{
		public RowValuesComparer(Worksheet4 sheet, int groupIndex, SortOrder2 order, bool descending, IList<object> customOrder, SortDataOption option)
			: base(sheet, groupIndex, order, descending, customOrder, option)
		{
		}

		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.startIndex];
			}
			return this.sheet.GetValue(itemIndex, this.columnIndex, false, true);
		}
	}
	/// <summary>
	/// Positions are columns. MultiKeySorter passes a row index here, so the inherited columnIndex
	/// holds the fixed row and keys are the values at (that row, column).
	/// </summary>
	internal class ColumnValuesComparer : SortValueComparer
	{

		public ColumnValuesComparer(Worksheet4 sheet, int groupIndex, SortOrder2 order, bool descending, IList<object> customOrder, SortDataOption option)
			: base(sheet, groupIndex, order, descending, customOrder, option)
		{
		}

		public override object GetKeyAt(int itemIndex)
		{
			if (this.isCached)
			{
				return this.cachedValues[itemIndex - this.startIndex];
			}
			return this.sheet.GetValue(this.columnIndex, itemIndex, false, true);
		}
	}
	/// <summary>
	/// Orders positions by a list of key comparers, one per SortCondition, with each later comparer
	/// deciding only ties left by the earlier ones. The final tie-break is the position itself, so
	/// equal rows keep their original order.
	/// </summary>
	internal class MultiKeySorter : IComparer<int>
	{
		private readonly IList<IPositionComparer> comparers;

		private InvariantFormats sortContext;

		public InvariantFormats SortContext
		{
			get
			{
				return sortContext;
			}
			set
			{
				sortContext = value;
			}
		}

		/// <summary>
		/// With direction Columns, each condition's Range.Column selects a key column and rows are
		/// sorted with Row* comparers; otherwise Range.Row selects a key row and columns are sorted
		/// with Column* comparers. A key outside the sorted block throws. For example, startColumn
		/// 2 with columnCount 3 allows columns 2 to 4, and column 5 throws. A SortOn value outside
		/// these four adds no comparer.
		/// </summary>
		public MultiKeySorter(SortCondition[] sortFields, Worksheet4 sheet, RowOrColumn direction, bool descending, int startRow, int startColumn, int rowCount, int columnCount)
		{
			this.comparers = new List<IPositionComparer>();
			if (direction == RowOrColumn.Columns)
			{
				foreach (SortCondition sortField in sortFields)
				{
					int column = sortField.Range.Column;
					if (column - startColumn < 0 || column - startColumn >= columnCount)
					{
						throw new ArgumentException(ResourceStrings.ExceptionRangeInvalid2);
					}
					switch (sortField.SortOn)
					{
					case SortOnType.Values:
						comparers.Add(new RowValuesComparer(sheet, column, sortField.Order, descending, sortField.Values, sortField.Option));
						break;
					case SortOnType.CellColor:
						comparers.Add(new RowCellColorComparer(sheet, column, sortField.Order, sortField.CellColor));
						break;
					case SortOnType.FontColor:
						comparers.Add(new RowFontColorComparer((IWorksheetRange)sheet.CellValues, column, sortField.Order, sortField.FontColor));
						break;
					case SortOnType.CellIcon:
						comparers.Add(new RowCellIconComparer(sheet, column, sortField.Order, sortField.CellIcon));
						break;
					}
				}
				return;
			}
			foreach (SortCondition sortField2 in sortFields)
			{
				int row = sortField2.Range.Row;
				if (row - startRow < 0 || row - startRow >= rowCount)
				{
					throw new ArgumentException(ResourceStrings.ExceptionRangeInvalid2);
				}
				switch (sortField2.SortOn)
				{
				case SortOnType.Values:
					comparers.Add(new ColumnValuesComparer(sheet, row, sortField2.Order, descending, sortField2.Values, sortField2.Option));
					break;
				case SortOnType.CellColor:
					comparers.Add(new ColumnCellColorComparer(sheet, row, sortField2.Order, sortField2.CellColor));
					break;
				case SortOnType.FontColor:
					comparers.Add(new ColumnFontColorComparer((IWorksheetRange)sheet.CellValues, row, sortField2.Order, sortField2.FontColor));
					break;
				case SortOnType.CellIcon:
					comparers.Add(new ColumnCellIconComparer(sheet, row, sortField2.Order, sortField2.CellIcon));
					break;
				}
			}
		}

		/// <summary>
		/// Returns the positions index to index+numberToRead-1 in sorted order. Only the first
		/// comparer caches its keys; the others read the sheet on every comparison. Excluded
		/// positions take no part in the sort and are put back at their original offsets.
		/// </summary>
		public int[] Sort(int index, int numberToRead, IList<int> excludingIndexes)
		{
			IPositionComparer first = this.comparers.FirstOrDefault();
			if (first != null)
			{
				first.SwapKeys(index, numberToRead);
			}
			// For example, index 10, count 5 and excluding {12} give [10, 11, 13, 14] to sort.
			// InsertExcluded then puts 12 back at offset 2.
			int[] array = Enumerable.ToArray(Enumerable.Where(Enumerable.Range(index, numberToRead), (int p) => !excludingIndexes.Contains(p)));
			Array.Sort(array, 0, array.Length, this);
			array = MultiKeySorter.InsertExcluded(index, excludingIndexes, array);
			return array;
		}

		/// <summary>
		/// Each excluded index i is inserted at i - startIndex. This puts every excluded index at
		/// its own offset only when the list is in ascending order and every index lies inside the
		/// sorted window.
		/// </summary>
		private static int[] InsertExcluded(int startIndex, IList<int> excludingIndexes, int[] indexes)
		{
			List<int> list = Enumerable.ToList(indexes);
			foreach (int i in excludingIndexes)
			{
				list.Insert(i - startIndex, i);
			}
			indexes = list.ToArray();
			return indexes;
		}

		/// <summary>
		/// Returns 0 only for the same position. Array.Sort can compare an element with itself, and
		/// distinct positions never tie here.
		/// </summary>
		public int Compare(int x, int y)
		{
			if (x == y)
			{
				return 0;
			}
			foreach (IPositionComparer item in this.comparers)
			{
				// Each comparer receives the current SortContext before comparing, so text
				// comparisons use the same settings across all keys.
				item.Owner = this.SortContext;
				int result = item.Compare(x, y);
				if (result != 0)
				{
					return result;
				}
			}

			// When every key ties, the lower position comes first. This keeps equal rows in their
			// original order even though Array.Sort is not stable.
			if (x <= y)
			{
				return -1;
			}
			return 1;
		}
	}
	/// <summary>
	/// Settings for one column of an auto filter: value list, filter kind, range, a style held
	/// either as a format or as a sheet column-style index, an icon set, a group index and a
	/// changed flag. Several members reuse TreeNode names with new meanings, and the code here is
	/// what defines them.
	/// </summary>
	internal class AutoFilterColumn2 : TreeNode
	{
		private ISheetCore sheetCore;

		private CellFormat3 format;

		private IList<object> values;

		private bool isValueFilter;

		private SortOnType filterOn;

		public CellRange4 Range;

		private int groupIndex;

		private bool hasChanged;

		/// <summary>
		/// Looked up once through GetService and kept for later calls.
		/// </summary>
		private ISheetCore SheetCore
		{
			get
			{
				if (this.sheetCore == null)
				{
					this.sheetCore = this.GetService<ISheetCore>();
				}
				return this.sheetCore;
			}
		}

		/// <summary>
		/// Index of this column in its owning list, or -1 without an owner. base.Owner3 here is the
		/// TreeNode member, not the int style index this class declares under the same name.
		/// </summary>
		public int Position
		{
			get
			{
				if (base.Owner3 == null)
				{
					return -1;
				}
				return base.Owner3.IndexOf(this);
			}
			set
			{
				// Removing and then inserting makes value the index in the list after this column
				// has been taken out.
				if (value != this.Position)
				{
					IList<AutoFilterColumn2> list = base.Owner3 as IList<AutoFilterColumn2>;
					list.Remove(this);
					list.Insert(value, this);
				}
			}
		}

		public bool IsValueFilter
		{
			get
			{
				return this.isValueFilter;
			}
			set
			{
				this.isValueFilter = value;
			}
		}

		public SortOnType FilterOn
		{
			get
			{
				return this.filterOn;
			}
			set
			{
				this.filterOn = value;
			}
		}

		public IList<object> Values
		{
			get
			{
				if (this.values == null)
				{
					this.values = new List<object>();
				}
				return this.values;
			}
			set
			{
				this.values = value;
			}
		}

		/// <summary>
		/// The column's format. When only a style index is held, the format is fetched from the
		/// sheet on first read. A pattern fill is cloned and its colors swapped, so the style
		/// shared on the sheet is left unchanged. Setting a format drops the index so the two
		/// cannot disagree.
		/// </summary>
		public new CellFormat3 Parent
		{
			get
			{
				if (this.format != null)
				{
					return this.format;
				}
				if (this.styleIndex < 0)
				{
					return null;
				}
				this.format = this.SheetCore.GetColumnStyle(this.styleIndex);
				if (this.format.Fill is PatternFillStyle)
				{
					this.format = this.format.Clone();
					((PatternFillStyle)this.format.Fill).SwapColors();
				}
				return this.format;
			}
			set
			{
				this.format = value;
				this.styleIndex = -1;
			}
		}

		/// <summary>
		/// The sheet style index for this column. When only a format is held, a copy of it is
		/// registered through AddColumnStyle on first read, with a pattern fill's colors swapped
		/// back as it is stored. Setting an index drops the cached format.
		/// </summary>
		public new int Owner3
		{
			get
			{
				if (this.styleIndex >= 0)
				{
					return this.styleIndex;
				}
				if (this.format != null)
				{
					CellFormat3 style = this.format;
					if (style.Fill is PatternFillStyle)
					{
						style = style.Clone();
						((PatternFillStyle)style.Fill).SwapColors();
					}
					this.styleIndex = this.SheetCore.AddColumnStyle(style);
				}
				return this.styleIndex;
			}
			set
			{
				this.styleIndex = value;
				this.format = null;
			}
		}

		public new IconSetType2 Children
		{
			get
			{
				return this.iconSet;
			}
			set
			{
				this.iconSet = value;
			}
		}

		public new int ChildLists
		{
			get
			{
				return this.groupIndex;
			}
			set
			{
				this.groupIndex = value;
			}
		}

		public new bool Descendants
		{
			get
			{
				return this.hasChanged;
			}
			set
			{
				this.hasChanged = value;
			}
		}

		/// <summary>
		/// Builds a copy of this column. Reading Owner3 here registers any pending format, so the
		/// copy refers to the same sheet style by index. The value list is new, but its items are
		/// shared.
		/// </summary>
		public AutoFilterColumn2 GetService()
		{
			AutoFilterColumn2 clone = new AutoFilterColumn2();
			clone.isValueFilter = this.isValueFilter;
			clone.filterOn = this.filterOn;
			clone.Range = this.Range;
			clone.styleIndex = this.Owner3;
			clone.iconSet = this.Children;
			clone.groupIndex = this.groupIndex;
			clone.hasChanged = this.hasChanged;
			if (this.values != null)
			{
				clone.values = new List<object>();
				foreach (object item in this.values)
				{
					clone.values.Add(item);
				}
			}
			return clone;
		}

		/// <summary>
		/// -1 means no sheet style is registered yet; Parent then returns null unless a format was
		/// set directly.
		/// </summary>
		private int styleIndex = -1;

		private IconSetType2 iconSet = IconSetType2.IconNoIcons;
	}

	/// <summary>
	/// An auto filter's range and its per-column filters. When rows or columns are inserted,
	/// deleted or moved, it shifts its own range and every column's range to match. IsRowBased
	/// decides whether row or column edits apply.
	/// </summary>
	internal class AutoFilter : TreeNode, IAutoFilterHost
	{
		private OwnedList2<AutoFilterColumn2> columns;

		private StylePropertyList style;

		private bool isRowBased;

		private bool isColumnBased;

		public CellRange4 Range;
		public IList<AutoFilterColumn2> Columns
		{
			get
			{
				if (this.columns == null)
				{
					// The owned list is tied to this filter, which lets AutoFilterColumn2.Position
					// find its index through its owner.
					this.columns = new OwnedList2<AutoFilterColumn2>(this);
				}
				return this.columns;
			}
		}

		public StylePropertyList Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}

		public bool IsRowBased
		{
			get
			{
				return this.isRowBased;
			}
			set
			{
				this.isRowBased = value;
			}
		}

		public bool IsColumnBased
		{
			get
			{
				return this.isColumnBased;
			}
			set
			{
				this.isColumnBased = value;
			}
		}

		public new TextSortMethod Parent
		{
			get
			{
				return this.textSortMethod;
			}
			set
			{
				this.textSortMethod = value;
			}
		}

		public CellRange4 UsedRange
		{
			get
			{
				return this.Range;
			}
		}

		/// <summary>
		/// Returns rng clipped to the filter range by IntersectWith.
		/// </summary>
		public CellRange4 GetUsedRange(CellRange4 rng)
		{
			rng.IntersectWith(this.Range);
			return rng;
		}

		/// <summary>
		/// Builds a copy of the filter: every column is copied through its own GetService into a
		/// list owned by the new filter, and the flags, text sort method and range are copied.
		/// Style is not carried over.
		/// </summary>
		public AutoFilter GetService()
		{
			AutoFilter clone = new AutoFilter();
			if (this.columns != null)
			{
				clone.columns = new OwnedList2<AutoFilterColumn2>(clone);
				foreach (AutoFilterColumn2 item in this.columns)
				{
					clone.columns.Add(item.GetService());
				}
			}
			clone.isRowBased = this.isRowBased;
			clone.isColumnBased = this.isColumnBased;
			clone.textSortMethod = this.textSortMethod;
			clone.Range = this.Range;
			return clone;
		}

		/// <summary>
		/// Does nothing unless the filter is row based. Column filters at or below startRow move
		/// down by rowNum. For example, inserting 2 rows at row 5 moves a column range at row 7 to
		/// row 9 and leaves one at row 4 in place.
		/// </summary>
		public void InsertRows(int startRow, int rowNum)
		{
			if (!this.IsRowBased)
			{
				return;
			}
			this.Range.ShiftRowsOnInsert(startRow, rowNum);
			foreach (AutoFilterColumn2 autoFilterCondition in this.Columns)
			{
				if (startRow <= autoFilterCondition.Range.Row)
				{
					autoFilterCondition.Range.Row += rowNum;
				}
			}
		}

		public void DeleteRows(int startRow, int rowNum)
		{
			if (!this.IsRowBased)
			{
				return;
			}
			// Deleting rows above the filter moves its first row up. When the deleted block
			// reaches into the filter, the filter now starts where the deletion began. For
			// example, with the filter at row 10, deleting 3 rows from row 4 gives row 7, while
			// deleting 8 rows from row 4 gives row 4.
			if (startRow < this.Range.Row)
			{
				if (startRow + rowNum <= this.Range.Row)
				{
					this.Range.Row -= rowNum;
				}
				else
				{
					this.Range.Row = startRow;
				}
			}
			// Columns whose range becomes empty are collected first and removed after the loop, so
			// Columns is not changed while it is being enumerated.
			List<AutoFilterColumn2> list = new List<AutoFilterColumn2>();
			foreach (AutoFilterColumn2 autoFilterCondition in this.Columns)
			{
				autoFilterCondition.Range.ShiftRowsOnDelete(startRow, rowNum);
				if (autoFilterCondition.Range.IsEmpty)
				{
					list.Add(autoFilterCondition);
				}
			}
			foreach (AutoFilterColumn2 item in list)
			{
				this.Columns.Remove(item);
			}
		}

		/// <summary>
		/// Runs whenever the filter is not row based, whatever IsColumnBased says. Column filters
		/// at or right of startColumn move right by columnNum.
		/// </summary>
		public void InsertColumns(int startColumn, int columnNum)
		{
			if (this.IsRowBased)
			{
				return;
			}
			this.Range.ShiftColumnsOnInsert(startColumn, columnNum);
			foreach (AutoFilterColumn2 autoFilterCondition in this.Columns)
			{
				if (startColumn <= autoFilterCondition.Range.Column)
				{
					autoFilterCondition.Range.Column += columnNum;
				}
			}
		}

		/// <summary>
		/// The same rules as DeleteRows, applied to columns. For example, deleting 2 columns from
		/// column 1 moves a filter at column 5 to column 3.
		/// </summary>
		public void DeleteColumns(int startColumn, int columnNum)
		{
			if (this.IsRowBased)
			{
				return;
			}
			if (startColumn < this.Range.Column)
			{
				if (startColumn + columnNum <= this.Range.Column)
				{
					this.Range.Column -= columnNum;
				}
				else
				{
					this.Range.Column = startColumn;
				}
			}
			List<AutoFilterColumn2> list = new List<AutoFilterColumn2>();
			foreach (AutoFilterColumn2 autoFilterCondition in this.Columns)
			{
				autoFilterCondition.Range.ShiftColumnsOnDelete(startColumn, columnNum);
				if (autoFilterCondition.Range.IsEmpty)
				{
					list.Add(autoFilterCondition);
				}
			}
			foreach (AutoFilterColumn2 item in list)
			{
				this.Columns.Remove(item);
			}
		}

		/// <summary>
		/// Cells inserted with byRow shift columns only when rng covers every row of the filter;
		/// otherwise they shift rows only when rng covers every column of the filter. For example,
		/// byRow with rng rows 0 to 100 over a filter in rows 3 to 20 inserts rng.ColumnCount
		/// columns at rng.Column.
		/// </summary>
		public void InsertRange(CellRange4 rng, bool byRow)
		{
			if (byRow)
			{
				if (rng.FirstRow <= this.Range.FirstRow && rng.EndRow >= this.Range.EndRow)
				{
					this.InsertColumns(rng.Column, rng.ColumnCount);
				}
			}
			else if (rng.FirstColumn <= this.Range.FirstColumn && rng.EndColumn >= this.Range.EndColumn)
			{
				this.InsertRows(rng.Row, rng.RowCount);
			}
		}

		/// <summary>
		/// Mirrors InsertRange: a full-height byRow deletion removes columns, and a full-width
		/// deletion otherwise removes rows.
		/// </summary>
		public void DeleteRange(CellRange4 rng, bool byRow)
		{
			if (byRow)
			{
				if (rng.FirstRow <= this.Range.FirstRow && rng.EndRow >= this.Range.EndRow)
				{
					this.DeleteColumns(rng.Column, rng.ColumnCount);
				}
			}
			else if (rng.FirstColumn <= this.Range.FirstColumn && rng.EndColumn >= this.Range.EndColumn)
			{
				this.DeleteRows(rng.Row, rng.RowCount);
			}
		}

		/// <summary>
		/// Moves the filter only when this filter is the new owner and the moved block contains its
		/// whole range. The offset is the block's displacement: moving a block from row 5 to row 8
		/// in the same column gives rowNum 3 and colNum 0.
		/// </summary>
		internal void OnRangeMoved(CellRange4 rng, int row, int col, AutoFilter newOwner)
		{
			if (newOwner != this || !rng.Contains(this.Range))
			{
				return;
			}
			int rowNum = row - rng.Row;
			int colNum = col - rng.Column;
			this.OffsetRanges(rowNum, colNum);
		}

		/// <summary>
		/// Offset takes the column shift first, then the row shift.
		/// </summary>
		private void OffsetRanges(int rowNum, int colNum)
		{
			this.Range.Offset(colNum, rowNum);
			foreach (AutoFilterColumn2 autoFilterCondition in this.Columns)
			{
				autoFilterCondition.Range.Offset(colNum, rowNum);
			}
		}

		private TextSortMethod textSortMethod = TextSortMethod.none;
	}
	 
/// <summary>
/// Pairs a sparkline type, exposed as Owner, with a fixed extension name that no member here
/// changes.
/// </summary>
internal class SparklineExValueInfo
{
	private SparklineType type;
 
	private readonly string extensionName = "SparklineExValue";
 
	public SparklineType Owner
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}
 
	public string ExtensionName
	{
		get
		{
			return extensionName;
		}
	} 
	public SparklineExValueInfo(SparklineType type)
	{
		this.Owner = type;
	} 
}
}
