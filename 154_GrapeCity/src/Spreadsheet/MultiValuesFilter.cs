/*
 * Implements a multi-value autofilter: a row stays visible when its displayed text matches one of
 * the stored text items, its date value falls in one of the stored date groups, or it is blank and
 * blank rows are allowed. Text items are kept in insertion order in an array, mirrored by a
 * culture-aware, case-insensitive hash set used for lookups. Date group items are kept sorted so
 * that add, remove and contains can use binary search. Items arrive through the Add overloads or
 * the BIFF12 and OpenXML importers, and ExportExcel writes them back as a filters element.
 * ApplyInternal walks the column's data runs with a jumper while stepping the cell-style and
 * row-style blocks in step, so each row is matched against the text its own number format
 * produces.
 */
using System.Collections.Generic;

using GrapeCity.CalcEngine;

using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;

using System;
using System.ComponentModel;
using System.Xml;

using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MultiValuesFilter : Filter
	{
		/// <summary>
		/// Backing array for text items; only the first _filteredValuesLength slots are in use, and
		/// the array may have spare capacity.
		/// </summary>
		internal string[] _filteredValues;
		/// <summary>
		/// Backing array for date group items, sorted over its first _dateGroupItemsLength slots so
		/// Array.BinarySearch works on it.
		/// </summary>
		internal DateGroupItem[] _dateGroupItems;
		/// <summary>
		/// Case-insensitive mirror of the text items. Every mutation of _filteredValues must also
		/// update this set, because matching in ApplyInternal and Contains reads only the set.
		/// </summary>
		private HashSet<string> _filteredValuesSet;
		/// <summary>
		/// Logical counts of the two arrays. These are used instead of the arrays' Length because
		/// both arrays grow by doubling.
		/// </summary>
		internal int _filteredValuesLength, _dateGroupItemsLength;
		/// <summary>
		/// When true, blank cells (empty, or text that is whitespace only) pass the filter.
		/// </summary>
		internal bool _filterByBlank;
		/// <summary>
		/// Read from and written to the OpenXML calendarType attribute; matching in this class does
		/// not use it.
		/// </summary>
		internal CalendarType _calendarType;

		/// <summary>
		/// Starts with shared empty arrays, so the first Add always triggers a resize, and with a
		/// set that compares using the current culture, ignoring case.
		/// </summary>
		public MultiValuesFilter()
		{
			_filteredValues = EmptyArray<string>.Instance;
			_dateGroupItems = EmptyArray<DateGroupItem>.Instance;
            _filteredValuesSet = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Copy constructor used by Clone. It copies the used part of each array, so later edits to
		/// one filter do not change the other.
		/// </summary>
		internal MultiValuesFilter(MultiValuesFilter originFilter)
		{
			_filteredValues = GrapeCity.CalcEngine.ArrayHelper.Clone(originFilter._filteredValues, originFilter._filteredValuesLength);
			_dateGroupItems = GrapeCity.CalcEngine.ArrayHelper.Clone(originFilter._dateGroupItems, originFilter._dateGroupItemsLength);
			// Rebuilds the lookup set from the copied array with the same comparer, so the copy's
			// Contains and Remove behave like the original's.
			_filteredValuesSet = new HashSet<string>(_filteredValues, StringComparer.CurrentCultureIgnoreCase);
			_filteredValuesLength = originFilter._filteredValuesLength;
			_dateGroupItemsLength = originFilter._dateGroupItemsLength;
			_filterByBlank = originFilter._filterByBlank;
			_calendarType = originFilter._calendarType;
		}

		public bool FilterByBlank
		{
			get { return _filterByBlank; }
			set { _filterByBlank = value; }
		}

		public int TextItemCount
		{
			get { return _filteredValuesLength; }
		}

		public int DateGroupItemCount
		{
			get { return _dateGroupItemsLength; }
		}

		/// <summary>
		/// Returns null for an index past the logical count instead of reading into the array's
		/// spare capacity.
		/// </summary>
		public string GetTextItem(int index)
		{
			if (index >= _filteredValuesLength)
				return null;
			return _filteredValues[index];
		}

		public DateGroupItem GetDateGroupItem(int index)
		{
			// For an index past the count this returns the default DateGroupItem struct, not an
			// error.
			if (index >= _dateGroupItemsLength)
				return default;
			return _dateGroupItems[index];
		}

		/// <summary>
		/// Clears both item lists and the set, but leaves FilterByBlank and the calendar type
		/// unchanged.
		/// </summary>
		public void RemoveAll()
		{
			_filteredValues = EmptyArray<string>.Instance;
			_dateGroupItems = EmptyArray<DateGroupItem>.Instance;
			_filteredValuesLength = _dateGroupItemsLength = 0;
            _filteredValuesSet.Clear();
		}

		/// <summary>
		/// Removes the first text item equal to textItem under the current culture, ignoring case.
		/// The set removal doubles as an existence check, so the linear scan runs only when the
		/// item is present.
		/// </summary>
		public void Remove(string textItem)
		{
			if (_filteredValuesSet.Remove(textItem))
			{
				for (int r = 0; r < _filteredValuesLength; r++)
				{
					// Uses the same comparison rule as the set's comparer, so the array slot found
					// is the entry the set just dropped.
					if (textItem.Equals(_filteredValues[r], StringComparison.CurrentCultureIgnoreCase))
					{
						ArrayHelper.RemoveAt(_filteredValues, r, ref _filteredValuesLength);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Uses binary search, so it depends on _dateGroupItems staying sorted; an item that is not
		/// found is ignored.
		/// </summary>
		public void Remove(DateGroupItem textItem)
		{
			int index = Array.BinarySearch(_dateGroupItems, 0, _dateGroupItemsLength, textItem);
			if (index < 0)
				return;
			ArrayHelper.RemoveAt(_dateGroupItems, index, ref _dateGroupItemsLength);
		}

		/// <summary>
		/// The bool picks the list: true removes from the text items and keeps the set in sync,
		/// false removes from the date items. Indexes past the count are ignored.
		/// </summary>
		public void RemoveAt(int index, bool textItem)
		{
			if (textItem)
			{
				if (index < _filteredValuesLength)
				{
					// The set entry is dropped before the array shift, while
					// _filteredValues[index] still holds the value being removed.
					_filteredValuesSet.Remove(_filteredValues[index]);
					ArrayHelper.RemoveAt(_filteredValues, index, ref _filteredValuesLength);
				}

			}
			else if (index < _dateGroupItemsLength)
				ArrayHelper.RemoveAt(_dateGroupItems, index, ref _dateGroupItemsLength);
		}

		#region Importer and exporter
		/// <summary>
		/// Reads the blank flag, then consumes the following records until BrtEndFilters. Text
		/// items and date items go through Add, so duplicates are merged and the date list stays
		/// sorted.
		/// </summary>
		internal void ImportBiff12(Biff12RecordVisitor record)
		{
			// The blank flag is true only when the stored integer is exactly 1.
			_filterByBlank = record.ReadInt32() == 1;

			while (record.MoveNextRecord())
			{
				// Record types not listed here are skipped without being read.
				switch (record.Type)
				{
					case RecordType.BrtEndFilters:
						return;
					case RecordType.BrtFilter:
					case RecordType.BrtFilter14:
						// A null or whitespace string read here only sets the blank flag, through
						// Add(string).
						Add(record.ReadXLWideString());
						break;
					case RecordType.BrtAFilterDateGroupItem:
						{
							int year = record.ReadUInt16();
							int month = record.ReadUInt16();
							int day = record.ReadInt32();
							int hour = record.ReadUInt16();
							int minute = record.ReadUInt16();
							int second = record.ReadUInt16();
							// Four bytes between the time fields and the grouping code are
							// skipped.
							record.Skip(4);
							DateTimeGrouping dateTimeGrouping;
							// Maps the stored grouping code to a grouping level. Codes 1 through 5
							// map to Month through Second; 0 and any other value fall back to
							// Year.
							switch (record.ReadUInt32())
							{
								case 1:
									dateTimeGrouping = DateTimeGrouping.Month;
									break;
								case 2:
									dateTimeGrouping = DateTimeGrouping.Day;
									break;
								case 3:
									dateTimeGrouping = DateTimeGrouping.Hour;
									break;
								case 4:
									dateTimeGrouping = DateTimeGrouping.Minute;
									break;
								case 5:
									dateTimeGrouping = DateTimeGrouping.Second;
									break;
								default:
									dateTimeGrouping = DateTimeGrouping.Year;
									break;
							}
							Add(new DateGroupItem(dateTimeGrouping, year, month, day, hour, minute, second));
						}
						break;
				}
			}
		}

		#endregion

		/// <summary>
		/// A null or whitespace-only item does not become a text item; it turns on blank matching
		/// instead. Duplicates under the case-insensitive comparer are ignored, so "Apple" after
		/// "apple" adds nothing.
		/// </summary>
		public void Add(string textItem)
		{
			if (string.IsNullOrWhiteSpace(textItem))
			{
				_filterByBlank = true;
				return;
			}
			if (_filteredValuesSet.Add(textItem))
			{
				// The capacity doubles with a minimum of 4: a count of 0 grows to 4, a count of 4
				// grows to 8, and so on.
				if (_filteredValuesLength == _filteredValues.Length)
					Array.Resize(ref _filteredValues, Math.Max(4, _filteredValuesLength << 1));
				_filteredValues[_filteredValuesLength++] = textItem;
			}
		}

		/// <summary>
		/// Inserts the item at its sorted position and ignores exact duplicates. For example, with
		/// items [A, C] and B added, BinarySearch returns ~1, so index becomes 1, C shifts to slot
		/// 2, B lands in slot 1, and the count becomes 3.
		/// </summary>
		public void Add(DateGroupItem dateGroupItem)
		{
			int index = Array.BinarySearch(_dateGroupItems, 0, _dateGroupItemsLength, dateGroupItem);
			if (index < 0)
			{
				// The capacity doubles with a minimum of 2 here, before the shift, so the
				// Array.Copy below always has room for one more item.
				if (_dateGroupItemsLength == _dateGroupItems.Length)
					Array.Resize(ref _dateGroupItems, Math.Max(2, _dateGroupItemsLength << 1));

				// A negative BinarySearch result is the bitwise complement of the insertion point.
				// Shifting is needed only when inserting before the end.
				if ((index = ~index) < _dateGroupItemsLength)
					Array.Copy(_dateGroupItems, index, _dateGroupItems, index + 1, _dateGroupItemsLength - index);

				_dateGroupItems[index] = dateGroupItem;
				++_dateGroupItemsLength;
			}
		}

		internal bool Contains(DateGroupItem dateGroupItem)
		{
			int len = _dateGroupItemsLength;
			// The length check skips the search when there are no date items.
			return len > 0 && Array.BinarySearch(_dateGroupItems, 0, len, dateGroupItem) >= 0;
		}
		internal bool Contains(string textItem)
		{
			// Matching uses the set's comparer, the current culture ignoring case, so a cell
			// showing "APPLE" matches the item "apple".
			return _filteredValuesSet.Contains(textItem);
		}

		public void Add(IEnumerable<string> filteredValues)
		{
			foreach (string item in filteredValues)
			{
				Add(item);
			}
		}

		/// <summary>
		/// Used only by ImportExcel. It appends to the array without checking for duplicates or
		/// blanks, unlike Add(string); the set still gets the value, so lookups stay consistent.
		/// </summary>
		private void initTextItemSetFromArray(string textItem)
		{
			if (_filteredValuesLength == _filteredValues.Length)
				Array.Resize(ref _filteredValues, Math.Max(4, _filteredValuesLength << 1));
			_filteredValues[_filteredValuesLength++] = textItem;
			_filteredValuesSet.Add(textItem);
		}

		/// <summary>
		/// Used only by ImportExcel. It appends without keeping order, so the caller must sort the
		/// array after the last append.
		/// </summary>
		private void initDateGroupItemsFromArray(ref DateGroupItem dateGroupItem)
		{
			if (_dateGroupItemsLength == _dateGroupItems.Length)
				Array.Resize(ref _dateGroupItems,
					Math.Max(4, _dateGroupItemsLength << 1));
			_dateGroupItems[_dateGroupItemsLength++] = dateGroupItem;
		}



		/// <summary>
		/// Linear scan: a date passes if any stored group item reports a match for it; with no
		/// items, no date passes.
		/// </summary>
		private bool isMatched(DateTime dateTime)
		{
			for (int i = 0; i < _dateGroupItemsLength; i++)
			{
				if (_dateGroupItems[i].IsMatched(ref dateTime))
					return true;
			}
			return false;
		}



		/// <summary>
		/// Empty override: this filter needs nothing from the autofilter owner before Apply runs.
		/// </summary>
		protected internal override void Initialize(IAutoFilterOwner container)
		{
		}

		/// <summary>
		/// For rows row through row2 of one column, a set bit in filterOutList marks a row as
		/// filtered out and a clear bit keeps it visible. Every row in the range is first cleared,
		/// then set where it fails the items. The format used for each row is chosen from, in order
		/// of priority, the cell-style block covering it, the row-style block covering it, or the
		/// column's own style.
		/// </summary>
		internal virtual void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
		{
			ColumnDataJumper jumper = default;
			// A null result means the column has no data in the range, which the all-empty branch
			// below handles.
			ColumnData data = jumper.Init(worksheet, column, column, row, row2, false, true);

			Workbook book = worksheet._workbook;
			WorkbookSet set = worksheet._workbookSet;
			LanguagePackage languagePackage = set.LanguagePackage;
			SpreadEvaluationContext context = set._calcEngine._evaluationContext;

			// Local copy of the blank flag. This field name is shadowed for the rest of the
			// method.
			bool _filterByBlank = this._filterByBlank;
			bool filterByTextItem = _filteredValuesLength != 0;
			bool filterByDateItem = _dateGroupItemsLength != 0;
			bool excelDateCompatible = context.ExcelDateTimeCompatible;
			bool date1904 = context._date1904;

			FormatOptions formatOptions = book.FormatOptions;
			// no filter item
			if (!_filterByBlank && !filterByDateItem && !filterByTextItem)
			{
				// With no items and no blank flag, nothing is filtered and every row stays
				// visible.
				filterOutList.Clear(row, row2);
				return;
			}

			// all cells are empty
			if (data == null)
			{
				// When every cell is empty, the blank flag alone decides: clear the whole range if
				// blanks are allowed, otherwise mark all of it.
				if (_filterByBlank)
					filterOutList.Clear(row, row2);
				else
					filterOutList.Fill(row, row2);
				return;
			}

			// From here on, rows start visible and are marked only when they fail to match.
			filterOutList.Clear(row, row2);
			Styles styles = book._styles;
			WorkbookStyleStorage wbStyleStorage = styles._workbookStyleStorage;
			StyleDataStorage storage = wbStyleStorage._styleDatas;
			StyleData[] valueLookup = storage._valueLookup;
			WorksheetStyleStorage wsStyleStorage = worksheet._styleStorage;
			// Cell-style blocks for this column, which may be null. The row-style blocks are
			// stepped alongside them, so whole-row formats apply where no cell block covers a row.
			IntervalArray<int> blocks = wsStyleStorage._cellStyles[column];
			IntervalArray<int> rowBlocks = wsStyleStorage._rowStyles;

			SharedStringTable ssTable = book._sharedStrings;

			HashSet<string> textItemSet = _filteredValuesSet;

			// This value is reused for every formula or value cell read below and is released by
			// DeallocValue at the end of the method.
			GrapeCity.CalcEngine.Value evalValue = context.AllocValue();
			StyleData currentStyleData = StyleData.Empty;
			// Row -1 asks for the column-level style, which becomes the default format for rows
			// with no covering cell or row block.
			wsStyleStorage.GetCompositeInfo(styles._compositors, -1, column, ref currentStyleData, false);
			int nextFormatId = currentStyleData._numberFormatID;
			// int.MinValue means no number format is set, so the workbook's normal style supplies
			// it.
			if (nextFormatId == int.MinValue)
				nextFormatId = wbStyleStorage._normalStyleData._numberFormatID;

			bool nextGeneral;
			bool nextDateGeneral;
			IFormatter nextFormatter;
			// Format ID 0 and the unset marker both mean the General format, which is treated as
			// both general and date-general.
			if (nextFormatId == 0 || nextFormatId == int.MinValue) // normal format
			{
				nextGeneral = true;
				nextDateGeneral = true;
				nextFormatter = Formatter.GetGeneral(set.Culture, set.LanguagePackage, set);
			}
			else
			{
				nextFormatter = styles.GetFormatter(nextFormatId, set.Culture);
				nextGeneral = nextFormatter.IsGeneral();
				nextDateGeneral = nextFormatter.IsDateGeneral();
			}
			bool nextContainsDate = nextFormatter.ContainsDateFormat();
			bool nextContainsDateTime = nextFormatter.ContainsDateTimeFormat();

			bool hasNextBlock;
			int currentBlockRowIndex, nextBlockRowIndex, nextBlockStyleIndex, nextRowStyleIndex;
			// With no cell-style blocks, the start and end indexes are set to int.MaxValue, so
			// comparisons with the current row never fire and hasNextBlock stays false.
			if (blocks == null)
			{
				nextRowStyleIndex = int.MinValue;
				currentBlockRowIndex = nextBlockRowIndex = int.MaxValue;
				nextBlockStyleIndex = -1;
				hasNextBlock = false;
			}
			else
			{
				// Positions the iterator on the first block with a non-empty format, starting just
				// above the range. The out values give the block's first row, the row at which the
				// loops below advance to the next block, and that block's format ID. A return of
				// -1 means there are no such blocks.
				nextBlockStyleIndex = FirstNonEmptyFormatterBlock(wsStyleStorage, valueLookup, blocks, row - 1,
								out currentBlockRowIndex, out nextBlockRowIndex, out nextRowStyleIndex);
				hasNextBlock = (nextBlockStyleIndex != -1);
			}
			int nextRowBlockStyleIndex, currentRowBlockRowIndex, nextRowBlockRowIndex, nextRowBlockRowStyleIndex;
			nextRowBlockStyleIndex = FirstNonEmptyFormatterBlock(wsStyleStorage,
				valueLookup, rowBlocks, row - 1,
				out currentRowBlockRowIndex, out nextRowBlockRowIndex, out nextRowBlockRowStyleIndex);
			bool hasNextRowBlock = !(nextRowBlockStyleIndex == -1);

			// When the sheet hides zeros, a zero number is shown as blank, so zero values below
			// are treated as blanks instead of being matched against items.
			bool filterVisibleZeros = !worksheet._view.DisplayZeros;
			IFormatter formatter;
			FormatResult formatResult;
			int formatId;
			bool general, dateGeneral, containsDate, fromCellBlock;

			// Raw data entries, indexed by jumper.EntryIndex, used to map a row to its slot in the
			// column's value arrays.
			ColumnData.DataEntry[] dataEntries = data._dataBlock.Values;

			// Each iteration yields one run of consecutive rows sharing a data type, from RowIndex
			// to RowIndex2.
			while (jumper.MoveNextBlock())
			{
				switch (jumper.DataType)
				{
					case ColumnData.DataType.Empty:
						// Empty runs are marked unless blanks are allowed. Both style iterators
						// are still moved past the run so they stay aligned with the rows
						// processed later.
						if (!_filterByBlank)
							filterOutList.Fill(jumper.RowIndex, jumper.RowIndex2);
						while (hasNextBlock && nextBlockRowIndex <= jumper.RowIndex2)
							hasNextBlock = (nextBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, blocks,
								nextBlockStyleIndex, out currentBlockRowIndex, out nextBlockRowIndex, out nextRowStyleIndex)) != -1;
						while (hasNextRowBlock && nextRowBlockRowIndex <= jumper.RowIndex2)
							hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
								nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
								out nextRowBlockRowStyleIndex)) != -1;
						break;

					case ColumnData.DataType.DateTime:
						if (!(filterByDateItem || filterByTextItem || _filterByBlank))
						{
							filterOutList.Clear(jumper.RowIndex, jumper.RowIndex2);
							while (hasNextBlock && nextBlockRowIndex <= jumper.RowIndex2)
								hasNextBlock = (nextBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, blocks,
									nextBlockStyleIndex, out currentBlockRowIndex, out nextBlockRowIndex, out nextRowStyleIndex)) != -1;
							while (hasNextRowBlock && nextRowBlockRowIndex <= jumper.RowIndex2)
								hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
									nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
									out nextRowBlockRowStyleIndex)) != -1;
						}
						else
						{
							// The outer loop picks a formatter for the current row. The inner loop
							// applies it row by row until a style-block boundary forces a new
							// choice.
							int nextRow = jumper.RowIndex;
							long[] dateValues = jumper.GetInt64Array();
							fromCellBlock = true;
							while (nextRow <= jumper.RowIndex2)
							{
								// A cell block wins when it has started at or before this row. Its
								// format is resolved with the covering row block's format, or else
								// the column format, as the second argument.
								if (fromCellBlock && hasNextBlock && currentBlockRowIndex <= nextRow)
								{
									formatId = nextRowStyleIndex;
									if (formatId == int.MinValue || formatId == 0)
									{
										formatter = Formatter.GetGeneral(set.Culture, languagePackage, set);
										dateGeneral = true;
									}
									else
									{
										formatter = styles.GetFormatter(formatId,
											(hasNextRowBlock && currentRowBlockRowIndex <= nextRow) ? nextRowBlockRowStyleIndex : nextFormatId,
											set.Culture);
										dateGeneral = formatter.IsDateGeneral();
									}
									containsDate = formatter.ContainsDateFormat();
								}
								else if (hasNextRowBlock && currentRowBlockRowIndex <= nextRow)
								{
									formatId = nextRowBlockRowStyleIndex;
									if (formatId == int.MinValue || formatId == 0)
									{
										formatter = Formatter.GetGeneral(set.Culture, languagePackage, set);
										dateGeneral = true;
									}
									else
									{
										formatter = styles.GetFormatter(formatId, set.Culture);
										dateGeneral = formatter.IsDateGeneral();
									}
									containsDate = formatter.ContainsDateFormat();
								}
								else
								{
									// No block covers this row, so the column-level formatter
									// computed before the loop applies.
									formatId = nextFormatId;
									dateGeneral = nextDateGeneral;
									formatter = nextFormatter;
									containsDate = nextContainsDate;
								}

								while (nextRow <= jumper.RowIndex2)
								{
									// Offset of this row inside the run's Int64 array: row minus
									// run start plus the run's base index.
									int entryIndex = nextRow - jumper.RowIndex + jumper.ArrayIndex;
									// The date test applies only if date items exist and the
									// format shows dates. A row that matches a date group is kept
									// without a text check; otherwise it is formatted and compared
									// against the text items.
									if (!filterByDateItem || !(dateGeneral | containsDate)
										|| !isMatched(DateTime.FromBinary(dateValues[entryIndex])))
									{
										formatResult = formatter.Format(DateTime.FromBinary(dateValues[entryIndex]), formatOptions);
										// A formatting failure gives ERROR_FORMATTED_TEXT, which
										// is then compared with the text items like any other
										// display text.
										string format = formatResult._success ? formatResult.Text : ERROR_FORMATTED_TEXT;
										if (!filterByTextItem || !textItemSet.Contains(CoreRT.TrimBreakableSpace(format)))
											filterOutList.Set(nextRow);
									}

									// At the last row of the current cell block, advance the
									// cell-block iterator, and the row-block iterator if it ends
									// here too, then break so the next row reselects its
									// formatter.
									if (nextRow == nextBlockRowIndex)
									{
										hasNextBlock = (nextBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, blocks,
											nextBlockStyleIndex, out currentBlockRowIndex, out nextBlockRowIndex, out nextRowStyleIndex)) != -1;

										if (nextRow == nextRowBlockRowIndex)
											hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
												nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
												out nextRowBlockRowStyleIndex)) != -1;
										nextRow++;
										fromCellBlock = true;
										break;
									}
									// Only the row block ends here. After advancing it,
									// fromCellBlock is false, so the next pass will not take the
									// cell-block branch for the next row.
									if (nextRow == nextRowBlockRowIndex)
									{
										hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
											nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
											out nextRowBlockRowStyleIndex)) != -1;
										nextRow++;
										fromCellBlock = false;
										break;
									}
									// Rows inside the same blocks reuse the formatter. Breaking
									// when the next row starts a new cell or row block forces the
									// formatter to be chosen again.
									nextRow++;
									if (nextRow == currentBlockRowIndex)
									{
										fromCellBlock = true;
										break;
									}
									if (nextRow == currentRowBlockRowIndex)
									{
										fromCellBlock = false;
										break;
									}
								}
							}
						}
						break;

					case ColumnData.DataType.String:
						{
							// String cells hold shared-string indexes in the column's int heap.
							// Date items never match strings, so only blank and text rules apply.
							int nextRow = jumper.RowIndex;
							int[] intValues = data._intHeap.Values;
							fromCellBlock = true;
							while (nextRow <= jumper.RowIndex2)
							{
								// The same three-way choice of formatter as in the date branch. A
								// General format here means the raw shared-string text is compared
								// as-is.
								if (fromCellBlock && hasNextBlock && currentBlockRowIndex <= nextRow)
								{
									formatId = nextRowStyleIndex;
									general = formatId == int.MinValue || formatId == 0;
									if (!general)
										formatter = styles.GetFormatter(formatId,
											(hasNextRowBlock && currentRowBlockRowIndex <= nextRow) ? nextRowBlockRowStyleIndex : nextFormatId,
											set.Culture);
									else
										formatter = Formatter.GetGeneral(set.Culture, languagePackage, set);
								}
								else if (hasNextRowBlock && currentRowBlockRowIndex <= nextRow)
								{
									formatId = nextRowBlockRowStyleIndex;
									general = formatId == int.MinValue || formatId == 0;
									if (!general)
										formatter = styles.GetFormatter(formatId, set.Culture);
									else
										formatter = Formatter.GetGeneral(set.Culture, languagePackage, set);
								}
								else
								{
									formatId = nextFormatId;
									general = nextGeneral;
									formatter = nextFormatter;
								}

								// Maps the row to its slot in the int heap through the run's data
								// entry. The slot advances one step per row within the inner loop.
								int entryIndex = dataEntries[jumper.EntryIndex].ArrayIndex + nextRow - dataEntries[jumper.EntryIndex].RowIndex;
								while (nextRow <= jumper.RowIndex2)
								{
									string format = ssTable.GetText(intValues[entryIndex]);
									if (!general)
									{
										formatResult = formatter.Format(format, formatOptions);
										format = formatResult._success ? formatResult.Text : ERROR_FORMATTED_TEXT;
									}

									// Text that is empty, or becomes empty after formatting, is
									// handled as a blank cell.
									if (string.IsNullOrWhiteSpace(format))
									{
										if (!_filterByBlank)
											filterOutList.Set(nextRow);
									}
									else if (filterByTextItem | filterByDateItem)
									{
										// Once any item list is non-empty, a non-blank string must
										// be in the text set, even if only date items exist.
										if (!textItemSet.Contains(CoreRT.TrimBreakableSpace(format)))
											filterOutList.Set(nextRow);
									}
									else if (_filterByBlank)
										filterOutList.Set(nextRow);


									// The same block-boundary handling as in the date branch, with
									// entryIndex recomputed after each break.
									if (nextRow == nextBlockRowIndex)
									{
										hasNextBlock = (nextBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, blocks,
											nextBlockStyleIndex, out currentBlockRowIndex, out nextBlockRowIndex, out nextRowStyleIndex)) != -1;
										if (nextRow == nextRowBlockRowIndex)
											hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
												nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
												out nextRowBlockRowStyleIndex)) != -1;
										nextRow++;
										fromCellBlock = true;
										break;
									}

									if (nextRow == nextRowBlockRowIndex)
									{
										hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
												nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
												out nextRowBlockRowStyleIndex)) != -1;
										nextRow++;
										fromCellBlock = false;
										break;
									}
									nextRow++;
									if (nextRow == currentBlockRowIndex)
									{
										fromCellBlock = true;
										break;
									}
									if (nextRow == currentRowBlockRowIndex)
									{
										fromCellBlock = false;
										break;
									}
									entryIndex++;
								}
							}
						}
						break;
					// Covers the remaining non-empty types, such as numbers, booleans, errors and
					// formulas. Each cell is evaluated into evalValue so formula results can be
					// matched.
					default:
						if (!(filterByDateItem || filterByTextItem || _filterByBlank))
							filterOutList.Clear(jumper.RowIndex, jumper.RowIndex2);
						else
						{
							int nextRow = jumper.RowIndex;
							// True for data types whose enum value lies between Boolean and Error
							// inclusive. For these, _number is read as a date serial whenever the
							// format shows dates.
							bool formulaBoolStringError = ((int)jumper.DataType >= (int)ColumnData.DataType.Boolean && (int)jumper.DataType <= (int)ColumnData.DataType.Error);
							// True only for Formula cells. Their evaluated result type decides
							// between date, boolean or number handling.
							bool filterTextAsZero = !(formulaBoolStringError) &&
													jumper.DataType == ColumnData.DataType.Formula;
							fromCellBlock = true;
							while (nextRow <= jumper.RowIndex2)
							{
								if (fromCellBlock && hasNextBlock && currentBlockRowIndex <= nextRow)
								{
									formatId = nextRowStyleIndex;
									if ((general = (formatId == int.MinValue || formatId == 0)) == true)
										formatter = Formatter.GetGeneral(set.Culture, languagePackage, set);
									else
									{
										formatter = styles.GetFormatter(formatId,
											(hasNextRowBlock && currentRowBlockRowIndex <= nextRow) ? nextRowBlockRowStyleIndex : nextFormatId,
											set.Culture);
										general = formatter.IsGeneral();
									}
									containsDate = formatter.ContainsDateTimeFormat();
								}
								else if (hasNextRowBlock && currentRowBlockRowIndex <= nextRow)
								{
									formatId = nextRowBlockRowStyleIndex;
									if ((general = (formatId == int.MinValue || formatId == 0)) == true)
										formatter = Formatter.GetGeneral(set.Culture, languagePackage, set);
									else
									{
										formatter = styles.GetFormatter(formatId, set.Culture);
										general = formatter.IsGeneral();
									}
									containsDate = formatter.ContainsDateTimeFormat();
								}
								else
								{
									formatId = nextFormatId;
									formatter = nextFormatter;
									containsDate = nextContainsDateTime;
									general = nextGeneral;
								}

								// The data entry for this run; GetValue and GetFormatResult read
								// the row's value through it.
								ColumnData.DataEntry entry = dataEntries[jumper.EntryIndex];

								while (nextRow <= jumper.RowIndex2)
								{
									entry.GetValue(context, data, nextRow, evalValue, false);
									ValueType valueType = evalValue._valueType;
									// Cleared whenever a date or zero rule has already decided the
									// row, so the text comparison below is skipped.
									bool checkText = true;

									if (filterByDateItem)
									{
										// With a date or time format, numbers are converted to
										// dates through the workbook's date system (1904 or not)
										// and checked against the date groups. A match keeps the
										// row; a non-match marks it, though a later text match can
										// still be tried.
										if (containsDate)
										{
											bool matchNumber = false, matchDate = false;
											if (formulaBoolStringError)
											{
												// A hidden zero counts as blank: the row is marked
												// and not text-checked unless blanks are allowed.
												if (!filterVisibleZeros || _filterByBlank || evalValue._number != 0)
													matchNumber = true;
												else
												{
													filterOutList.Set(nextRow);
													checkText = false;
												}
											}
											else if (filterTextAsZero)
											{
												switch (valueType)
												{
													case ValueType.DateTime:
														matchDate = true;
														break;
													// A boolean formula result under a date format is
													// not checked against text. The row is marked unless
													// blanks are allowed.
													case ValueType.Boolean:
														if (!_filterByBlank)
															filterOutList.Set(nextRow);
														checkText = false;
														break;
													case ValueType.Double:
														if (!filterVisibleZeros || _filterByBlank || evalValue._number != 0)
															matchNumber = true;
														else
														{
															filterOutList.Set(nextRow);
															checkText = false;
														}
														break;
												}
											}
											else if (valueType == ValueType.DateTime)
												matchDate = true;

											if (matchNumber || matchDate)
											{
												// For example, a serial number under a date format
												// becomes a DateTime through CalcHelper.ToDate; a
												// DateTime result is used directly.
												DateTime value = matchNumber
													? CalcHelper.ToDate(evalValue._number, date1904, excelDateCompatible)
													: evalValue._date;
												if (isMatched(value))
												{
													filterOutList.Clear(nextRow);
													checkText = false;
												}
												else
													filterOutList.Set(nextRow);
											}
										}
										else if (general && valueType == ValueType.DateTime && isMatched(evalValue._date))
										{
											// A General format with a DateTime result can still
											// match a date group directly.
											filterOutList.Clear(nextRow);
											checkText = false;
										}
									}
									else if ((formulaBoolStringError || (filterTextAsZero && valueType == ValueType.Double))
										&& filterVisibleZeros && evalValue._number == 0)
									{
										// With no date items, a hidden zero is still treated as
										// blank before the text check.
										if (!_filterByBlank)
											filterOutList.Set(nextRow);
										checkText = false;
									}

									if (checkText)
									{
										string format;
										// With a number format, the entry formats the row itself.
										// With none, the raw value text is used, and errors use
										// the language package's localized error text.
										if (formatId != int.MinValue)
										{
											entry.GetFormatResult(data, nextRow, formatter, out formatResult);
											format = formatResult._success ? formatResult.Text : ERROR_FORMATTED_TEXT;
										}
										else
										{
											if (evalValue._valueType == ValueType.Error)
												format = languagePackage.GetErrorText(evalValue._error);
											else
												format = evalValue.GetText(context, true);
										}

										// Blank display text follows the blank rule. Otherwise the
										// row survives only if its trimmed text is in the text
										// set.
										if (string.IsNullOrWhiteSpace(format))
										{
											if (!_filterByBlank)
												filterOutList.Set(nextRow);
										}
										else if (!filterByTextItem || !textItemSet.Contains(CoreRT.TrimBreakableSpace(format)))
											filterOutList.Set(nextRow);
									}

									if (nextRow == nextBlockRowIndex)
									{
										hasNextBlock = (nextBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, blocks,
											nextBlockStyleIndex, out currentBlockRowIndex, out nextBlockRowIndex, out nextRowStyleIndex)) != -1;
										if (nextRow == nextRowBlockRowIndex)
											hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
												nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
												out nextRowBlockRowStyleIndex)) != -1;
										nextRow++;
										fromCellBlock = true;
										break;
									}
									if (nextRow == nextRowBlockRowIndex)
									{
										hasNextRowBlock = (nextRowBlockStyleIndex = NextNonEmptyFormatterBlock(wsStyleStorage, valueLookup, rowBlocks,
												nextRowBlockStyleIndex, out currentRowBlockRowIndex, out nextRowBlockRowIndex,
												out nextRowBlockRowStyleIndex)) != -1;
										nextRow++;
										fromCellBlock = false;
										break;
									}
									nextRow++;
									if (nextRow == currentBlockRowIndex)
									{
										fromCellBlock = true;
										break;
									}
									if (nextRow == currentRowBlockRowIndex)
									{
										fromCellBlock = false;
										break;
									}
								}
							}
						}
						break;
				}
			}

			// Data-bound columns intern strings while being read, and they are released once the
			// scan is done.
			if (jumper._isUsedDataBinding)
				jumper.ColumnData.ReleaseInternedStrings();
			// Pairs with the AllocValue call at the start of the method.
			context.DeallocValue();
		}

		/// <summary>
		/// Sealed entry point that forwards to the virtual ApplyInternal, so subclasses override
		/// ApplyInternal rather than Apply.
		/// </summary>
		protected internal sealed override void Apply(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
		{
			ApplyInternal(worksheet, column, row, row2, filterOutList);
		}

		internal override bool CanExportToExcel(AutoFilter autoFilter)
		{
			return true;
		}

		/// <summary>
		/// Writes one filters element: the blank and calendarType attributes, then one filter
		/// element per text item in stored order, then one dateGroupItem element per date item in
		/// sorted order.
		/// </summary>
		internal sealed override void ExportExcel(XmlWriter writer, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
		{
			writer.WriteStartElement("filters");
			if (_filterByBlank)
				writer.WriteAttributeString("blank", "1");

			string ele;
			// Maps the calendar enum to its OpenXML token. Values not listed leave ele null, and
			// then the attribute is omitted.
			switch (_calendarType)
			{
				case CalendarType.Gregorian:
					ele = "gregorian";
					break;
				case CalendarType.GregorianArabic:
					ele = "gregorianArabic";
					break;
				case CalendarType.GregorianMiddleEastFrench:
					ele = "gregorianMeFrench";
					break;
				case CalendarType.GregorianTransliteratedEnglish:
					ele = "gregorianXlitEnglish";
					break;
				case CalendarType.GregorianTransliteratedFrench:
					ele = "gregorianXlitFrench";
					break;
				case CalendarType.GregorianUs:
					ele = "gregorianUs";
					break;
				case CalendarType.Hebrew:
					ele = "hebrew";
					break;
				case CalendarType.Hijri:
					ele = "hijri";
					break;
				case CalendarType.Japan:
					ele = "japan";
					break;
				case CalendarType.Korea:
					ele = "korea";
					break;
				case CalendarType.Taiwan:
					ele = "taiwan";
					break;
				case CalendarType.Thai:
					ele = "thai";
					break;
				default:
					ele = null;
					break;
			}
			if (ele != null)
				writer.WriteAttributeString("calendarType", ele);
			if (_filteredValuesLength != 0)
			{
				for (int index = 0; index < _filteredValuesLength; index++)
				{
					writer.WriteStartElement("filter");
					writer.WriteAttributeString("val", _filteredValues[index]);
					writer.WriteEndElement();
				}
			}
			if (_dateGroupItemsLength != 0)
			{
				for (int index = 0; index < _dateGroupItemsLength; index++)
				{
					DateGroupItem dateGroupItem = _dateGroupItems[index];
					writer.WriteStartElement("dateGroupItem");
					// The grouping sets a level from 0 (Year) to 5 (Second). Each field at or
					// below that level is written. For example, Day gives level 2 and writes day,
					// month and year.
					DateTimeGrouping grouping = (DateTimeGrouping)dateGroupItem._dateTimeGrouping;
					int level;
					switch (grouping)
					{
						case DateTimeGrouping.Month:
							ele = "month";
							level = 1;
							break;
						case DateTimeGrouping.Day:
							ele = "day";
							level = 2;
							break;
						case DateTimeGrouping.Hour:
							ele = "hour";
							level = 3;
							break;
						case DateTimeGrouping.Minute:
							ele = "minute";
							level = 4;
							break;
						case DateTimeGrouping.Second:
							ele = "second";
							level = 5;
							break;
						default:
							ele = "year";
							level = 0;
							break;
					}
					if (level >= 5)
						writer.WriteAttributeString("second", dateGroupItem._dateValue.Second.ToString(SpreadsheetHelper.InvariantCultureInfo));
					if (level >= 4)
						writer.WriteAttributeString("minute", dateGroupItem._dateValue.Minute.ToString(SpreadsheetHelper.InvariantCultureInfo));
					if (level >= 3)
						writer.WriteAttributeString("hour", dateGroupItem._dateValue.Hour.ToString(SpreadsheetHelper.InvariantCultureInfo));
					if (level >= 2)
						writer.WriteAttributeString("day", dateGroupItem._dateValue.Day.ToString(SpreadsheetHelper.InvariantCultureInfo));
					if (level >= 1)
						writer.WriteAttributeString("month", dateGroupItem._dateValue.Month.ToString(SpreadsheetHelper.InvariantCultureInfo));
					// Year is written for every grouping, and dateTimeGrouping names the level
					// chosen above.
					writer.WriteAttributeString("year", dateGroupItem._dateValue.Year.ToString(SpreadsheetHelper.InvariantCultureInfo));
					writer.WriteAttributeString("dateTimeGrouping", ele);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads the filters element: the blank and calendarType attributes, then the child
		/// elements. Items are appended directly rather than through Add, and the date list is
		/// sorted at the end.
		/// </summary>
		internal void ImportExcel(XmlReader reader)
		{
			// Captured before the attribute moves, which reposition the reader.
			bool empty = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					// Attributes are told apart by their first letter only: 'b' for blank, 'c' for
					// calendarType; anything else is ignored.
					switch (reader.LocalName[0])
					{
						case 'b':
							_filterByBlank = reader.ReadAttributeAsBoolean();
							break;
						case 'c':
							// An unknown calendar token leaves the default enum value that
							// TryGetValue writes through the out argument.
							SwitchMapper.ST_CalendarType.TryGetValue(reader.Value, out _calendarType);
							break;
					}
				} while (reader.MoveToNextAttribute());
			}
			if (!empty)
			{
				// Reading stops at the first node that is not an element, such as the closing
				// filters tag.
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					empty = reader.IsEmptyElement;
					switch (reader.LocalName[0])
					{
						case 'd':
							{
								// A dateGroupItem with no attributes is still appended, as a
								// default value.
								DateGroupItem dateGroupItem = default;
								if (reader.MoveToFirstAttribute())
								{
									// Fields missing from the element default to January 1 of year
									// 1 at midnight.
									int y = 1, mo = 1, d = 1, h = 0, mi = 0, s = 0;
									do
									{
										switch (reader.LocalName[0])
										{
											case 'd':
												// A three-letter 'd' name is "day"; the longer one
												// is dateTimeGrouping, whose value is also told
												// apart by its first letter.
												if (reader.LocalName.Length == 3)
													d = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												else
												{
													switch (reader.Value[0])
													{
														case 'y':
															dateGroupItem._dateTimeGrouping = DateTimeGroupingInternal.Year;
															break;
														case 'm':
															// Both month and minute start with 'm'; the
															// five-letter value is month.
															dateGroupItem._dateTimeGrouping = reader.Value.Length == 5 ? DateTimeGroupingInternal.Month : DateTimeGroupingInternal.Minute;
															break;
														case 'd':
															dateGroupItem._dateTimeGrouping = DateTimeGroupingInternal.Day;
															break;
														case 'h':
															dateGroupItem._dateTimeGrouping = DateTimeGroupingInternal.Hour;
															break;
														case 's':
															dateGroupItem._dateTimeGrouping = DateTimeGroupingInternal.Second;
															break;
													}
												}
												break;
											case 'h':
												h = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												break;
											case 'y':
												y = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												break;
											case 'm':
												// Five letters distinguish the month attribute from
												// minute.
												if (reader.LocalName.Length == 5)
													mo = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												else
													mi = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												break;
											case 's':
												s = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
												break;
										}
									} while (reader.MoveToNextAttribute());
									// DateTime's constructor throws if the parsed fields do not
									// form a valid date.
									dateGroupItem._dateValue = new DateTime(y, mo, d, h, mi, s);
								}
								initDateGroupItemsFromArray(ref dateGroupItem);
								break;
							}
						case 'f':
							// The value is taken from the element's first attribute by position,
							// not by name.
							initTextItemSetFromArray(reader.GetAttribute(0));
							break;
					}
					// A non-empty child element needs one more Read to step past its content
					// before the loop reads the next sibling.
					if (!empty)
						reader.Read();
				}
				// Sorting restores the order that binary search in Add, Remove and Contains relies
				// on.
				if (_dateGroupItemsLength != 0)
					Array.Sort(_dateGroupItems, 0, _dateGroupItemsLength);
			}
		}

		public override Filter Clone()
		{
			return new MultiValuesFilter(this);
		}

		/// <summary>
		/// Converts to a CustomFilter only when there are one or two text items, using Equals
		/// criteria. A single item with the blank flag adds an Equals-empty criterion. Date items
		/// are ignored, and any other count returns null.
		/// </summary>
		public CustomFilter ToCustomFilter()
		{
			int textItemCount = _filteredValuesLength;
			if (textItemCount == 1)
			{
				if (_filterByBlank)
					return new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.Equals, _filteredValues[0]),
						new CustomFilterCriteria(CustomFilterOperator.Equals, string.Empty), false);
				else
					return new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.Equals, _filteredValues[0]));
			}
			else if (textItemCount == 2)
				return new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.Equals, _filteredValues[0]),
					new CustomFilterCriteria(CustomFilterOperator.Equals, _filteredValues[1]), false);
			else
				return null;
		}

		/// <summary>
		/// Compares DateTimes at whole-second resolution. One second is 10,000,000 ticks.
		/// </summary>
		internal sealed class CollectingDateTimeEqualityComparer : IEqualityComparer<DateTime>
		{
			public bool Equals(DateTime x, DateTime y)
			{
				// For example, 12:00:00.3 and 12:00:00.9 are equal because both truncate to the
				// same second, while 12:00:00.9 and 12:00:01.0 are not.
				return x.Ticks / 10000000L == y.Ticks / 10000000L;
			}

			/// <summary>
			/// Hashes the same truncated second value, so values that compare equal always get
			/// equal hash codes.
			/// </summary>
			public int GetHashCode(DateTime obj)
			{
				return (obj.Ticks / 10000000L).GetHashCode();
			}
		}
	}
}
