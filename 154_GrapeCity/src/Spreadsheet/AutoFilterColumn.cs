/*
 * Holds one column's share of an AutoFilter: its filters, which one is active, and a lazily built
 * bitmap of the rows that filter hides. It also gathers the distinct values, fills, font colours
 * and icons that a filter list shows for a column. GetCachedFilteredOutBitmap and Reapply run the
 * active filter over the range below its header, keep frozen rows unfiltered unless the sheet
 * allows otherwise, and hand the bitmap to the AutoFilter. The core GetFilterData walks the column
 * by hidden segments and storage blocks, feeds every value through the Add helpers into one
 * FilterBuildState, then sorts and packs the result.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Spreadsheet
{
	public partial struct AutoFilterColumn
	{
		/// <summary>
		/// Template for new columns, filled by the static constructor. The internal constructor
		/// copies it, and GetFilterData treats a column equal to it as no column at all.
		/// </summary>
		internal static AutoFilterColumn Empty;

		/// <summary>
		/// ActiveFilterIndex -1 means no filter is active. The bitmap starts as the shared empty
		/// sentinel, and the filter array as a shared zero-length array. AddFilter's first resize
		/// allocates a new array, so the shared one is never written.
		/// </summary>
		static AutoFilterColumn()
		{
			Empty = new AutoFilterColumn();
			Empty.ShowButton = true;
			Empty.ActiveFilterIndex = -1;
			Empty._filteredOutBitmap = IndexBitmap.EmptyInternal;
			Empty._filters = EmptyArray<Filter>.Instance;
			Empty._columnIndex = -1;
		}

		internal AutoFilterColumn(AutoFilter autoFilter)
		{
			// Copying Empty first gives every field its default, and then the owning filter is
			// attached; _columnIndex stays -1 here.
			this = Empty;
			_autoFilter = autoFilter;
		}

		/// <summary>
		/// True only when a filter is active and its computed bitmap hides at least one row. A
		/// bitmap that is not computed yet (null) counts as not filtered out.
		/// </summary>
		public bool IsFilteredOut()
		{
			return ActiveFilterIndex != -1 && _filteredOutBitmap != null && !_filteredOutBitmap.IsEmpty();
		}

		/// <summary>
		/// Unlike IsFilteredOut, a null bitmap counts here: with an active filter whose result has
		/// not been computed, rows may be hidden, so the answer leans to true.
		/// </summary>
		internal bool ContainsFilteredOut()
		{
			return ActiveFilterIndex != -1 && (_filteredOutBitmap != null && !_filteredOutBitmap.IsEmpty() || _filteredOutBitmap == null);
		}

		internal AutoFilter _autoFilter;

		/// <summary>
		/// Offset of this column within the filter range, not a sheet column; GetFilterData and the
		/// bitmap builders add the range's first column to it.
		/// </summary>
		public int ColumnIndex
		{
			get { return _columnIndex; }
		}

		/// <summary>
		/// Number of filters in use; the backing array may be longer.
		/// </summary>
		public int FilterCount
		{
			get { return _filterLength; }
		}

		public Filter this[int filterIndex]
		{
			get { return _filters[filterIndex]; }
		}

		/// <summary>
		/// Backing store for filters. Only the first _filterLength slots are in use; the rest is
		/// spare capacity left by AddFilter's doubling.
		/// </summary>
		internal Filter[] _filters;
		/// <summary>
		/// Cached result of the active filter. Null means not computed yet, the shared
		/// IndexBitmap.EmptyInternal means nothing is hidden, and any other instance belongs to
		/// this column and is reused by Reapply.
		/// </summary>
		internal IndexBitmap _filteredOutBitmap;
		internal int _filterLength;
		internal bool HiddenButton;
		internal bool ShowButton;
		internal object _extendData;
		internal int _columnIndex;

		/// <summary>
		/// Null while ActiveFilterIndex is -1.
		/// </summary>
		public Filter ActiveFilter
		{
			get
			{
				if (ActiveFilterIndex != -1)
				{
					return _filters[ActiveFilterIndex];
				}
				return null;
			}
		}
		/// <summary>
		/// Index into _filters of the filter in force, or -1. SetActiveFilter changes it together
		/// with the cached bitmap.
		/// </summary>
		internal int ActiveFilterIndex;

		internal void AddFilter(Filter filter)
		{
			// Capacity doubles when full, starting from one slot. Lengths go 1, 2, 4, 8 as filters
			// 1, 2, 3 and 5 arrive.
			if (_filterLength == _filters.Length)
			{
				Array.Resize(ref _filters, Math.Max(1, _filterLength << 1));
			}
			_filters[_filterLength++] = filter;
		}

		/// <summary>
		/// Builds the bitmap on first use and returns it. Because AutoFilterColumn is a struct, the
		/// cached bitmap only persists when this is called on the stored instance, such as an array
		/// element, and not on a copy.
		/// </summary>
		internal IndexBitmap GetCachedFilteredOutBitmap()
		{
			if (this._filteredOutBitmap == null)
			{
				// No active filter: the shared sentinel is stored and returned, so later calls
				// skip this work.
				if (ActiveFilterIndex == -1)
				{
					return this._filteredOutBitmap = IndexBitmap.EmptyInternal;
				}

				// A range row of -1 marks a whole-column range, so the filter runs over every
				// sheet row from 0 to RowCount - 1 with no header row skipped.
				if (_autoFilter._rangeRef.Row == -1)
				{
					Worksheet worksheet = this._autoFilter._container.Worksheet;
					if (worksheet.RowCount > 0)
					{
						this._filteredOutBitmap = new IndexBitmap();
						// The sheet column is the range's first column plus this column's offset.
						// Apply writes its result into the new bitmap.
						this._filters[this.ActiveFilterIndex].Apply(worksheet, this._autoFilter._rangeRef.Column + this._columnIndex, 0, worksheet.RowCount - 1, this._filteredOutBitmap);
						// Unless the sheet's behaviours allow filtering frozen rows, rows above
						// the freeze split are cleared from the bitmap so they are never reported
						// as filtered out. With SplitRow 3, rows 0 to 2 are cleared.
						if ((worksheet.Behaviors & Behaviors.FilterFrozenRows) == 0 && worksheet._view.FreezePanes)
						{
							int splitRow;
							if ((splitRow = worksheet._view.SplitRow) > 0)
							{
								this._filteredOutBitmap.Clear(0, splitRow - 1);
							}
						}

						// The finished bitmap goes to the AutoFilter's visibility storage under
						// this column's offset.
						this._autoFilter.ProcessVisibilityStorage(this._columnIndex, this._filteredOutBitmap);
					}
					else
					{
						return this._filteredOutBitmap = IndexBitmap.EmptyInternal;
					}
				}
				else
				{
					int firstRow = this._autoFilter._rangeRef.Row;
					int lastRow = this._autoFilter._rangeRef.Row2;
					// Here the range's first row is the header, so filtering covers firstRow + 1
					// through lastRow. A range holding only the header row (firstRow >= lastRow)
					// has nothing to filter and gets the sentinel.
					if (firstRow < lastRow)
					{
						Worksheet sheet = this._autoFilter._container.Worksheet;
						this._filteredOutBitmap = new IndexBitmap();
						this._filters[this.ActiveFilterIndex].Apply(sheet, this._autoFilter._rangeRef.Column + this._columnIndex, firstRow + 1, lastRow, this._filteredOutBitmap);
						if ((sheet.Behaviors & Behaviors.FilterFrozenRows) == 0 && sheet._view.FreezePanes)
						{
							int splitRow;
							if ((splitRow = sheet._view.SplitRow) > 0)
							{
								this._filteredOutBitmap.Clear(0, splitRow - 1);
							}
						}
						this._autoFilter.ProcessVisibilityStorage(this._columnIndex, this._filteredOutBitmap);
					}
					else
					{
						return this._filteredOutBitmap = IndexBitmap.EmptyInternal;
					}
				}
			}
			return this._filteredOutBitmap;
		}

		/// <summary>
		/// Recomputes the active filter's result. The shared sentinel must never be cleared or
		/// written, so it is swapped for null and rebuilt through the lazy path. A null cache is
		/// simply built. An owned bitmap is cleared and refilled in place, so the same instance
		/// survives.
		/// </summary>
		internal IndexBitmap Reapply()
		{
			if (ReferenceEquals(this._filteredOutBitmap, IndexBitmap.EmptyInternal))
			{
				this._filteredOutBitmap = null;
				return this.GetCachedFilteredOutBitmap();
			}

			if (this._filteredOutBitmap == null)
			{
				return this.GetCachedFilteredOutBitmap();
			}

			this._filteredOutBitmap.Clear();
			CellReference cellReference = this._autoFilter._rangeRef.TopLeft;
			// This is the same whole-column test as in GetCachedFilteredOutBitmap, read here
			// through TopLeft.Row.
			if (cellReference.Row == -1)
			{
				Worksheet worksheet = this._autoFilter._container.Worksheet;
				if (worksheet.RowCount > 0)
				{
					this._filters[this.ActiveFilterIndex].Apply(worksheet, this._autoFilter._rangeRef.Column + this._columnIndex, 0, worksheet.RowCount - 1, this._filteredOutBitmap);
					if ((worksheet.Behaviors & Behaviors.FilterFrozenRows) == 0 && worksheet._view.FreezePanes)
					{
						int splitRow = worksheet._view.SplitRow;
						if (splitRow > 0)
						{
							this._filteredOutBitmap.Clear(0, splitRow - 1);
						}
					}
					this._autoFilter.ProcessVisibilityStorage(this._columnIndex, this._filteredOutBitmap);
				}
				else
				{
					// With no rows on the sheet the owned bitmap is dropped in favour of the
					// sentinel, so the next Reapply takes the lazy path again.
					return this._filteredOutBitmap = IndexBitmap.EmptyInternal;
				}
			}
			else
			{
				cellReference = this._autoFilter._rangeRef.TopLeft;
				int firstRow = cellReference.Row;
				cellReference = this._autoFilter._rangeRef.BottomRight;
				int lastRow = cellReference.Row;
				// The header row is excluded again, and a header-only range falls back to the
				// sentinel.
				if (firstRow < lastRow)
				{
					this._filters[this.ActiveFilterIndex].Apply(this._autoFilter._container.Worksheet, this._autoFilter._rangeRef.Column + this._columnIndex, firstRow + 1, lastRow, this._filteredOutBitmap);
					Worksheet sheet = this._autoFilter._container.Worksheet;
					if ((sheet.Behaviors & Behaviors.FilterFrozenRows) == 0 && sheet._view.FreezePanes)
					{
						int splitRow = sheet._view.SplitRow;
						if (splitRow > 0)
						{
							this._filteredOutBitmap.Clear(0, splitRow - 1);
						}
					}
					this._autoFilter.ProcessVisibilityStorage(this._columnIndex, this._filteredOutBitmap);
				}
				else
				{
					return this._filteredOutBitmap = IndexBitmap.EmptyInternal;
				}
			}
			return this._filteredOutBitmap;
		}

		/// <summary>
		/// Deactivates the column's filter. Returns true when the old result hid rows or had not
		/// been computed yet, so the caller can tell whether visibility may change. With removing
		/// set, the AutoFilter also removes the filter that was active. Does nothing and returns
		/// false when no filter was active.
		/// </summary>
		internal bool Clear(int index, bool removing)
		{
			int activeFilterIndex = ActiveFilterIndex;
			if (activeFilterIndex != -1)
			{
				// This is read before SetActiveFilter(-1), which replaces the bitmap with the
				// sentinel and would lose the old result.
				bool filteredOut = this._filteredOutBitmap == null || !this._filteredOutBitmap.IsEmpty();
				SetActiveFilter(-1);
				if (removing)
				{
					// The saved activeFilterIndex is passed because ActiveFilterIndex is already
					// -1 at this point.
					_autoFilter.RemoveFilter(index, this._columnIndex, activeFilterIndex, true);
				}
				return filteredOut;
			}
			return false;
		}

		internal void SetActiveFilter(int filterIndex)
		{
			// Only a real change touches the cache. -1 installs the empty sentinel; any other
			// index sets null, so the next GetCachedFilteredOutBitmap runs the newly chosen
			// filter. Setting the same index again keeps the cached result.
			if (ActiveFilterIndex != filterIndex)
			{
				_filteredOutBitmap = (ActiveFilterIndex = filterIndex) == -1 ? IndexBitmap.EmptyInternal : null;
			}
		}

		/// <summary>
		/// Copies the fill and font colour of a matched conditional-format style into the filter
		/// entry. It reports whether an icon-set rule produced an icon. The return value depends
		/// only on IconSetRule, so a rule that only changes the fill still returns false, and
		/// callers treat false as a row without an icon.
		/// </summary>
		private static bool SetEffectiveFillAndFont(ref CfExecutedResult executedResult, ref AutoFilter.FilterDataEntry filterEntry)
		{
			if (executedResult._isMatchedStylishRule && !executedResult.Format.IsEmpty())
			{
				int attributes = executedResult.Format._attributes;
				if ((attributes & StyleFormat.ATTR_FILL) != 0)
				{
					filterEntry.FillId = executedResult.Format._fillId;
					filterEntry.Fill = executedResult.Format._fill;
					// The fill is converted to ARGB, as GetFilterData converts cell fills, so
					// fills from rules and from cells are compared in the same form.
					filterEntry.Fill.ConvertToArgb(filterEntry.Workbook);
				}
				if ((attributes & StyleFormat.ATTR_FONT) != 0)
				{
					Font font = executedResult.Format._font;
					if ((font._attributes & FontAttributes.Color) != 0)
					{
						Color color = font._color;
						// A font colour equal to the Normal style font colour is reported as
						// automatic, so it groups with cells that have no explicit colour.
						if (color.Equals(ref filterEntry.NormalFontColor))
						{
							filterEntry.FontColor = Color.AutoInternal;
						}
						else
						{
							// Resolves the colour step by step. Auto and None become automatic,
							// and a plain ARGB value with no known-colour tag is final. Anything
							// else is converted through the ColorManager and tested again.
							while (true)
							{
								ColorType colorType = color._colorType;
								if (colorType == ColorType.Auto || colorType == ColorType.None)
								{
									filterEntry.FontColor = Color.AutoInternal;
									break;
								}
								if (colorType == ColorType.ARGB && color._knownColor == 0)
								{
									filterEntry.FontColor = color;
									break;
								}
								color = filterEntry.ColorManager.ToArgbColor(filterEntry.Workbook, color);
							}
						}
					}
				}
			}
			// The icon is taken only from an icon-set rule.
			if (executedResult.IconSetRule == null)
			{
				return false;
			}
			filterEntry.Icon = executedResult.Icon;
			return true;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public FilterData GetFilterData(bool sortByText = false, int maxItems = int.MaxValue)
		{
			return GetFilterData((FilterDataOptions)(sortByText ? 7 : 6), maxItems);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static FilterData GetFilterData(Worksheet worksheet, int columnIndex, int row, int row2, int maxItems = int.MaxValue, bool columnDirection = true)
		{
			if (columnDirection)
			{
				return GetFilterData(worksheet, columnIndex, row, row2, false, true, true, false, false, Empty, maxItems);
			}
			return GetFilterData4Row(worksheet, columnIndex, row, row2);
		}

		/// <summary>
		/// Summarises a line of single cells. For each index i, the core collector runs on one
		/// cell: column i, with the parameter named column passed as the row. The first fill, font
		/// colour and icon it reports go into plain hash sets with default equality, not the
		/// FillEqualityComparer the core uses. Each cell's data type counts as one vote. Hidden
		/// rows are not skipped, because no column is passed and hiddenRows stays null.
		/// </summary>
		static private FilterData GetFilterData4Row(Worksheet worksheet, int column, int row, int row2)
		{
			HashSet<Fill> hashFill = new HashSet<Fill>();
			HashSet<Color> hashColor = new HashSet<Color>();
			HashSet<CfIcon> hashIcon = new HashSet<CfIcon>();
			int textCount = 0;
			int datetimeCount = 0;
			int numberCount = 0;
			for (int i = row; i <= row2; i++)
			{
				var filterData = GetFilterData(worksheet, i, column, column, false, false, true, false, false, AutoFilterColumn.Empty, Int32.MaxValue);
				if (filterData._fills.Length != 0)
					hashFill.Add(filterData._fills[0]);
				if (filterData._textColors.Length != 0)
					hashColor.Add(filterData._textColors[0]);
				if (filterData._icons.Length != 0)
					hashIcon.Add(filterData._icons[0]);
				switch (filterData._filterDataType)
				{
					case FilterDataType.Text:
						textCount++;
						break;
					case FilterDataType.Date:
						datetimeCount++;
						break;
					case FilterDataType.Numeric:
						numberCount++;
						break;
				}
			}

			FilterData result = new FilterData();
			if (hashFill.Count > 0)
			{
				var fills = new Fill[hashFill.Count];
				hashFill.CopyTo(fills);
				result._fills = fills;
			}
			if (hashColor.Count > 0)
			{
				var textColors = new Color[hashColor.Count];
				hashColor.CopyTo(textColors);
				result._textColors = textColors;
			}
			if (hashIcon.Count > 0)
			{
				var icons = new CfIcon[hashIcon.Count];
				hashIcon.CopyTo(icons);
				result._icons = icons;
			}
			// Ties go to Text first, then Numeric. Text 2, numeric 3, date 3 gives Numeric; text
			// 3, numeric 3, date 1 gives Text.
			result._filterDataType = textCount >= numberCount ? (textCount >= datetimeCount ? FilterDataType.Text : FilterDataType.Date) : (numberCount >= datetimeCount ? FilterDataType.Numeric : FilterDataType.Date);
			return result;
		}

		/// <summary>
		/// Collects what a filter list needs for one column over rows row..row2: distinct display
		/// texts (or mixed primitive items), dates with their formatters, error texts, and the
		/// distinct fills, font colours and icons. Rows are visited segment by segment between
		/// hidden intervals, then block by block as the column storage groups them. Running cursors
		/// over cell-style, row-style, colour-filter and conditional-format ranges keep every
		/// lookup sequential. All value bookkeeping goes through FilterBuildState.
		/// </summary>
		internal static FilterData GetFilterData(Worksheet worksheet, int columnIndex, int row, int row2, bool excludeStyles, bool detectHidden, bool includeHidden, bool mixSerialValues, bool sortByText, AutoFilterColumn autoFilterColumn, int maxItems)
		{
			FilterBuildState state = default(FilterBuildState);
			state.MixSerialValues = mixSerialValues;
			// A negative row means the whole sheet, rows 0 through _rowCount - 1.
			if (row < 0)
			{
				row = 0;
				row2 = worksheet._rowCount - 1;
			}
			// Frozen rows are kept out of the list unless FilterFrozenRows is set. With SplitRow
			// 3, a request for rows 1..10 becomes 3..10, and one for rows 0..2 returns an empty
			// FilterData.
			if ((worksheet.Behaviors & Behaviors.FilterFrozenRows) == 0 && worksheet._view.FreezePanes)
			{
				int splitRow = worksheet.View.SplitRow;
				if (splitRow != 0)
				{
					if (row2 < splitRow)
					{
						return FilterData.CreateEmpty();
					}
					if (row < splitRow)
					{
						row = splitRow;
					}
				}
			}

			bool isMaximumItems = false;
			// A column other than Empty ties the list to an AutoFilter. The sheet column then
			// comes from the column's offset in the filter range, and columnIndex is ignored.
			// Otherwise columnIndex is the sheet column and autoFilter below is null, because
			// Empty never sets one.
			bool hasColumn = !autoFilterColumn.Equals(Empty);
			int column = hasColumn ? autoFilterColumn._columnIndex + autoFilterColumn._autoFilter._rangeRef.Column : columnIndex;
			Workbook workbook = worksheet._workbook;
			WorkbookSet workbookSet = worksheet._workbookSet;
			state.Language = workbookSet.LanguagePackage;
			ColorManager colorManager = workbookSet._colorManager;
			AutoFilter autoFilter = autoFilterColumn._autoFilter;
			LayoutManager layoutManager = worksheet._layoutManager;
			state.RowVisibility = null;
			IntervalBitmap unfilteredRows = null;
			state.DateFormatOptions = workbook.FormatOptions;
			IntervalBitmap hiddenRows;

			if (includeHidden && !detectHidden)
			{
				// Include-hidden without detection takes hiddenRows from ProcessUnFilterRows with
				// no visibility input; with no column it is null and nothing is skipped. Clearing
				// includeHidden means any segment inside hiddenRows is skipped later.
				hiddenRows = hasColumn ? autoFilter.ProcessUnFilterRows(null, false, out bool ignored) : null;
				includeHidden = false;
			}
			else
			{
				IntervalBitmap visibility;
				bool recombined;
				// When this column's filter is active and the AutoFilter filters by hidden rows,
				// visibility is rebuilt by RecombineVisibility for this column instead of read
				// from the row axis. It is then ORed with the axis hidden bitmap over row..row2,
				// unless the filter's result storage is that same bitmap.
				if (hasColumn && autoFilterColumn._autoFilter.IsHiddenRowFilter() && autoFilterColumn.ActiveFilterIndex != -1)
				{
					IndexBitmap hiddenBitmap = new IndexBitmap();
					autoFilter.RecombineVisibility(hiddenBitmap, autoFilterColumn._columnIndex);
					if (!ReferenceEquals(autoFilter.GetResultStorage(), layoutManager._rowAxis._axisHiddenBitmap))
					{
						hiddenBitmap.Or(layoutManager._rowAxis._axisHiddenBitmap, row, row2);
					}
					visibility = new IntervalBitmap();
					hiddenBitmap.CopyTo(visibility, row, row2);
					recombined = true;
				}
				else
				{
					visibility = layoutManager.GetRowAxisVisibilityAsIntervalBitmap(row, row2, false);
					recombined = false;
				}
				bool hasUnfilteredRows = false;
				// Include-hidden with detection walks hidden rows too, but keeps the visibility in
				// state.RowVisibility, so mixed-mode items can record whether any visible row
				// holds them. When the AutoFilter reports unfiltered rows, they are ORed into that
				// same bitmap in place and hiddenRows becomes null, so every row is walked.
				// Otherwise the visibility bitmap doubles as hiddenRows.
				if (includeHidden)
				{
					unfilteredRows = hasColumn ? autoFilter.ProcessUnFilterRows(null, false, out hasUnfilteredRows) : null;
					if (hasUnfilteredRows)
					{
						state.RowVisibility = visibility;
						state.RowVisibility.Or(unfilteredRows, row, row2);
						hiddenRows = null;
					}
					else
					{
						hiddenRows = state.RowVisibility = visibility;
					}
				}
				else
				{
					// Without includeHidden the AutoFilter may adjust the visibility through
					// ProcessUnFilterRows, and recombined tells it the bitmap was rebuilt above.
					// With no column the sheet visibility is used as is.
					hiddenRows = hasColumn ? autoFilter.ProcessUnFilterRows(visibility, recombined, out hasUnfilteredRows) : visibility;
				}
			}
			// The calculation engine's 1904 setting picks the format options used for numbers and
			// durations in AddNumber and AddTimeSpan.
			state.Uses1904 = workbook._workbookSet._calcEngine._evaluationContext.Date1904;
			SharedStringTable sharedStrings = workbook._sharedStrings;
			Styles styles = workbook._styles;
			WorkbookStyleStorage bookStyles = styles._workbookStyleStorage;
			Fill[] fills = bookStyles._fills._valueLookup;
			WorksheetStyleStorage styleStorage = worksheet._styleStorage;
			// Cell styles of this column are stored as runs of rows. The cursor holds the first
			// run that reaches row or beyond: cellStart..cellEnd with style cellStyle.
			// int.MaxValue in cellStart means no run remains, which keeps every later cellStart <=
			// rowIndex test false.
			IntervalArray<int> cellStyles = styleStorage._cellStyles[column];
			int cellBlock;
			int cellStart;
			int cellEnd;
			int cellStyle;
			if (cellStyles != null)
			{
				if ((cellBlock = cellStyles.NextNonEmptyBlockByIndex(row - 1, out cellStart, out cellEnd, out cellStyle)) == -1)
				{
					cellStart = cellEnd = int.MaxValue;
				}
			}
			else
			{
				// With no cell styles in the column, these sentinels keep the style branches from
				// ever calling into the null cellStyles.
				cellStyle = int.MinValue;
				cellBlock = 0;
				cellStart = cellEnd = int.MaxValue;
			}
			IntervalArray<int> rowStyles = styleStorage._rowStyles;
			bool noRowStyles = rowStyles._elementCount == 0;
			int rowBlock;
			int rowStart;
			int rowEnd;
			int rowStyle;
			// The row-style cursor works the same way over the sheet's row styles; rowBlock -1
			// with int.MaxValue bounds means none apply.
			if (noRowStyles || (rowBlock = rowStyles.NextNonEmptyBlockByIndex(row - 1, out rowStart, out rowEnd, out rowStyle)) == -1)
			{
				rowStyle = int.MinValue;
				rowStart = rowEnd = int.MaxValue;
				rowBlock = -1;
			}
			FormatConditions formatConditions = worksheet._formatConditions;

			// hasConditions and hasColorFilter switch per-row evaluation on. Either can turn off
			// mid-walk once no rule or colour filter covers a remaining row of the column.
			bool hasConditions = formatConditions != null && formatConditions.IsAvailable(true);
			bool hasColorFilter = worksheet.IsColorFilterPluginsAvailable();
			int cfLeft = column;
			int cfRight = column;
			int colorKey = cfLeft;
			StyleData styleData = StyleData.Empty;
			bool isFlattenStyles = workbook._styles.IsFlattenStyles;
			Fill baseFill = Fill.NoFillInternal;
			RTree<long> rTree;
			int cfTop;
			int cfBottom;
			int colorTop;
			int colorBottom;
			if (hasConditions | hasColorFilter)
			{
				// With flattened styles a rule is evaluated on top of a concrete fill. The
				// column's own fill, or the Normal style format's fill, is resolved once here as
				// the fallback for rows whose entry has no fill id.
				if (isFlattenStyles)
				{
					styleStorage.GetCompositeInfo(styles._compositors, -1, column, ref styleData, false);
					if (styleData._fillID >= 0)
					{
						baseFill = fills[styleData._fillID];
					}
					else
					{
						baseFill = bookStyles._normalStyleFormat._fill;
					}
					baseFill.GenerateAutoColors();
					baseFill.ConvertToArgb(workbook);
				}
				if (hasColorFilter)
				{
					colorTop = row;
					colorBottom = row2;
					// colorTop..colorBottom narrows to the rows of this column that the
					// colour-filter plugins cover; the walk moves colorTop forward one covered row
					// at a time.
					worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom);
				}
				else
				{
					colorTop = colorBottom = int.MaxValue;
				}
				rTree = null;
				cfTop = cfBottom = int.MaxValue;
				if (hasConditions)
				{
					rTree = formatConditions._rTree;
					cfTop = row;
					cfBottom = row2;
					// cfTop is shrunk to the first row in row..row2 where a conditional-format
					// range meets this column. If cfLeft > cfRight afterwards, no range does, and
					// conditional formats are switched off entirely.
					rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
					if (cfLeft > cfRight)
					{
						hasConditions = false;
						rTree = null;
						cfTop = cfBottom = int.MaxValue;
					}
				}
			}
			else
			{
				// int.MaxValue tops keep the colorTop <= rowIndex and cfTop <= rowIndex tests
				// false for every row.
				colorTop = colorBottom = int.MaxValue;
				rTree = null;
				cfTop = cfBottom = int.MaxValue;
			}
			styleData = StyleData.Empty;
			// The column-level composite read here supplies the number format, fill and font used
			// for rows with neither a cell style nor a row style.
			styleStorage.GetCompositeInfo(styles._compositors, -1, column, ref styleData, true);
			int numberFormatId = styleData._numberFormatID;
			// int.MinValue means the column sets no number format, so the sheet's default id is
			// used. Ids 0 and int.MinValue then fall back to the General formatter for the
			// workbook set's culture.
			if (numberFormatId == int.MinValue)
			{
				numberFormatId = worksheet.GetSheetNumberFormatId();
			}
			System.Globalization.CultureInfo culture = workbookSet.Culture;

			IFormatter columnFormatter;
			if (numberFormatId != 0 && numberFormatId != int.MinValue)
			{
				columnFormatter = styles.GetFormatter(numberFormatId, culture);
			}
			else
			{
				columnFormatter = Formatter.GetGeneral(culture, workbookSet.LanguagePackage, workbookSet);
			}
			int columnFillId = styleData._fillID;
			bool hasColumnFill = columnFillId != int.MinValue;
			bool addColumnFillOnce = true;
			Fill columnFill;
			// The column fill counts only when it is a real fill. Under flattened styles a fill id
			// equal to the Normal style's, and any no-fill or empty fill, reset columnFillId to
			// int.MinValue, so rows using the column defaults are reported as having no fill.
			if (hasColumnFill)
			{
				if (isFlattenStyles && columnFillId == bookStyles._normalStyleData._fillID)
				{
					hasColumnFill = false;
					columnFill = Fill.NoFillInternal;
					columnFillId = int.MinValue;
				}
				else
				{
					columnFill = fills[columnFillId];
					// Auto colours are generated and the fill converted to ARGB once here, so rows
					// whose fill id equals columnFillId can reuse columnFill without repeating the
					// work.
					columnFill.GenerateAutoColors();
					columnFill.ConvertToArgb(workbook);
					if (columnFill.IsNoFill() || columnFill.IsEmpty())
					{
						hasColumnFill = false;
						columnFill = Fill.NoFillInternal;
						columnFillId = int.MinValue;
					}
				}
			}
			else
			{
				columnFill = Fill.NoFillInternal;
			}
			// Font id 0 or int.MinValue means the column has no font of its own. A colour that is
			// undefined, or equal to the Normal font colour under flattened styles, counts as
			// automatic. Any other colour is converted to ARGB once here.
			bool hasColumnFont = styleData._fontID != 0 && styleData._fontID != int.MinValue;
			Color columnFontColor;
			if (hasColumnFont)
			{
				Font font = bookStyles._fonts._valueLookup[styleData._fontID];
				if (font.IsSet(FontAttributes.Color))
				{
					if (font._color.IsNoDefinedColor() || isFlattenStyles && font._color.Equals(ref bookStyles._normalNamedFont._color))
					{
						columnFontColor = Color.AutoInternal;
					}
					else
					{
						columnFontColor = workbook._workbookSet._colorManager.ToArgbColor(workbook, font._color);
					}
				}
				else
				{
					columnFontColor = Color.AutoInternal;
				}
			}
			else
			{
				columnFontColor = Color.AutoInternal;
			}
			SpreadEvaluationContext context = workbook._workbookSet._calcEngine._evaluationContext;
			// One calculation value is borrowed from the context and reused for every formula or
			// generic cell. nestedValue is created only when a formula result wraps another value.
			GrapeCity.CalcEngine.Value cellValue = context.AllocValue();
			GrapeCity.CalcEngine.Value nestedValue = null;
			// Counters and flags start at zero. CurrentText and CurrentFormatters are overwritten
			// by each Add helper before they are read.
			state.FirstDateFormatter = null;
			state.HasFirstDateFormatter = false;
			state.LogicalCount = 0;
			state.DateTimeCount = 0;
			state.FormattedCount = 0;
			state.HasBlankValue = false;
			state.HasVisibleBlank = false;
			state.ErrorFlags = 0;
			// Dates are grouped by CollectingDateTimeEqualityComparer, and each key collects the
			// set of formatters its cells used.
			state.DateTimeFormatters = new Dictionary<DateTime, HashSet<IFormatter>>(new MultiValuesFilter.CollectingDateTimeEqualityComparer());
			// Text dedup ignores case under the current culture: "Apple" followed by "apple"
			// leaves one entry spelled "Apple".
			StringComparer stringComparer = StringComparer.CurrentCultureIgnoreCase;
			state.UniqueTexts = null;
			state.ExcludedTexts = null;
			state.PrimitiveItems = new DynamicArray<FilterData.PrimitiveItem>(0);
			state.NumericTexts = new DynamicArray<string>(0);
			state.TextItems = state.NumericTexts;
			state.FalseTexts = state.NumericTexts;
			state.TrueTexts = state.NumericTexts;
			state.NumericValues = new DynamicArray<double>(0);
			state.DisplayTextIndex = null;
			// Mixed mode indexes PrimitiveItems by display text. Plain mode keeps the unique texts
			// plus ExcludedTexts, the error texts that later plain texts must not duplicate.
			if (state.MixSerialValues)
			{
				state.DisplayTextIndex = new Dictionary<string, int>(stringComparer);
			}
			else
			{
				state.UniqueTexts = new HashSet<string>(stringComparer);
				state.ExcludedTexts = new HashSet<string>(stringComparer);
			}
			// Fills are deduplicated with the worksheet-aware FillEqualityComparer, while fillList
			// keeps first-seen order. Colours and icons use default equality the same way.
			// hasNoFill and hasAutoColor record rows without a fill or colour, so the end of the
			// method can put one such entry last.
			HashSet<Fill> fillSet = new HashSet<Fill>(new FillEqualityComparer(worksheet));
			DynamicArray<Fill> fillList = new DynamicArray<Fill>(0);
			HashSet<Color> colorSet = new HashSet<Color>();
			DynamicArray<Color> colorList = new DynamicArray<Color>(0);
			bool hasNoFill = false;
			bool hasAutoColor = false;
			HashSet<CfIcon> iconSet = new HashSet<CfIcon>();
			DynamicArray<CfIcon> iconList = new DynamicArray<CfIcon>(0);
			state.HasIconResults = false;
			state.IsErrorFormatAvailable = false;
			// When the view hides zeros, a 0 is listed as a blank; see AddNumber.
			state.HideZeros = !worksheet._view.DisplayZeros;
			// CurrentEntry is the scratch record that GetCompositeFilterDataInternal fills for
			// each row with fill id or fill, font colour and formatter. SetEffectiveFillAndFont
			// adds the icon. The Normal font colour here lets rule colours equal to it read as
			// automatic.
			state.CurrentEntry = new AutoFilter.FilterDataEntry
			{
				Workbook = workbook,
				ColorManager = colorManager,
				NormalFontColor = bookStyles._normalNamedFont._color
			};
			// These two settings decide how numbers convert to dates in AddNumber and how dates
			// convert back to serials in AddDateTime.
			state.ExcelDateTimeCompatible = context.ExcelDateTimeCompatible;
			state.Date1904 = context._date1904;
			// temporaryColumn stands in for a column with no stored data; the jumper is
			// reinitialised for each segment.
			ColumnData temporaryColumn = null;
			ColumnDataJumper jumper = default(ColumnDataJumper);
			ISortOwner sortOwner = hasColumn ? (ISortOwner)autoFilter : worksheet;
			bool inGap;
			int segmentEnd;
			int[] hiddenStarts;
			int[] hiddenEnds;
			int hiddenCount;
			int hiddenIndex;
			bool processSegment;
			// No hidden rows: a single segment covers row..row2 and is always read.
			if (hiddenRows == null)
			{
				inGap = true;
				hiddenEnds = null;
				hiddenStarts = null;
				hiddenCount = 0;
				hiddenIndex = 0;
				segmentEnd = row2;
				processSegment = true;
			}
			else
			{
				hiddenStarts = hiddenRows._startIndexes;
				hiddenEnds = hiddenRows._endIndexes;
				hiddenCount = hiddenRows._elementCount;
				// BinarySearch gives the index of the hidden interval holding row, or the
				// complement of the next one. With hidden intervals [5..7] and [12..12] over rows
				// 0..20, the segments are 0..4, 5..7, 8..11, 12..12 and 13..20. The hidden ones
				// are read only when includeHidden is set.
				hiddenIndex = hiddenRows.BinarySearch(row);
				if (hiddenIndex >= 0)
				{
					inGap = false;
					segmentEnd = Math.Min(hiddenEnds[hiddenIndex], row2);
					processSegment = includeHidden;
				}
				else
				{
					inGap = true;
					hiddenIndex = ~hiddenIndex;
					if (hiddenIndex == hiddenCount)
					{
						segmentEnd = row2;
					}
					else
					{
						segmentEnd = Math.Min(hiddenStarts[hiddenIndex] - 1, row2);
					}
					processSegment = true;
				}
			}

			// Each pass handles one segment and then advances. The loop ends after the segment
			// that reaches row2, or as soon as maxItems is hit.
			while (true)
			{
				if (processSegment)
				{
					// The jumper walks the column storage for rows row..segmentEnd. A column with
					// no storage gets one temporary ColumnData, created once and reused by later
					// segments.
					ColumnData columnData = jumper.Init((WorksheetBase)worksheet, column, column, row, segmentEnd, false, true);
					if (columnData == null)
					{
						if (temporaryColumn == null)
						{
							temporaryColumn = new ColumnData(worksheet, column);
						}
						jumper.AssignTemporary(columnData = temporaryColumn);
					}
					// Each block covers rows firstRow..lastRow of one storage type. For typed
					// arrays, jumper.ArrayIndex is the slot of firstRow, so arrayIndex advances in
					// step with rowIndex.
					while (jumper.MoveNextBlock())
					{
						int firstRow = jumper.RowIndex;
						int lastRow = jumper.RowIndex2;
						switch (jumper.DataType)
						{
							// An empty block is handled in stretches rather than row by row.
							// AddBlank records it once for the whole block, and styles are sampled
							// only where they can change: at cell-style and row-style run starts,
							// and at the next colour-filter or conditional-format row.
							case ColumnData.DataType.Empty:
								{
									int rowIndex = firstRow;
									// Rows marked in unfilteredRows are skipped. The walk starts
									// at the first row that FirstVisibleBlock finds, and a block
									// lying wholly in marked rows leaves the switch without adding
									// anything, not even a blank.
									if (unfilteredRows != null)
									{
										unfilteredRows.FirstVisibleBlock(true, rowIndex, out int visibleStart, out int visibleEnd);
										if (rowIndex != visibleStart)
										{
											if (visibleStart > lastRow)
											{
												break;
											}
											rowIndex = visibleStart;
										}
									}
									AddBlank(firstRow, lastRow, ref state);
									// The stretch loop runs only when styles are collected. With
									// excludeStyles the blank is the block's only effect, and no
									// conditional format is evaluated.
									if (!excludeStyles)
									{
										do
										{
											int nextRow = rowIndex + 1;
											// A cell-style run covers this row, so the composite
											// of cell style and any active row style gives the
											// row's fill, font and formatter. A cursor advances
											// when the row reaches its run's end. If no run starts
											// at the very next row, nextRow jumps to the nearer of
											// the two run starts.
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
												if (cellStart >= nextRow && rowStart >= nextRow)
												{
													nextRow = Math.Min(cellStart, rowStart);
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
												if (rowStart >= nextRow)
												{
													nextRow = Math.Min(cellStart, rowStart);
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
												nextRow = Math.Min(cellStart, rowStart);
											}
											// Colour-filter and conditional-format rows are
											// evaluated one at a time. When the walk reaches
											// colorTop or cfTop, that cursor moves to its next
											// covered row. nextRow is capped at both cursors, so
											// no covered row is jumped over.
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														// With flattened styles the rule runs against the
														// row's own fill, or against baseFill when the entry
														// has no fill id. A matched fill then gets fill id
														// int.MinValue, so the accumulation below takes it
														// as a direct fill instead of looking up an id.
														Fill conditionFill;
														if (!excludeStyles && state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														// Blank cells are evaluated with
														// PrimitiveValue.EMPTY as their value.
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, PrimitiveValue.EMPTY);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, PrimitiveValue.EMPTY);
													}
													if (executedResult.Success)
													{
														// In an empty block only the fill and font colour
														// change; the icon result is not collected.
														SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry);
													}
												}
												if (hasConditions)
												{
													if (hasColorFilter)
													{
														nextRow = Math.Min(nextRow, Math.Min(cfTop, colorTop));
													}
													else
													{
														nextRow = Math.Min(nextRow, cfTop);
													}
												}
												else if (hasColorFilter)
												{
													nextRow = Math.Min(nextRow, colorTop);
												}
											}
											if (!excludeStyles)
											{
												// In this case an id of 0 or below, including
												// int.MinValue, means the entry holds a direct fill.
												// An empty one stands for the column fill, added at
												// most once, or else for no fill. A non-empty one is
												// added itself. A positive id is looked up, reusing
												// the pre-converted columnFill when the ids match.
												if (state.CurrentEntry.FillId <= 0)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															// Once the column fill has entered the set,
															// addColumnFillOnce skips the set lookup for later
															// rows with an empty fill.
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												// An automatic font colour is replaced by the
												// column's font colour when styles are not flattened
												// and the column has a font. Otherwise it is
												// recorded through hasAutoColor.
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											// Step past the row just styled, and past any rows
											// marked in unfilteredRows.
											do
											{
												rowIndex++;
											}
											while (unfilteredRows != null && rowIndex <= lastRow && unfilteredRows.Get(rowIndex));
											// If the next change point lies further ahead, every
											// row up to it shares the column defaults. The column
											// fill (or no fill) and font colour are recorded once
											// and the walk jumps to nextRow. Example: a blank
											// block of rows 10..100 with no style runs and no
											// rules styles row 10, jumps to int.MaxValue and
											// finishes in one pass.
											if (rowIndex < nextRow && rowIndex <= lastRow)
											{
												if (!excludeStyles)
												{
													if (columnFillId == int.MinValue)
													{
														hasNoFill = true;
													}
													else if (fillSet.Add(columnFill))
													{
														fillList.Add(columnFill);
													}
													if (columnFontColor.IsAutoColor())
													{
														hasAutoColor = true;
													}
													else if (colorSet.Add(columnFontColor))
													{
														colorList.Add(columnFontColor);
													}
												}
												rowIndex = nextRow;
											}
										}
										while (rowIndex <= lastRow);
									}
									break;
								}

							// Date cells are stored in the binary form read by
							// DateTime.FromBinary. Every typed case from here on follows one
							// per-row pattern: skip marked rows, resolve the style from the
							// cursors or the column defaults, evaluate covered rows, record fill,
							// colour and icon, add the value, and stop at maxItems.
							case ColumnData.DataType.DateTime:
								{
									long[] ticks = jumper.GetInt64Array();
									int arrayIndex = jumper.ArrayIndex;
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											// Unlike the empty case, each row is styled on its
											// own. The cursors only move forward, as rows are
											// visited in increasing order.
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											DateTime dateTime = DateTime.FromBinary(ticks[arrayIndex]);
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, (object)dateTime);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, (object)dateTime);
													}
													if (executedResult.Success)
													{
														// An icon from an icon-set rule joins iconList once.
														// HasIconResults is set when a row is covered by no
														// evaluation, or when a successful evaluation yields
														// no icon. The end of the method turns that flag
														// into a trailing no-icon entry.
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												// Unlike the empty case, only int.MinValue marks a
												// direct fill here; id 0 is looked up in the fill
												// table like any other id.
												if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											// The date goes to the date bookkeeping with the row's
											// formatter. Dates shown with a date format go into
											// DateTimeFormatters, which the UniqueTexts count
											// below does not include.
											AddDateTime(rowIndex, dateTime, state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												// This break leaves only the row loop.
												// isMaximumItems is checked again after the switch
												// and after the block loop, which ends the whole
												// walk.
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							// All errors of the block are recorded first, one AddError per slot,
							// whether or not the row is marked in unfilteredRows. AddError keeps
							// one flag per error code. The style loop then handles fills and
							// colours only. Icons from error cells are never collected, and
							// HasIconResults is set up front.
							case ColumnData.DataType.Error:
								{
									state.HasIconResults = true;
									byte[] errors = jumper.GetByteArray();
									int arrayIndex = jumper.ArrayIndex;
									int errorIndex = arrayIndex;
									int errorEnd = errorIndex + jumper.Length;
									while (errorIndex < errorEnd)
									{
										// jumper.RowIndex is the block's first row, so each error
										// is reported at its own row.
										AddError(errorIndex - arrayIndex + jumper.RowIndex, (CalcError)errors[errorIndex], ref state);
										errorIndex++;
									}
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														// The error for this row sits at arrayIndex +
														// (rowIndex - firstRow), because arrayIndex is not
														// advanced in this case.
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, (object)(CalcError)errors[arrayIndex + rowIndex - firstRow]);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, (object)(CalcError)errors[arrayIndex + rowIndex - firstRow]);
													}
													if (executedResult.Success && !SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
													{
														state.HasIconResults = true;
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
										}
										rowIndex++;
									}
									break;
								}

							case ColumnData.DataType.Boolean:
								{
									// Logical cells take one byte each: 255 reads as true and any
									// other value as false. As with errors, HasIconResults is set
									// for the whole block and icons are not collected.
									state.HasIconResults = true;
									byte[] logicals = jumper.GetByteArray();
									int arrayIndex = jumper.ArrayIndex;
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											bool logical = logicals[arrayIndex] == 255;
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, (object)logical);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, (object)logical);
													}
													if (executedResult.Success && !SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
													{
														state.HasIconResults = true;
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											// AddLogical formats the value and files its text
											// under TrueTexts or FalseTexts.
											AddLogical(rowIndex, logical, state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							// Single-character cells are stored as chars and enter the list as
							// one-character strings through AddText.
							case ColumnData.DataType.Char:
								{
									int arrayIndex = jumper.ArrayIndex;
									char[] chars = jumper.GetCharArray();
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											char character = chars[arrayIndex];
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, (object)character);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, (object)character);
													}
													if (executedResult.Success)
													{
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											AddText(rowIndex, character.ToString(), state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							case ColumnData.DataType.Object:
								{
									int arrayIndex = jumper.ArrayIndex;
									object[] objects = jumper.GetObjectArray();
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											object cellObject = objects[arrayIndex];
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, cellObject);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, cellObject);
													}
													if (executedResult.Success)
													{
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											// valueFormatter starts as the row's formatter and is
											// replaced by the formatter a FormattedCellValue
											// carries.
											IFormatter valueFormatter = state.CurrentEntry.Formatter;
											IReadonlyPrimitiveValue primitiveValue;
											bool isPrimitive = true;
											// Object cells may wrap a value. A FormattedCellValue
											// supplies its basic value, IReadonlyPrimitiveValue is
											// used as is, and VisualizationData contributes its
											// main value. Anything else is formatted as an object.
											if (cellObject is FormattedCellValue formattedValue)
											{
												primitiveValue = formattedValue.BasicValue;
												valueFormatter = formattedValue.Formatter;
											}
											else if (cellObject is IReadonlyPrimitiveValue readonlyValue)
											{
												primitiveValue = readonlyValue;
											}
											else if (cellObject is VisualizationData visualizationData)
											{
												primitiveValue = visualizationData.MainValue;
											}
											else
											{
												primitiveValue = null;
												isPrimitive = false;
											}
											if (isPrimitive)
											{
												// Unwrapped values are dispatched by type to the
												// same Add helpers the typed blocks use, so an
												// object holding a number is listed like a stored
												// number and an empty one as a one-row blank.
												switch (primitiveValue.ValueType)
												{
													case PrimitiveValueType.Empty:
														AddBlank(rowIndex, rowIndex, ref state);
														break;
													case PrimitiveValueType.Error:
														AddError(rowIndex, primitiveValue.GetError(null), ref state);
														break;
													case PrimitiveValueType.Logical:
														AddLogical(rowIndex, primitiveValue.GetLogical(context, false), valueFormatter, ref state);
														break;
													case PrimitiveValueType.Text:
														AddText(rowIndex, primitiveValue.GetText(context, false), valueFormatter, ref state);
														break;
													case PrimitiveValueType.Number:
														AddNumber(rowIndex, primitiveValue.GetNumber(context, false), valueFormatter, ref state);
														break;
													case PrimitiveValueType.Time:
														AddTimeSpan(rowIndex, primitiveValue.GetTime(context, false), valueFormatter, ref state);
														break;
													case PrimitiveValueType.Date:
														AddDateTime(rowIndex, primitiveValue.GetDate(context, false), valueFormatter, ref state);
														break;
													default:
														AddObject(rowIndex, (object)primitiveValue.GetObject(context, false), valueFormatter, ref state);
														break;
												}
											}
											else
											{
												AddObject(rowIndex, cellObject, valueFormatter, ref state);
											}
											// The limit is checked after each listed row, and a
											// row adds at most one text, so the walk stops as soon
											// as UniqueTexts holds maxItems entries.
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							// String cells hold ids into the workbook's shared string table. The
							// text is fetched before evaluation, so rules see the string itself.
							// As with errors and logicals, icons from string cells are not
							// collected.
							case ColumnData.DataType.String:
								{
									state.HasIconResults = true;
									int arrayIndex = jumper.ArrayIndex;
									int[] stringIds = jumper.GetInt32Array();
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											state.CurrentText = sharedStrings.GetText(stringIds[arrayIndex]);
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, state.CurrentText);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, state.CurrentText);
													}
													if (executedResult.Success && !SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
													{
														state.HasIconResults = true;
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											if (!excludeStyles)
											{
												// From this case on, fill id 0 is recorded directly
												// as no fill instead of being looked up.
												if (state.CurrentEntry.FillId == 0)
												{
													hasNoFill = true;
												}
												else if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											AddText(rowIndex, state.CurrentText, state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							case ColumnData.DataType.Formula:
								{
									// A formula block shares one data entry. Each row's result is
									// computed into the reused cellValue, and both the rules and
									// the value list see that result.
									ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[jumper.EntryIndex];
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											dataEntry.GetValue(context, columnData, rowIndex, cellValue, true);
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, cellValue);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, cellValue);
													}
													if (executedResult.Success)
													{
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == 0)
												{
													hasNoFill = true;
												}
												else if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											IFormatter valueFormatter = state.CurrentEntry.Formatter;
											PrimitiveValue currentValue = cellValue;
											bool resolving = true;
											// The case for value type 15 reads currentValue._obj.
											// Formatted values, read-only primitives and
											// visualization data are unwrapped into nestedValue
											// and the switch runs again, and a FormattedCellValue
											// also replaces the formatter. Any other object is
											// listed from the outer cellValue's object. Types not
											// named fall through to AddNumber.
											while (resolving)
											{
												resolving = false;
												switch (currentValue._valueType)
												{
													case GrapeCity.CalcEngine.ValueType.Number:
														AddNumber(rowIndex, currentValue._number, valueFormatter, ref state);
														break;
													case GrapeCity.CalcEngine.ValueType.Empty:
														AddBlank(rowIndex, rowIndex, ref state);
														break;
													case GrapeCity.CalcEngine.ValueType.Date:
														AddDateTime(rowIndex, currentValue._date, valueFormatter, ref state);
														break;
													case GrapeCity.CalcEngine.ValueType.Error:
														AddError(rowIndex, currentValue._error, ref state);
														break;
													case GrapeCity.CalcEngine.ValueType.Logical:
														AddLogical(rowIndex, currentValue._boolean, valueFormatter, ref state);
														break;
													case GrapeCity.CalcEngine.ValueType.Text:
														AddText(rowIndex, currentValue._text, valueFormatter, ref state);
														break;
													case (GrapeCity.CalcEngine.ValueType)15:
														{
															object innerObject = currentValue._obj;
															if (innerObject is FormattedCellValue formattedValue)
															{
																valueFormatter = formattedValue.Formatter;
																if (nestedValue == null)
																{
																	// nestedValue is separate from cellValue, so
																	// unwrapping does not overwrite the result GetValue
																	// just filled; it is allocated once and reused
																	// across rows.
																	nestedValue = new GrapeCity.CalcEngine.Value();
																}
																currentValue = nestedValue;
																currentValue.SetValue(context, formattedValue.BasicValue);
																resolving = true;
															}
															else if (innerObject is IReadonlyPrimitiveValue readonlyValue)
															{
																if (nestedValue == null)
																{
																	nestedValue = new GrapeCity.CalcEngine.Value();
																}
																currentValue = nestedValue;
																currentValue.SetValue(context, readonlyValue);
																resolving = true;
															}
															else if (innerObject is VisualizationData visualizationData)
															{
																if (nestedValue == null)
																{
																	nestedValue = new GrapeCity.CalcEngine.Value();
																}
																currentValue = nestedValue;
																currentValue.SetValue((object)visualizationData.MainValue, false);
																resolving = true;
															}
															else
															{
																AddObject(rowIndex, ((PrimitiveValue)cellValue)._obj, valueFormatter, ref state);
															}
															break;
														}
													default:
														AddNumber(rowIndex, currentValue._number, valueFormatter, ref state);
														break;
												}
											}
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
									}
									break;
								}

							// Numbers stored as doubles go straight to AddNumber, which decides
							// between the date and number paths.
							case ColumnData.DataType.Double:
								{
									int arrayIndex = jumper.ArrayIndex;
									double[] numbers = jumper.GetDoubleArray();
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											double number = numbers[arrayIndex];
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												// In this case the conditional-format test is also
												// bounded by cfBottom, so a row past the last
												// covered row is not evaluated.
												if (hasConditions && cfTop <= rowIndex && rowIndex <= cfBottom)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, (object)number);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, (object)number);
													}
													if (executedResult.Success)
													{
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == 0)
												{
													hasNoFill = true;
												}
												else if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											AddNumber(rowIndex, number, state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							// Integer cells take the same number path as doubles; AddNumber
							// receives the int widened to double.
							case ColumnData.DataType.Int32:
								{
									int arrayIndex = jumper.ArrayIndex;
									int[] integers = jumper.GetInt32Array();
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											int integer = integers[arrayIndex];
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex && rowIndex <= cfBottom)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, (object)integer);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, (object)integer);
													}
													if (executedResult.Success)
													{
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == 0)
												{
													hasNoFill = true;
												}
												else if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											AddNumber(rowIndex, integer, state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							// Durations are stored as ticks. AddTimeSpan decides by the formatter
							// whether each one is listed as a date or as a number of days.
							case ColumnData.DataType.TimeSpan:
								{
									int arrayIndex = jumper.ArrayIndex;
									long[] spans = jumper.GetInt64Array();
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											TimeSpan timeSpan = new TimeSpan(spans[arrayIndex]);
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, (object)timeSpan);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, (object)timeSpan);
													}
													if (executedResult.Success)
													{
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == 0)
												{
													hasNoFill = true;
												}
												else if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											AddTimeSpan(rowIndex, timeSpan, state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
										arrayIndex++;
									}
									break;
								}

							// Any other storage type is read through ColumnData.GetValue into
							// cellValue, and its number field is listed whatever the value's type.
							default:
								{
									int rowIndex = firstRow;
									while (rowIndex <= lastRow)
									{
										if (unfilteredRows == null || !unfilteredRows.Get(rowIndex))
										{
											if (cellStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, cellStyle, rowStart <= rowIndex ? rowStyle : int.MinValue, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == cellEnd && (cellBlock = cellStyles.NextNonEmptyBlock(cellBlock, out cellStart, out cellEnd, out cellStyle)) == -1)
												{
													cellStart = cellEnd = int.MaxValue;
												}
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else if (rowStart <= rowIndex)
											{
												AutoFilter.GetCompositeFilterDataInternal(workbook, rowIndex, column, int.MinValue, rowStyle, numberFormatId, excludeStyles, ref state.CurrentEntry, sortOwner);
												if (rowIndex == rowEnd && (rowBlock = rowStyles.NextNonEmptyBlock(rowBlock, out rowStart, out rowEnd, out rowStyle)) == -1)
												{
													rowStart = rowEnd = int.MaxValue;
												}
											}
											else
											{
												state.CurrentEntry.FillId = columnFillId;
												state.CurrentEntry.Fill = columnFill;
												state.CurrentEntry.FontColor = columnFontColor;
												state.CurrentEntry.Formatter = columnFormatter;
											}
											columnData.GetValue(context, rowIndex, cellValue, false);
											if (hasColorFilter | hasConditions)
											{
												bool evaluate = false;
												if (hasColorFilter && colorTop <= rowIndex)
												{
													evaluate = true;
													colorTop++;
													if (!worksheet.ShrinkColorFilterBoundary(colorKey, ref colorTop, ref colorBottom))
													{
														hasColorFilter = false;
													}
												}
												if (hasConditions && cfTop <= rowIndex)
												{
													evaluate = true;
													cfTop++;
													rTree.ShrinkBoundary(ref cfLeft, ref cfTop, ref cfRight, ref cfBottom);
													if (cfLeft > cfRight)
													{
														hasConditions = false;
													}
												}
												if (evaluate)
												{
													CfExecutedResult executedResult;
													if (isFlattenStyles)
													{
														Fill conditionFill;
														if (state.CurrentEntry.FillId != int.MinValue)
														{
															state.CurrentEntry.Fill = conditionFill = fills[state.CurrentEntry.FillId];
														}
														else
														{
															conditionFill = baseFill;
														}
														MatchData matchData = MatchData.Create();
														matchData.SetContextCell(worksheet, rowIndex, column);
														executedResult = CfExecutedResult.EmptyInternal;
														executedResult.Format._fill = conditionFill;
														formatConditions.ExecuteInternal(rowIndex, column, ref matchData, ref executedResult, cellValue);
														if (executedResult.Success && executedResult._isMatchedStylishRule && (executedResult.Format._attributes & StyleFormat.ATTR_FILL) != 0)
														{
															executedResult.Format._fillId = int.MinValue;
															executedResult.Format._fill.GenerateAutoColors();
														}
													}
													else
													{
														executedResult = formatConditions.Execute(rowIndex, column, cellValue);
													}
													if (executedResult.Success)
													{
														if (SetEffectiveFillAndFont(ref executedResult, ref state.CurrentEntry))
														{
															if (!excludeStyles && iconSet.Add(state.CurrentEntry.Icon))
															{
																iconList.Add(state.CurrentEntry.Icon);
															}
														}
														else
														{
															state.HasIconResults = true;
														}
													}
												}
												else
												{
													state.HasIconResults = true;
												}
											}
											else
											{
												state.HasIconResults = true;
											}
											if (!excludeStyles)
											{
												if (state.CurrentEntry.FillId == 0)
												{
													hasNoFill = true;
												}
												else if (state.CurrentEntry.FillId == int.MinValue)
												{
													if (state.CurrentEntry.Fill.IsEmpty())
													{
														if (hasColumnFill)
														{
															if (addColumnFillOnce && fillSet.Add(columnFill))
															{
																fillList.Add(columnFill);
																addColumnFillOnce = false;
															}
														}
														else
														{
															hasNoFill = true;
														}
													}
													else if (fillSet.Add(state.CurrentEntry.Fill))
													{
														fillList.Add(state.CurrentEntry.Fill);
														if (state.CurrentEntry.Fill.IsNoFill())
														{
															hasNoFill = true;
														}
													}
												}
												else
												{
													Fill cellFill;
													if (state.CurrentEntry.FillId == columnFillId)
													{
														cellFill = columnFill;
													}
													else
													{
														cellFill = fills[state.CurrentEntry.FillId];
														cellFill.GenerateAutoColors();
														cellFill.ConvertToArgb(workbook);
													}
													if (fillSet.Add(cellFill))
													{
														fillList.Add(cellFill);
													}
												}
												if (state.CurrentEntry.FontColor.IsAutoColor())
												{
													if (!isFlattenStyles & hasColumnFont)
													{
														if (colorSet.Add(columnFontColor))
														{
															colorList.Add(columnFontColor);
														}
													}
													else
													{
														hasAutoColor = true;
													}
												}
												else if (colorSet.Add(state.CurrentEntry.FontColor))
												{
													colorList.Add(state.CurrentEntry.FontColor);
												}
											}
											AddNumber(rowIndex, ((PrimitiveValue)cellValue)._number, state.CurrentEntry.Formatter, ref state);
											if (maxItems != int.MaxValue && state.UniqueTexts.Count >= maxItems)
											{
												isMaximumItems = true;
												break;
											}
										}
										rowIndex++;
									}
									break;
								}
						}
						if (isMaximumItems)
						{
							break;
						}
					}
					if (isMaximumItems)
					{
						break;
					}
				}
				// After the last segment the walk ends. Otherwise the next segment starts right
				// after this one, and both style cursors are repositioned there, since rows in a
				// skipped segment never advanced them.
				if (segmentEnd >= row2)
				{
					break;
				}
				row = segmentEnd + 1;
				if (cellStyles != null)
				{
					if ((cellBlock = cellStyles.NextNonEmptyBlockByIndex(row - 1, out cellStart, out cellEnd, out cellStyle)) == -1)
					{
						cellStart = cellEnd = int.MaxValue;
					}
				}
				if (noRowStyles || (rowBlock = rowStyles.NextNonEmptyBlockByIndex(row - 1, out rowStart, out rowEnd, out rowStyle)) == -1)
				{
					rowStyle = int.MinValue;
					rowStart = rowEnd = int.MaxValue;
				}
				// A gap is followed by the hidden interval at hiddenIndex, which is read only with
				// includeHidden. A hidden interval is followed by the gap up to the next interval
				// or row2. With hiddenRows null the first segment already ends at row2, so the
				// arrays are not reached.
				if (inGap)
				{
					inGap = false;
					segmentEnd = Math.Min(hiddenEnds[hiddenIndex], row2);
					processSegment = includeHidden;
				}
				else
				{
					inGap = true;
					hiddenIndex++;
					if (hiddenIndex == hiddenCount)
					{
						segmentEnd = row2;
					}
					else
					{
						segmentEnd = Math.Min(hiddenStarts[hiddenIndex] - 1, row2);
					}
					processSegment = true;
				}
			}

			// ErrorFlags holds bit 1 << code for each error seen. An error whose text is already
			// listed is dropped, because that text is in the list; the rest are counted so the
			// texts array can hold them. Example: codes 1 and 3 give flags 10. If neither text is
			// listed, code 1 counts first, then remainingErrors = 10 >> 2 = 2 finds code 3, so
			// errorCount is 2.
			int errorCount = 0;
			if (state.ErrorFlags != 0)
			{
				bool checkOtherErrors = true;
				if ((state.ErrorFlags & 2) != 0)
				{
					string valueErrorText = state.Language.GetErrorText((CalcError)1);
					if ((!state.MixSerialValues && state.UniqueTexts.Contains(valueErrorText)) || (state.MixSerialValues && state.DisplayTextIndex.ContainsKey(valueErrorText)))
					{
						state.ErrorFlags &= ~2;
						// If the code-1 error was dropped, the other codes are checked only when a
						// flag remains.
						checkOtherErrors = state.ErrorFlags != 0;
					}
					else
					{
						errorCount = 1;
					}
				}
				if (checkOtherErrors)
				{
					int remainingErrors = state.ErrorFlags >> 2;
					int errorCode = 2;
					do
					{
						if ((remainingErrors & 1) != 0)
						{
							string errorText = state.Language.GetErrorText((CalcError)errorCode);
							// The lookup matches the mode: DisplayTextIndex in mixed mode,
							// UniqueTexts otherwise.
							bool listed = state.MixSerialValues ? state.DisplayTextIndex.ContainsKey(errorText) : state.UniqueTexts.Contains(errorText);
							if (listed)
							{
								state.ErrorFlags &= ~(1 << errorCode);
							}
							else
							{
								errorCount++;
							}
						}
						errorCode++;
						remainingErrors >>= 1;
					}
					while (remainingErrors != 0);
				}
			}
			int primitiveCount = state.PrimitiveItems._size;
			if (!sortByText && primitiveCount > 0 && !state.MixSerialValues)
			{
				Array.Sort(state.PrimitiveItems._innerArray, 0, primitiveCount);
			}
			int position = 0;
			// Sized to the unique texts plus the error texts counted above, less any primitive
			// items; it stays null in mixed mode.
			string[] texts = state.MixSerialValues ? null : new string[state.UniqueTexts.Count + errorCount - primitiveCount];
			if (!state.MixSerialValues)
			{
				// Without sortByText, texts are laid out in groups: numbers ordered by their
				// parallel NumericValues, then plain texts, FALSE texts, the code-1 error, TRUE
				// texts, and the remaining errors by code. Texts b and a with FALSE and TRUE come
				// out as a, b, FALSE, TRUE. With sortByText the groups are copied unsorted and the
				// whole array is sorted once at the end.
				if (state.NumericTexts._size != 0)
				{
					if (!sortByText)
					{
						state.NumericTexts.Sort(state.NumericValues._innerArray, true);
					}
					// position tracks the next free slot as each group is copied in.
					Array.Copy(state.NumericTexts._innerArray, 0, texts, 0, position = state.NumericTexts._size);
				}
				int textSize = state.TextItems._size;
				if (textSize != 0)
				{
					if (!sortByText && textSize > 1)
					{
						state.TextItems.Sort(stringComparer);
					}
					Array.Copy(state.TextItems._innerArray, 0, texts, position, textSize);
					position += textSize;
				}
			}
			FilterData.DateTimeItem[] dateItems = null;
			if (!state.MixSerialValues)
			{
				int falseSize = state.FalseTexts._size;
				if (falseSize != 0)
				{
					if (!sortByText && falseSize > 1)
					{
						state.FalseTexts.Sort(stringComparer);
					}
					Array.Copy(state.FalseTexts._innerArray, 0, texts, position, falseSize);
					position += falseSize;
				}
				if ((state.ErrorFlags & 2) != 0)
				{
					// The code-1 error text sits between the FALSE and TRUE groups.
					texts[position++] = state.Language.GetErrorText((CalcError)1);
				}
				// Shifting by two drops the bits for codes 0 and 1, so bit 0 now stands for code
				// 2, matching nextErrorCode below.
				state.ErrorFlags >>= 2;
				int trueSize = state.TrueTexts._size;
				if (trueSize != 0)
				{
					if (!sortByText && trueSize > 1)
					{
						state.TrueTexts.Sort(stringComparer);
					}
					Array.Copy(state.TrueTexts._innerArray, 0, texts, position, trueSize);
					position += trueSize;
				}
				if (state.ErrorFlags != 0)
				{
					int nextErrorCode = 2;
					do
					{
						if ((state.ErrorFlags & 1) != 0)
						{
							texts[position++] = state.Language.GetErrorText((CalcError)nextErrorCode);
						}
						nextErrorCode++;
						state.ErrorFlags >>= 1;
					}
					while (state.ErrorFlags != 0);
				}
				// sortByText replaces the grouped order with one culture-aware, case-insensitive
				// sort of all texts.
				if (sortByText && !state.MixSerialValues)
				{
					Array.Sort(texts, StringComparer.CurrentCultureIgnoreCase);
				}
				// Dates are kept apart from texts: one item per distinct key with its set of
				// formatters, ordered by DateTimeDescendingComparer.
				int dateCount = state.DateTimeFormatters.Count;
				dateItems = new FilterData.DateTimeItem[dateCount];
				if (dateCount != 0)
				{
					int dateIndex = 0;
					foreach (KeyValuePair<DateTime, HashSet<IFormatter>> keyValuePair in state.DateTimeFormatters)
					{
						FilterData.DateTimeItem dateTimeItem = new FilterData.DateTimeItem(keyValuePair.Key, keyValuePair.Value);
						dateItems[dateIndex++] = dateTimeItem;
					}
					Array.Sort(dateItems, 0, dateCount, DateTimeDescendingComparer.Default);
				}
			}
			else
			{
				// Mixed mode sorts every primitive item with one comparer that is given the
				// workbook's 1904 setting and date compatibility, since numbers, dates and texts
				// share one list.
				Array.Sort(state.PrimitiveItems._innerArray, 0, primitiveCount, new FilterData.PrimitiveItem.MixedSerialValuesComparer(workbook._date1904, workbookSet.CalculationEngine._evaluationContext.ExcelDateTimeCompatible));
			}
			// The no-fill entry goes last. If rows had no fill but NoFill never entered the set,
			// it is appended, but only when some other fill exists, so a column with nothing but
			// no fill returns an empty array. If NoFill was added mid-list, the list is rebuilt
			// with it moved to the end: [red, no fill, blue] becomes [red, blue, no fill].
			int itemCount = fillList._size;
			if (hasNoFill && !fillSet.Contains(Fill.NoFillInternal))
			{
				hasNoFill = false;
				if (itemCount != 0)
				{
					fillList.Add(Fill.NoFillInternal);
					itemCount++;
				}
			}
			Fill[] resultFills;
			if (itemCount > 0)
			{
				Fill[] innerFills = fillList._innerArray;
				int lastFill = itemCount - 1;
				if (hasNoFill && !innerFills[lastFill].IsNoFill())
				{
					resultFills = new Fill[itemCount];
					for (int i = 0; i < itemCount; i++)
					{
						if (innerFills[i].IsNoFill())
						{
							if (i != 0)
							{
								Array.Copy(innerFills, 0, resultFills, 0, i);
							}
							Array.Copy(innerFills, i + 1, resultFills, i, lastFill - i);
							resultFills[lastFill] = Fill.NoFillInternal;
							break;
						}
					}
				}
				else
				{
					// Otherwise the list already ends correctly and is copied as is.
					resultFills = fillList.ToArray();
				}
			}
			else
			{
				resultFills = new Fill[0];
			}
			// Font colours follow the same rule, with the automatic colour in place of no fill.
			itemCount = colorList._size;
			if (hasAutoColor && !colorSet.Contains(Color.AutoInternal))
			{
				hasAutoColor = false;
				if (itemCount != 0)
				{
					colorList.Add(Color.AutoInternal);
					itemCount++;
				}
			}
			Color[] resultColors;
			if (itemCount > 0)
			{
				Color[] innerColors = colorList._innerArray;
				int lastColor = itemCount - 1;
				if (hasAutoColor && !innerColors[lastColor].IsAutoColor())
				{
					resultColors = new Color[itemCount];
					for (int i = 0; i < itemCount; i++)
					{
						if (innerColors[i].IsAutoColor())
						{
							if (i != 0)
							{
								Array.Copy(innerColors, 0, resultColors, 0, i);
							}
							Array.Copy(innerColors, i + 1, resultColors, i, lastColor - i);
							resultColors[lastColor] = Color.AutoInternal;
							break;
						}
					}
				}
				else
				{
					resultColors = colorList.ToArray();
				}
			}
			else
			{
				resultColors = new Color[0];
			}
			// Icons follow it too, with NoIconInternal (icon set 0) last. HasIconResults stands
			// for rows that showed no icon.
			itemCount = iconList._size;
			if (state.HasIconResults && !iconSet.Contains(CfIcon.NoIconInternal))
			{
				state.HasIconResults = false;
				if (itemCount != 0)
				{
					iconList.Add(CfIcon.NoIconInternal);
					itemCount++;
				}
			}
			CfIcon[] resultIcons;
			if (itemCount > 0)
			{
				CfIcon[] innerIcons = iconList._innerArray;
				int lastIcon = itemCount - 1;
				if (state.HasIconResults && innerIcons[lastIcon]._iconSet != 0)
				{
					resultIcons = new CfIcon[itemCount];
					for (int i = 0; i < itemCount; i++)
					{
						if (innerIcons[i]._iconSet == 0)
						{
							if (i != 0)
							{
								Array.Copy(innerIcons, 0, resultIcons, 0, i);
							}
							Array.Copy(innerIcons, i + 1, resultIcons, i, lastIcon - i);
							resultIcons[lastIcon] = CfIcon.NoIconInternal;
							break;
						}
					}
				}
				else
				{
					resultIcons = iconList.ToArray();
				}
			}
			else
			{
				resultIcons = new CfIcon[0];
			}
			int hasDataItemCount = 0;
			// In mixed mode blanks become a real item, labelled with the localized "(blank)" text
			// and marked as having data when a visible row was blank. hasDataItemCount counts the
			// items that any visible row holds.
			if (state.MixSerialValues)
			{
				if (state.HasBlankValue)
				{
					state.PrimitiveItems.Add(FilterData.PrimitiveItem.Blank(workbookSet.Localizer.GetLocalizedText("Filter.Blank", "(blank)"), state.HasVisibleBlank));
				}
				FilterData.PrimitiveItem[] primitiveArray = state.PrimitiveItems._innerArray;
				int itemIndex = 0;
				int primitiveSize = state.PrimitiveItems._size;
				while (itemIndex < primitiveSize)
				{
					if (primitiveArray[itemIndex]._hasData)
					{
						hasDataItemCount++;
					}
					itemIndex++;
				}
			}
			// The data type is a vote. FormattedCount counts texts, LogicalCount counts logicals
			// and values shown as plain numbers, and DateTimeCount counts dates. Ties favour Text,
			// then Numeric.
			return new FilterData
			{
				_blankAvailable = state.HasBlankValue,
				_filterDataType = ((state.FormattedCount >= state.LogicalCount) ? ((state.FormattedCount >= state.DateTimeCount) ? FilterDataType.Text : FilterDataType.Date) : ((state.LogicalCount >= state.DateTimeCount) ? FilterDataType.Numeric : FilterDataType.Date)),
				_isErrorFormatAvailable = state.IsErrorFormatAvailable,
				_texts = (state.MixSerialValues ? null : texts),
				_dateValues = dateItems,
				_dateTimeformatter = state.FirstDateFormatter,
				_fills = resultFills,
				_textColors = resultColors,
				_icons = resultIcons,
				_primitiveItems = state.PrimitiveItems,
				_hasDataItemCount = hasDataItemCount,
				IsMaximumItems = isMaximumItems
			};
		}

		/// <summary>
		/// Reads the filter's row limits from the AutoFilter and maps option flags onto the core's
		/// switches. Styles are excluded when the Styles flag is absent, and DetectHidden counts
		/// only together with IncludeHidden. This column is passed, so the core derives the sheet
		/// column from its offset and uses the AutoFilter's hidden-row logic.
		/// </summary>
		internal FilterData GetFilterData(FilterDataOptions dataOptions, int maxItems)
		{
			int a;
			int b;
			this._autoFilter.GetFilteringRows(out a, out b);
			return GetFilterData(this._autoFilter._container.Worksheet, this._autoFilter._rangeRef.Column, a, b, (dataOptions & FilterDataOptions.Styles) == 0, (dataOptions & FilterDataOptions.IncludeHidden) != 0 && (dataOptions & FilterDataOptions.DetectHidden) != 0, (dataOptions & FilterDataOptions.IncludeHidden) != 0, (dataOptions & FilterDataOptions.MixSerialValues) != 0, (dataOptions & FilterDataOptions.SortByText) != 0, this, maxItems);
		}

		/// <summary>
		/// Scratch state for one GetFilterData call, passed by reference to every Add helper so
		/// they all update one instance; LayoutKind.Auto lets the runtime order the fields.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
		private struct FilterBuildState
		{
			/// <summary>
			/// Set when some row showed no icon; it decides whether a no-icon entry ends the icon
			/// list.
			/// </summary>
			internal bool HasIconResults;
			internal bool HasBlankValue;
			internal bool MixSerialValues;
			/// <summary>
			/// Bitmap of hidden rows read by the Item helpers; a set bit means hidden, and null
			/// means every row counts as visible.
			/// </summary>
			internal IntervalBitmap RowVisibility;
			/// <summary>
			/// Mixed mode: true once a blank is found on a visible row.
			/// </summary>
			internal bool HasVisibleBlank;
			/// <summary>
			/// Mixed mode only: maps display text to its index in PrimitiveItems.
			/// </summary>
			internal Dictionary<string, int> DisplayTextIndex;
			internal DynamicArray<FilterData.PrimitiveItem> PrimitiveItems;
			/// <summary>
			/// Vote count for texts; see the data type chosen at the end.
			/// </summary>
			internal int FormattedCount;
			internal AutoFilter.FilterDataEntry CurrentEntry;
			internal string CurrentText;
			/// <summary>
			/// Plain mode: error texts recorded before any equal plain text, so later equal texts
			/// are dropped.
			/// </summary>
			internal HashSet<string> ExcludedTexts;
			internal HashSet<string> UniqueTexts;
			internal DynamicArray<string> TextItems;
			/// <summary>
			/// Vote count for logicals and values shown as plain numbers.
			/// </summary>
			internal int LogicalCount;
			internal DynamicArray<string> TrueTexts;
			internal DynamicArray<string> FalseTexts;
			internal bool Date1904;
			internal bool ExcelDateTimeCompatible;
			internal int DateTimeCount;
			internal FormatOptions DateFormatOptions;
			/// <summary>
			/// Each distinct date with the formatters its cells used.
			/// </summary>
			internal Dictionary<DateTime, HashSet<IFormatter>> DateTimeFormatters;
			internal HashSet<IFormatter> CurrentFormatters;
			internal bool HasFirstDateFormatter;
			internal IFormatter FirstDateFormatter;
			internal bool HideZeros;
			internal bool Uses1904;
			/// <summary>
			/// NumericTexts and NumericValues are parallel: entry i of both belongs to one value,
			/// and the values order the texts.
			/// </summary>
			internal DynamicArray<string> NumericTexts;
			internal DynamicArray<double> NumericValues;
			internal bool IsErrorFormatAvailable;
			/// <summary>
			/// One bit per error code seen, bit 1 &lt;&lt; code.
			/// </summary>
			internal int ErrorFlags;
			internal LanguagePackage Language;
		}

		/// <summary>
		/// Counts a blank for rows rowIndex..rowIndex2. A blank shows no icon, so HasIconResults is
		/// set. In mixed mode the blank is visible when there is no visibility bitmap or
		/// RowVisibility.ContainsEmpty holds for the range.
		/// </summary>
		private static void AddBlank(int rowIndex, int rowIndex2, ref FilterBuildState state)
		{
			state.HasIconResults = true;
			state.HasBlankValue = true;
			if (state.MixSerialValues)
			{
				if (state.RowVisibility == null || state.RowVisibility.ContainsEmpty(rowIndex, rowIndex2))
				{
					state.HasVisibleBlank = true;
				}
			}
		}
		/// <summary>
		/// Mixed-mode entry, and all the Item helpers share its shape. An empty display text counts
		/// as a blank. A known text gets _hasData when row r is visible, or always when there is no
		/// visibility bitmap. A new text becomes a PrimitiveItem whose _hasData says whether r is
		/// visible. The first value to claim a text fixes the item's type: a number shown as 1 and
		/// a text 1 share one item.
		/// </summary>
		private static void AddTextItem(int r, string displayText, ref FilterBuildState state)
		{
			if (displayText.Length == 0)
			{
				state.HasBlankValue = true;
				if (!state.HasVisibleBlank && (state.RowVisibility == null || !state.RowVisibility.Get(r)))
				{
					state.HasVisibleBlank = true;
					return;
				}
			}
			else if (state.DisplayTextIndex.TryGetValue(displayText, out int value))
			{
				// Once an item has data, later rows leave it alone, and a hidden row never sets
				// it.
				if (state.RowVisibility == null || (!state.PrimitiveItems._innerArray[value]._hasData && !state.RowVisibility.Get(r)))
				{
					state.PrimitiveItems._innerArray[value]._hasData = true;
					return;
				}
			}
			else
			{
				state.DisplayTextIndex.Add(displayText, state.PrimitiveItems._size);
				state.PrimitiveItems.Add(new FilterData.PrimitiveItem(displayText, state.RowVisibility == null || !state.RowVisibility.Get(r)));
			}
		}
		/// <summary>
		/// Counts a text toward the vote and lists its formatted form, trimmed of breakable spaces;
		/// a failed format yields an empty text, which counts as blank. In plain mode a text
		/// starting with # that matches an error recorded in ExcludedTexts is dropped, because the
		/// error itself is listed at the end. Other texts are added once, ignoring case.
		/// </summary>
		private static void AddText(int r, string value, IFormatter formatter, ref FilterBuildState state)
		{
			FormatResult formatResult;
			state.FormattedCount++;
			formatResult = state.CurrentEntry.Formatter.Format(value, default(FormatOptions));
			if (formatResult.Success)
			{
				state.CurrentText = CoreRT.TrimBreakableSpace(formatResult.Text);
			}
			else
			{
				state.CurrentText = "";
			}

			if (state.MixSerialValues)
			{
				AddTextItem(r, state.CurrentText, ref state);
				return;
			}
			if (state.CurrentText.Length == 0)
			{
				state.HasBlankValue = true;
				return;
			}
			if (state.CurrentText[0] != '#' || !state.ExcludedTexts.Contains(state.CurrentText))
			{
				if (state.UniqueTexts.Add(state.CurrentText))
				{
					state.TextItems.Add(state.CurrentText);
				}
			}
		}
		/// <summary>
		/// Works like AddText for any other object, except that it does not count toward the vote.
		/// </summary>
		private static void AddObject(int r, object value, IFormatter formatter, ref FilterBuildState state)
		{
			FormatResult formatResult = state.CurrentEntry.Formatter.Format(value, default(FormatOptions));
			if (formatResult.Success)
			{
				state.CurrentText = CoreRT.TrimBreakableSpace(formatResult.Text);
			}
			else
			{
				state.CurrentText = "";
			}

			if (state.MixSerialValues)
			{
				AddTextItem(r, state.CurrentText, ref state);
				return;
			}
			if (state.CurrentText.Length == 0)
			{
				state.HasBlankValue = true;
				return;
			}
			if (state.CurrentText[0] != '#' || !state.ExcludedTexts.Contains(state.CurrentText))
			{
				if (state.UniqueTexts.Add(state.CurrentText))
				{
					state.TextItems.Add(state.CurrentText);
				}
			}
		}
		/// <summary>
		/// Mixed-mode counterpart of AddTextItem that stores the boolean with its text.
		/// </summary>
		private static void AddLogicalItem(int r, bool logical, string displayText, ref FilterBuildState state)
		{
			if (displayText.Length == 0)
			{
				state.HasBlankValue = true;
				if (!state.HasVisibleBlank && (state.RowVisibility == null || !state.RowVisibility.Get(r)))
				{
					state.HasVisibleBlank = true;
					return;
				}
			}
			else if (state.DisplayTextIndex.TryGetValue(displayText, out int value))
			{
				if (state.RowVisibility == null || (!state.PrimitiveItems._innerArray[value]._hasData && !state.RowVisibility.Get(r)))
				{
					state.PrimitiveItems._innerArray[value]._hasData = true;
					return;
				}
			}
			else
			{
				state.DisplayTextIndex.Add(displayText, state.PrimitiveItems._size);
				state.PrimitiveItems.Add(new FilterData.PrimitiveItem(logical, displayText, state.RowVisibility == null || !state.RowVisibility.Get(r)));
			}
		}
		/// <summary>
		/// Counts toward LogicalCount and lists the formatted true or false text in TrueTexts or
		/// FalseTexts, which the result places on either side of the code-1 error. An empty text
		/// counts as blank, and a text matching a recorded error is dropped.
		/// </summary>
		private static void AddLogical(int r, bool boolValue, IFormatter formatter, ref FilterBuildState state)
		{
			state.LogicalCount++;
			if (boolValue)
			{
				state.CurrentText = CoreRT.TrimBreakableSpace(formatter.Format(true, default(FormatOptions)).Text);
				if (state.MixSerialValues)
				{
					AddLogicalItem(r, true, state.CurrentText, ref state);
					return;
				}

				if (state.CurrentText.Length == 0)
				{
					state.HasBlankValue = true;
					return;
				}
				if ((state.CurrentText[0] == '#' && state.ExcludedTexts.Contains(state.CurrentText)))
				{
					return;
				}
				if (state.UniqueTexts.Add(state.CurrentText))
				{
					state.TrueTexts.Add(state.CurrentText);
				}
				return;
			}
			else
			{
				state.CurrentText = CoreRT.TrimBreakableSpace(formatter.Format(false, default(FormatOptions)).Text);
				if (state.MixSerialValues)
				{
					AddLogicalItem(r, false, state.CurrentText, ref state);
					return;
				}
				if (state.CurrentText.Length == 0)
				{
					state.HasBlankValue = true;
					return;
				}
				if (state.CurrentText[0] != '#' || !state.ExcludedTexts.Contains(state.CurrentText))
				{
					if (state.UniqueTexts.Add(state.CurrentText))
					{
						state.FalseTexts.Add(state.CurrentText);
					}
				}
			}
		}
		private static void AddNumberItem(int r, double number, string displayText, ref FilterBuildState state)
		{
			if (displayText.Length == 0)
			{
				state.HasBlankValue = true;
				if (!state.HasVisibleBlank && (state.RowVisibility == null || !state.RowVisibility.Get(r)))
				{
					state.HasVisibleBlank = true;
					return;
				}
			}
			else if (state.DisplayTextIndex.TryGetValue(displayText, out int value))
			{
				if (state.RowVisibility == null || (!state.PrimitiveItems._innerArray[value]._hasData && !state.RowVisibility.Get(r)))
				{
					state.PrimitiveItems._innerArray[value]._hasData = true;
					return;
				}
			}
			else
			{
				state.DisplayTextIndex.Add(displayText, state.PrimitiveItems._size);
				state.PrimitiveItems.Add(new FilterData.PrimitiveItem(number, displayText, state.RowVisibility == null || !state.RowVisibility.Get(r)));
			}
		}
		/// <summary>
		/// A number shown with a date format that converts to a date under the 1904 and
		/// compatibility settings counts as a date and is grouped under it with its formatter. Any
		/// other number counts toward LogicalCount and is listed by its formatted text, with its
		/// value kept for ordering.
		/// </summary>
		private static void AddNumber(int r, double dblValue, IFormatter formatter, ref FilterBuildState state)
		{
			DateTime dateTime;
			if (formatter.ContainsDateFormat() && CalcHelper.TryToDate(dblValue, state.Date1904, state.ExcelDateTimeCompatible, out dateTime))
			{
				state.DateTimeCount++;
				if (state.MixSerialValues)
				{
					state.CurrentText = CoreRT.TrimBreakableSpace(formatter.Format(dblValue, state.DateFormatOptions).Text);
					AddDateTimeItem(r, dateTime, state.CurrentText, ref state);
					return;
				}
				if (state.DateTimeFormatters.TryGetValue(dateTime, out state.CurrentFormatters))
				{
					// Values below 1.0 have their formatter wrapped in DateNumberFormatter: 0.5 is
					// wrapped and 1.5 is not.
					if (dblValue < 1.0)
					{
						state.CurrentFormatters.Add(new FilterData.DateNumberFormatter(formatter));
					}
					else
					{
						state.CurrentFormatters.Add(formatter);
					}
				}
				else
				{
					state.CurrentFormatters = new HashSet<IFormatter>();
					if (dblValue < 1.0)
					{
						state.CurrentFormatters.Add(new FilterData.DateNumberFormatter(formatter));
					}
					else
					{
						state.CurrentFormatters.Add(formatter);
					}
					state.DateTimeFormatters.Add(dateTime, state.CurrentFormatters);
				}
				// The first date formatter seen becomes the result's _dateTimeformatter.
				if (!state.HasFirstDateFormatter)
				{
					state.HasFirstDateFormatter = true;
					state.FirstDateFormatter = formatter;
					return;
				}
			}
			else
			{
				// With zeros hidden a 0 counts as blank. This test comes after the date test, so a
				// zero shown with a date format still takes the date path if it converts.
				if (state.HideZeros && dblValue == 0.0)
				{
					state.HasBlankValue = true;
					return;
				}
				state.LogicalCount++;
				// Formatting uses the 1904 date system when the workbook does.
				FormatResult formatResult = formatter.Format(dblValue, state.Uses1904 ? FormatOptions.Date1904 : FormatOptions.None);
				if (formatResult._success)
				{
					state.CurrentText = CoreRT.TrimBreakableSpace(formatResult.Text);
					if (state.MixSerialValues)
					{
						AddNumberItem(r, dblValue, state.CurrentText, ref state);
						return;
					}
					if (state.CurrentText.Length == 0)
					{
						state.HasBlankValue = true;
						if (state.MixSerialValues && (state.RowVisibility == null || !state.RowVisibility.Get(r)))
						{
							state.HasVisibleBlank = true;
							return;
						}
					}
					else if ((state.CurrentText[0] != '#' || !state.ExcludedTexts.Contains(state.CurrentText)) && state.UniqueTexts.Add(state.CurrentText))
					{
						state.NumericTexts.Add(state.CurrentText);
						state.NumericValues.Add(dblValue);
						return;
					}
				}
				else
				{
					// A number the formatter cannot render is not listed; the result reports this
					// through _isErrorFormatAvailable.
					state.IsErrorFormatAvailable = true;
				}
			}
		}
		private static void AddErrorItem(int r, CalcError error, string displayText, ref FilterBuildState state)
		{
			if (displayText.Length == 0)
			{
				state.HasBlankValue = true;
				if (!state.HasVisibleBlank && (state.RowVisibility == null || !state.RowVisibility.Get(r)))
				{
					state.HasVisibleBlank = true;
					return;
				}
			}
			else if (state.DisplayTextIndex.TryGetValue(displayText, out int value))
			{
				if (state.RowVisibility == null || (!state.PrimitiveItems._innerArray[value]._hasData && !state.RowVisibility.Get(r)))
				{
					state.PrimitiveItems._innerArray[value]._hasData = true;
					return;
				}
			}
			else
			{
				state.DisplayTextIndex.Add(displayText, state.PrimitiveItems._size);
				state.PrimitiveItems.Add(new FilterData.PrimitiveItem(error, displayText, state.RowVisibility == null || !state.RowVisibility.Get(r)));
			}
		}
		/// <summary>
		/// Each error code is recorded once, as bit 1 &lt;&lt; code in ErrorFlags, so code 3 sets 8
		/// and a repeat does nothing. In plain mode its text joins ExcludedTexts unless already
		/// listed, so later equal plain texts are dropped and only the error entry appears. Mixed
		/// mode lists it as an item at once.
		/// </summary>
		private static void AddError(int r, CalcError error, ref FilterBuildState state)
		{
			int flag = 1 << (int)error;
			if ((state.ErrorFlags & flag) == 0)
			{
				state.ErrorFlags |= flag;
				state.CurrentText = state.Language.GetErrorText(error);
				if (state.MixSerialValues)
				{
					AddErrorItem(r, error, state.CurrentText, ref state);
					return;
				}
				if (!state.UniqueTexts.Contains(state.CurrentText))
				{
					state.ExcludedTexts.Add(state.CurrentText);
				}
			}
		}
		private static void AddDateTimeItem(int r, DateTime dt, string displayText, ref FilterBuildState state)
		{
			if (displayText.Length == 0)
			{
				state.HasBlankValue = true;
				if (!state.HasVisibleBlank && (state.RowVisibility == null || !state.RowVisibility.Get(r)))
				{
					state.HasVisibleBlank = true;
					return;
				}
			}
			else if (state.DisplayTextIndex.TryGetValue(displayText, out int value))
			{
				if (state.RowVisibility == null || (!state.PrimitiveItems._innerArray[value]._hasData && !state.RowVisibility.Get(r)))
				{
					state.PrimitiveItems._innerArray[value]._hasData = true;
					return;
				}
			}
			else
			{
				state.DisplayTextIndex.Add(displayText, state.PrimitiveItems._size);
				state.PrimitiveItems.Add(new FilterData.PrimitiveItem(dt, displayText, state.RowVisibility == null || !state.RowVisibility.Get(r)));
			}
		}

		/// <summary>
		/// A date shown with a date or date-general format joins the date groups, keyed by value,
		/// with each formatter used. Shown any other way, it counts toward LogicalCount and is
		/// listed as formatted text, with its serial number kept for ordering.
		/// </summary>
		private static void AddDateTime(int r, DateTime dt, IFormatter formatter, ref FilterBuildState state)
		{
			if (formatter.IsDateGeneral() || formatter.ContainsDateFormat())
			{
				state.DateTimeCount++;
				if (state.MixSerialValues)
				{
					state.CurrentText = CoreRT.TrimBreakableSpace(formatter.Format(dt, state.DateFormatOptions).Text);
					AddDateTimeItem(r, dt, state.CurrentText, ref state);
					return;
				}

				if (state.DateTimeFormatters.TryGetValue(dt, out state.CurrentFormatters))
				{
					state.CurrentFormatters.Add(formatter);
				}
				else
				{
					state.CurrentFormatters = new HashSet<IFormatter>();
					state.CurrentFormatters.Add(formatter);
					state.DateTimeFormatters.Add(dt, state.CurrentFormatters);
				}
				if (!state.HasFirstDateFormatter)
				{
					state.HasFirstDateFormatter = true;
					state.FirstDateFormatter = formatter;
					return;
				}
			}
			else
			{
				state.LogicalCount++;
				state.CurrentText = CoreRT.TrimBreakableSpace(formatter.Format(dt, state.DateFormatOptions).Text);
				if (state.MixSerialValues)
				{
					AddDateTimeItem(r, dt, state.CurrentText, ref state);
					return;
				}
				if (state.CurrentText.Length == 0)
				{
					state.HasBlankValue = true;
					return;
				}
				if (state.CurrentText[0] != '#' || !state.ExcludedTexts.Contains(state.CurrentText))
				{
					if (state.UniqueTexts.Add(state.CurrentText))
					{
						state.NumericTexts.Add(state.CurrentText);
						state.NumericValues.Add(CalcHelper.ToNumber(dt.Ticks, state.ExcelDateTimeCompatible));
					}
				}
			}
		}
		private static void AddTimeSpanItem(int r, TimeSpan ts, string displayText, ref FilterBuildState state)
		{
			if (displayText.Length == 0)
			{
				state.HasBlankValue = true;
				if (!state.HasVisibleBlank && (state.RowVisibility == null || !state.RowVisibility.Get(r)))
				{
					state.HasVisibleBlank = true;
					return;
				}
			}
			else if (state.DisplayTextIndex.TryGetValue(displayText, out int value))
			{
				if (state.RowVisibility == null || (!state.PrimitiveItems._innerArray[value]._hasData && !state.RowVisibility.Get(r)))
				{
					state.PrimitiveItems._innerArray[value]._hasData = true;
					return;
				}
			}
			else
			{
				state.DisplayTextIndex.Add(displayText, state.PrimitiveItems._size);
				state.PrimitiveItems.Add(new FilterData.PrimitiveItem(ts, displayText, state.RowVisibility == null || !state.RowVisibility.Get(r)));
			}
		}
		/// <summary>
		/// Under a date format a duration is turned into a DateTime by adding a fixed tick offset
		/// and grouped like any date. Otherwise it counts as a number, formatted with the row's
		/// formatter and ordered by total days, so 36 hours orders as 1.5.
		/// </summary>
		private static void AddTimeSpan(int r, TimeSpan tsValue, IFormatter formatter, ref FilterBuildState state)
		{
			if (formatter.ContainsDateFormat())
			{
				state.DateTimeCount++;

				DateTime dt = new DateTime(tsValue.Ticks + 599264352000000000L);
				if (state.MixSerialValues)
				{
					state.CurrentText = CoreRT.TrimBreakableSpace(formatter.Format(dt, state.DateFormatOptions).Text);
					if (state.MixSerialValues)
					{
						AddDateTimeItem(r, dt, state.CurrentText, ref state);
						return;
					}
					if (state.CurrentText.Length == 0)
					{
						state.HasBlankValue = true;
						return;
					}
					if ((state.CurrentText[0] != '#' || !state.ExcludedTexts.Contains(state.CurrentText)) && state.UniqueTexts.Add(state.CurrentText))
					{
						state.PrimitiveItems.Add(new FilterData.PrimitiveItem(dt, state.CurrentText, state.RowVisibility == null || !state.RowVisibility.Get(r)));
						return;
					}
				}
				else
				{
					if (state.DateTimeFormatters.TryGetValue(dt, out state.CurrentFormatters))
					{
						state.CurrentFormatters.Add(formatter);
					}
					else
					{
						state.CurrentFormatters = new HashSet<IFormatter>();
						state.CurrentFormatters.Add(formatter);
						state.DateTimeFormatters.Add(dt, state.CurrentFormatters);
					}
					if (!state.HasFirstDateFormatter)
					{
						state.HasFirstDateFormatter = true;
						state.FirstDateFormatter = formatter;
						return;
					}
				}
			}
			else
			{
				state.LogicalCount++;
				state.CurrentText = CoreRT.TrimBreakableSpace(state.CurrentEntry.Formatter.Format(tsValue, state.Uses1904 ? FormatOptions.Date1904 : FormatOptions.None).Text);
				if (state.MixSerialValues)
				{
					AddTimeSpanItem(r, tsValue, state.CurrentText, ref state);
					return;
				}
				if (state.CurrentText.Length == 0)
				{
					state.HasBlankValue = true;
					return;
				}
				if (state.CurrentText[0] != '#' || !state.ExcludedTexts.Contains(state.CurrentText))
				{
					if (state.UniqueTexts.Add(state.CurrentText))
					{
						state.NumericTexts.Add(state.CurrentText);
						state.NumericValues.Add(tsValue.TotalDays);
					}
				}
			}
		}
	}
}
