/*
 * Turns a series' bound worksheet dimensions into the arrays a chart draws. Numeric and string
 * dimensions live in _dataDimensions. ProcessData, keyed on the series layout, runs
 * ProcessDataCore to fill the cached categories, values, display order (_indexes) and count; Add
 * and the removal paths call ResetCache so the next ProcessData rebuilds them. Layout-specific
 * passes build box-whisker groups, histogram bins or per-category sums, sunburst category trees,
 * tree-map order and waterfall running totals. Readers such as Values, GetCategoryValue and the
 * interface members read only these caches, so they reflect the last processed layout.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Data
{
	partial class ChartData : INumericValues, IAxisDataSource, INumberDataSource
	{
		/// <summary>
		/// Sentinel meaning no layout has been processed. ResetCache restores it and ProcessData
		/// compares against it, so any real layout triggers a rebuild.
		/// </summary>
		private const SeriesLayout UNSPECIFIED = (SeriesLayout)(-1);
		/// <summary>
		/// Corner-as-root sunburst data is collapsed to this many category levels per point.
		/// </summary>
		internal const int SUNBURST_LVL_COUNT_WHEN_USING_CORNER_AS_ROOT = 2;

		/// <summary>
		/// Holds the numeric and string dimensions; lookups by type return the first match in
		/// insertion order.
		/// </summary>
		private DynamicArray<ExternalVariable> _dataDimensions = new DynamicArray<ExternalVariable>(0);
		/// <summary>
		/// Caps PaintingDataPointCount and the histogram bin count.
		/// </summary>
		internal const int MAX_DATAPOINT_COUNT = 1000;
		internal uint _id;
		private int _count;
		/// <summary>
		/// Maps display position to source point index; null means identity order.
		/// </summary>
		private int[] _indexes;
		/// <summary>
		/// Sunburst map from a flattened (point, level) slot, point * levelCount + level, to a
		/// category index.
		/// </summary>
		private int[] _categoryIndexes;
		/// <summary>
		/// Category texts. After multi-level sunburst processing they are flattened with the same
		/// point * levelCount + level layout.
		/// </summary>
		private string[] _categories;
		/// <summary>
		/// Set when the category reference evaluates to a single reference error; lookups then
		/// yield an empty string instead of index + 1.
		/// </summary>
		private bool _isCategoriesReferenceError;
		/// <summary>
		/// Source values in sheet order. After histogram processing this is a one-element array
		/// holding the bin width.
		/// </summary>
		private double[] _values;
		/// <summary>
		/// Values in display order, filled lazily by Values or directly by histogram and waterfall
		/// processing.
		/// </summary>
		private double[] _processedValues;
		/// <summary>
		/// Box-whisker values per unique category, each sorted ascending, indexed in _categories
		/// order.
		/// </summary>
		private double[][] _categorizedValueSet;
		private ChartObjectEx _chartObj;
		/// <summary>
		/// Layout the caches were built for.
		/// </summary>
		private SeriesLayout _seriesLayout = UNSPECIFIED;
		/// <summary>
		/// Histogram range after clamping to the kept underflow and overflow limits, read through
		/// Min and Max.
		/// </summary>
		private double _min;
		private double _max;

		internal virtual bool CanExport { get { return true; } }
		
		internal bool UseCornerAsRoot { get; private set; }

		/// <summary>
		/// True only when a category dimension exists and reports several levels.
		/// </summary>
		internal bool IsMultiLevels
		{
			get
			{
				StringDimension catDim = GetDimension(StringDimensionType.Category);
				return catDim == null ? false : catDim.IsMultipleLevels;
			}
		}

		internal int PaintingDataPointCount
		{
			// e.g. Count 1500 paints 1000 points.
			get { return Math.Min(MAX_DATAPOINT_COUNT, Count); }
		}

		public ChartData(ChartObjectEx chartObj, uint id) : this()
		{
			_chartObj = chartObj;
			_id = id;
		}

		private protected ChartData()
		{
		}

		public void SetCategoryType(ChartObject chartObject, CategoryType type) { }

		public bool Hidden { get { return false; } }

		int IAxisDataSource.Count { get { return CategoryCount; } }

		internal ChartObjectEx ChartObject { get { return _chartObj; } }

		/// <summary>
		/// Builds a detached copy with the same id and no chart object. Each numeric or string
		/// dimension is either duplicated or cloned with true; other dimension kinds are not
		/// copied, and the copy's caches start unprocessed.
		/// </summary>
		public virtual ChartData Clone(SeriesEx seriesEx, bool duplicate = false)
		{
			ChartData dataPointInfo = new ChartData(null, _id);
			int length = _dataDimensions._size;
			for (int i = 0; i < length; i++)
			{
				ExternalVariable dataDim = _dataDimensions._innerArray[i];
				if (dataDim is NumericDimension)
				{
					dataPointInfo.Add(duplicate ? ((NumericDimension)dataDim).Duplicate() : ((NumericDimension)dataDim).Clone(true));
					continue;
				}
				if (dataDim is StringDimension)
				{
					dataPointInfo.Add(duplicate ? ((StringDimension)dataDim).Duplicate() : ((StringDimension)dataDim).Clone(true));
					continue;
				}
			}
			return dataPointInfo;
		}

		internal void DumpData(ChartData other)
		{
			// Requires other to hold dimensions of the same kinds in the same order, since they
			// are paired by position.
			int length = _dataDimensions._size;
			for (int i = 0; i < length; i++)
			{
				// 計算グラフと同期するので、Cloneのように新規に作成せず、セルをコピーしたものに入れ替える。
				ExternalVariable dataDim = _dataDimensions._innerArray[i];
				if (dataDim is NumericDimension)
				{
					NumericDimension newDim = other._dataDimensions._innerArray[i] as NumericDimension;
					((NumericDimension)dataDim).DumpData(newDim);
					continue;
				}
				if (dataDim is StringDimension)
				{
					StringDimension newDim = other._dataDimensions._innerArray[i] as StringDimension;
					((StringDimension)dataDim).DumpData(newDim);
					continue;
				}
			}

			// The cached arrays are assigned by reference, so both instances share them
			// afterwards.
			other._count = _count;
			other._indexes = _indexes;
			other._categoryIndexes = _categoryIndexes;
			other._categories = _categories;
			other._isCategoriesReferenceError = _isCategoriesReferenceError;
			other._values = _values;
			other._processedValues = _processedValues;
			other._categorizedValueSet = _categorizedValueSet;
			other._seriesLayout = _seriesLayout;
			other.ProcessedCategoryLevelCount = ProcessedCategoryLevelCount;
			other.CategoryLevelCount = CategoryLevelCount;
			other.UseCornerAsRoot = UseCornerAsRoot;
		}

		internal bool ResetCache()
		{
			// Returns true only when a cache existed, so callers can tell whether anything was
			// invalidated. _categoryIndexes and _isCategoriesReferenceError are left as they are.
			if (_seriesLayout != UNSPECIFIED)
			{
				_seriesLayout = UNSPECIFIED;
				_processedValues = null;
				_categorizedValueSet = null;
				_values = null;
				_categories = null;
				_indexes = null;
				_count = 0;
				return true;
			}
			return false;
		}

		public int Count
		{
			get { return _count; }
			protected set { _count = value; }
		}

		internal double[] GetCategorizedValues(int index)
		{
			// Filled only by box-whisker processing; index follows _categories.
			return _categorizedValueSet[index];
		}

		internal double CalculateSum()
		{
			// Prefers the cached display-order array. Otherwise it sums Values one entry at a
			// time, where a NaN entry makes the total NaN.
			double[] values = _processedValues;
			if (values != null)
			{
				return CalcHelper.Sum(values);
			}
			else
			{
				double sum = 0;
				for (int index = 0, count = this.Count; index < count; index++)
				{
					sum += GetDoubleValue(index);
				}
				return sum;
			}
		}

		internal double GetHistogramValue(int index)
		{
			// Translates the index through _indexes before reading Values.
			return GetDoubleValue(GetSourceDataPointIndex(index));
		}

		public double GetDoubleValue(int index)
		{
			double[] values = Values;
			// Missing data or an index past the end reads as NaN rather than throwing; a negative
			// index still throws.
			return values == null || index >= values.Length ? double.NaN : values[index];
		}

		public NumberValue GetValue(int index)
		{
			return new NumberValue(GetDoubleValue(index), index);
		}

		public int GetSourceDataPointIndex(int index)
		{
			int[] indexes = _indexes;
			// Indexes past the map fall back to identity.
			return indexes == null || index >= indexes.Length ? index : indexes[index];
		}

		public int GetPositiveValueCount(int dataPointIndex)
		{
			// Counts positive raw values at positions 0 through dataPointIndex inclusive, e.g. {3,
			// -1, 2} with index 2 gives 2. An index at or beyond the array length throws.
			double[] originValues = _values;
			if (originValues == null) return 0;

			int plusValueCount = 0;
			for (int i = 0; i <= dataPointIndex; i++)
			{
				if (originValues[i] > 0d) { plusValueCount++; }
			}
			return plusValueCount;
		}

		/// <value>データポイントを表示されている順に並び替え直した値</value>
		public double[] Values
		{
			// With _indexes, entry i is _values[_indexes[i]] for each i below Count, e.g. _values
			// {5, 1, 3} and _indexes {1, 2, 0} give {1, 3, 5}. Without a map the cache aliases
			// _values. The result stays cached until ResetCache.
			get
			{
				double[] processedValues = _processedValues;
				if (processedValues == null)
				{
					int[] indexes = _indexes;
					if (indexes != null)
					{
						int dataCount = Count;
						double[] originValues = _values;
						double[] sortedValues = new double[dataCount];
						for (int i = 0; i < dataCount; i++)
						{
							sortedValues[i] = originValues[indexes[i]];
						}
						return _processedValues = sortedValues;
					}
					else
					{
						return _processedValues = _values;
					}
				}
				else
				{
					return processedValues;
				}
			}
		}

		public double GetOriginValue(int index)
		{
			// Reads the same element as Values but straight from _values, so an out-of-range index
			// throws instead of returning NaN.
			if (_indexes != null)
				return _values[_indexes[index]];
			return _values[index];
		}

		public double GetRawValue(int index)
		{
			return _values[index];
		}

		public int CategoryCount
		{
			get
			{
				// Precedence is box-whisker groups, then category texts, then the value count. For
				// sunburst the text count is the flattened length, points times levels.
				if (_categorizedValueSet != null)
				{
					return _categorizedValueSet.Length;
				}
				else if (_categories != null)
				{
					return _categories.Length;
				}
				else
				{
					double[] values = Values;
					return values != null ? values.Length : 0;
				}
			}
		}

		public object GetCategoryValue(int index)
		{
			string value;
			// e.g. index 0 with no categories yields the integer 1.
			return TryGetCategoryValue(index, out value) ? value : (index + 1);
		}

		internal string GetCategoryValue(int index, int level)
		{
			int processedLevelCount = ProcessedCategoryLevelCount;
			bool isMultiLevels = IsMultiLevels;
			string value;
			TryGetCategoryValue(index, level, processedLevelCount, out value);
			// Fallbacks apply when no text is stored. With corner root, a NaN or infinite point
			// shows its 1-based number at level 0, a finite point shows it at the last processed
			// level, and other levels get null. Without multiple levels the number appears at
			// every level, while multi-level data keeps null.
			if (UseCornerAsRoot && value == null)
			{
				if (CoreRT.IsInfinityOrNaN(_values[index]))
				{
					return level == 0 ? (index + 1).ToString() : null;
				}
				else
				{
					return level != processedLevelCount - 1 ? null : (index + 1).ToString();
				}
			}
			else if (value == null &&!isMultiLevels)
			{
				return (index + 1).ToString();
			}
			else
			{
				return value;
			}
		}

		internal bool TryGetCategoryValue(int index, int level, int levelCount, out string value)
		{
			string[] categories = _categories;
			if (categories != null)
			{
				// e.g. levelCount 2, index 3 and level 1 read entry 7.
				index = levelCount * index + level;
				if (index < categories.Length)
				{
					value = categories[index];
					return true;
				}
			}
			else if (_isCategoriesReferenceError)
			{
				value = "";
				return true;
			}
			value = null;
			return false;
		}

		internal bool TryGetCategoryValue(int index, out string value)
		{
			string[] categories = _categories;
			if (categories != null)
			{
				if (index < categories.Length)
				{
					value = categories[index];
					return true;
				}
			}
			else if (_isCategoriesReferenceError)
			{
				value = "";
				return true;
			}
			value = null;
			return false;
		}
		
		internal int GetSourceValueCount()
		{
			// Throws when _values is null.
			return _values.Length;
		}

		internal void ProcessData(SeriesEx series)
		{
			SeriesLayout seriesLayout = series.SeriesLayout;
			// Rebuilds only when the layout differs from the cached one.
			if (_seriesLayout != seriesLayout)
			{
				_seriesLayout = seriesLayout;
				ProcessDataCore(series);
			}
		}

		private bool GetSingleLineValues(SeriesEx series)
		{
			// True only for Histogram.
			SeriesLayout seriesLayout = series.SeriesLayout;
			if (seriesLayout == SeriesLayout.Histogram)
			{
				return true;
			}
			return false;
		}

		internal string GetOriginCategory(int level, int index)
		{
			StringDimension catData = GetDimension(StringDimensionType.Category);
			return catData != null ? GetOriginCategory(catData, level, index) : null;
		}
		
		private string GetOriginCategory(StringDimension catData, int level, int index)
		{
			if (catData == null) return null;

			// Row direction stores levels on rows and points across columns, so the indexer
			// arguments swap.
			FormulaDirection direction = catData.Direction;
			return direction != FormulaDirection.Row
				? catData[index, level].Text
				: catData[level, index].Text;
		}

		protected virtual void ProcessDataCore(SeriesEx series)
		{
			// Fills categories first, then values for the layout, then hides the series when
			// nothing is left to draw. The order matters because several value branches replace
			// _categories.
			StringDimension catDimension = GetDimension(StringDimensionType.Category);
			SeriesLayout seriesLayout = series.SeriesLayout;
			if (catDimension == null)
			{
				_categories = null; // カテゴリは index + 1
				_isCategoriesReferenceError = false;
			}
			else
			{
				StringValue[] catValues = catDimension.Values;
				// A lone reference-error cell marks the whole category range as an error.
				_isCategoriesReferenceError = catValues != null && catValues.Length == 1
					&& catValues[0].IsReferenceError();

				if (catValues == null || catValues.Length == 0 || _isCategoriesReferenceError)
				{
					_categories = null; // カテゴリは index + 1
				}
				else
				{
					FormulaDirection catDirection = catDimension.Direction;
					// With Row direction, categories run across columns. Box-whisker, funnel and
					// waterfall take the last row; other layouts take the first.
					if (catDirection == FormulaDirection.Row)
					{
						int categoryCount = catDimension.ColumnCount;
						int row;
						switch (seriesLayout)
						{
							case SeriesLayout.BoxWhisker:
							case SeriesLayout.Funnel:
							case SeriesLayout.Waterfall:
								row = catDimension.RowCount - 1;
								break;
							default:
								row = 0;
								break;
						}
						string[] categories = new string[categoryCount];
						for (int i = 0; i < categoryCount; i++)
						{
							categories[i] = catDimension[row, i].Text;
						}
						_categories = categories;
					}
					else
					{
						// Column direction has points running down rows, and the same three
						// layouts take the last column.
						int categoryCount = catDimension.RowCount;
						int column;
						switch (seriesLayout)
						{
							case SeriesLayout.BoxWhisker:
							case SeriesLayout.Funnel:
							case SeriesLayout.Waterfall:
								column = catDimension.ColumnCount - 1;
								break;
							default:
								column = 0;
								break;
						}
						string[] categories = new string[categoryCount];
						for (int i = 0; i < categoryCount; i++)
						{
							categories[i] = catDimension[i, column].Text;
						}
						_categories = categories;
					}
					_isCategoriesReferenceError = false;
				}
			}
			
			// Bubble layouts read the Size dimension, and every branch below expects the dimension
			// to exist.
			NumericDimension valueData = GetDimension(GetValueDimensionType(seriesLayout));

			switch (seriesLayout)
			{
				case SeriesLayout.BoxWhisker:
					// Replaces _categories with the unique keys. Without categories the single
					// group is stored under the empty key.
					var categorizedValueSet = ProcessBoxWhiskerData(valueData.Values, _categories, out _categories);
					if (categorizedValueSet != null)
					{
						this._count = categorizedValueSet.Count;
						int categoryCount = categorizedValueSet.Count;
						_categorizedValueSet = new double[categoryCount][];
						for (int i = 0; i < categoryCount; i++)
						{
							_categorizedValueSet[i] = categorizedValueSet[_categories == null ? "" : _categories[i].ToString()];
						}
					}
					else
					{
						_count = 0;
						_categorizedValueSet = null;
					}
					break;
				case SeriesLayout.Histogram:
					// Bar heights go into _processedValues, the display order into _indexes and
					// the bin width into a one-element _values.
					this._processedValues = ProcessHistogramData(series.Layout?.Binning, valueData.Values, ref _categories,
						_chartObj.HasParetoLine(series), out var binWidth, out this._indexes);
					if (_processedValues != null)
					{
						_count = _processedValues.Length;
						_values = new[] { binWidth };
					}
					else
					{
						_count = 0;
						_values = null;
					}
					break;
				case SeriesLayout.Sunburst:
					ProcessSunburstData(valueData, catDimension);
					break;
				case SeriesLayout.TreeMap:
					SortPositiveValues(valueData);
					break;
				case SeriesLayout.Waterfall:
					// _values keeps the raw deltas while _processedValues holds the running
					// totals.
					this._processedValues = ProcessWaterfallData(series, this._values = valueData.Values);
					this._count = _processedValues.Length;
					break;
				default:
					if ((_values = valueData.Values) == null)
					{
						_count = 0;
					}
					else
					{
						_count = _values.Length;
					}
					break;
			}

			series.Hidden = _count == 0;
		}

		internal int GetSourceCategoryIndex(int index, int level)
		{
			// Returns the index unchanged without a sunburst map, and -1 for slots past its end;
			// the slot math matches TryGetCategoryValue.
			int[] indexes = _categoryIndexes;
			if (indexes == null)
			{
				return index;
			}

			int levelCount = ProcessedCategoryLevelCount;
			index = levelCount * index + level;
			if (index < indexes.Length)
			{
				return indexes[index];
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Processes data for sunburst charts.
		/// </summary>
		private void ProcessSunburstData(NumericDimension valueData, StringDimension catData)
		{
			// Missing values or an erroneous category reference empties every sunburst field.
			double[] values = valueData.Values;
			if (values == null || _isCategoriesReferenceError)
			{
				_count = 0;
				_indexes = null;
				_values = null;
				ProcessedCategoryLevelCount = 0;
				_categoryIndexes = null;
				return;
			}
			
			int valueCount = values.Length;
			StringValue[] catValues = catData == null ? null : catData.Values;
			bool isCatDimEmpty = catValues != null && catValues.Length == 0;
			bool nocatDim = catData == null | isCatDimEmpty;
			int levelCount;
			FormulaDirection catDir;
			if (!nocatDim && !isCatDimEmpty)
			{
				catDir = catData.Direction;
				// Row direction has one level per row. A range with no levels still counts as one
				// unlabeled level.
				levelCount = catDir == FormulaDirection.Row ? catData.RowCount : catData.ColumnCount;
				if (levelCount == 0)
				{
					nocatDim = true;
					levelCount = 1;
				}
			}
			else
			{
				levelCount = 1;
				catDir = FormulaDirection.Row;
			}

			var valueSortingComparer = new IndirectAscendingComparer<double>(values);
			bool isMultiLevels = catData != null && catData.IsMultipleLevels;
			double[] processedValues = null;
			// Needs a category dimension; the result is kept both in the property and the local.
			bool useCornerAsRoot =
				UseCornerAsRoot = catData != null && ShouldUseCornerAsRoot(values, catData.IsMultipleLevels);
			CategoryLevelCount = levelCount;
			
			// Flat path, taken without corner root and without multi-level categories. Points keep
			// their category texts and are ordered by ascending value, e.g. values {4, 1, 3} give
			// _indexes {1, 2, 0}.
			if (!useCornerAsRoot 
				&& (catData == null | isCatDimEmpty || !isMultiLevels))
			{
				if (nocatDim)
				{
					_categories = null;
				}

				_categoryIndexes = null;
				ProcessedCategoryLevelCount = levelCount;

				if (valueCount != 0)
				{
					// Value以外のindex指定がないので
					int[] indexes = ArrayHelper.Generate(valueCount);
					Array.Sort<int>(indexes, valueSortingComparer);
					_indexes = indexes;
				}

				_count = valueCount;
				_values = values;
				return;
			}

			int categoryCount;
			if (nocatDim)
			{
				categoryCount = valueCount;
			}
			else
			{
				// Points beyond either the values or the category range are ignored.
				categoryCount = Math.Min(valueCount,
					catDir == FormulaDirection.Row ? catData.ColumnCount : catData.RowCount);
			}

			int catCapacity = categoryCount * levelCount;
			string[] catValuesBuff = new string[catCapacity];

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				bool isEmptyFirstLevelCategory = true;
				// The first point cannot repeat a previous one, and corner-root data is never
				// counted as repeated.
				bool isDuplicatedCategory = pointIndex > 0 && !useCornerAsRoot;

				for (int level = 0; level < levelCount; level++)
				{
					string catVal = GetOriginCategory(catData, level, pointIndex);
					if (isEmptyFirstLevelCategory && !string.IsNullOrEmpty(catVal))
					{
						isEmptyFirstLevelCategory = false;
					}

					// Above the last level, a point repeats when its text is null or equals the
					// previous point's; at the last level it must be null. E.g. rows ("A", "x")
					// then ("A", null) mark the second row as a repeat.
					if (level < levelCount - 1)
						isDuplicatedCategory =
							isDuplicatedCategory && (catVal == null ||
							                         catVal == GetOriginCategory(catData, level, pointIndex - 1));
					else
						isDuplicatedCategory = isDuplicatedCategory && catVal == null;

					catValuesBuff[pointIndex * levelCount + level] = catVal;
				}

				// Since | binds tighter than &&, this reads isMultiLevels && categories present &&
				// (empty first level | repeated).
				if (isMultiLevels && (!nocatDim && !isCatDimEmpty) && isEmptyFirstLevelCategory | isDuplicatedCategory)
				{
					if (processedValues == null)
					{
						// Copies on first write, so the dimension's own array is not altered by
						// the zeroing below.
						processedValues = ArrayHelper.Clone<double>(values);
						values = processedValues;
					}

					// Repeated or unlabeled points keep negative and NaN values but lose positive
					// ones.
					if (values[pointIndex] > 0)
						values[pointIndex] = 0d;
				}
			}

			int[] categoryIndexMap = null;
			// Collapses each point to two slots, taken from its second-to-last and last original
			// levels.
			if (useCornerAsRoot)
			{
				int end = levelCount - 1;
				int processedLevelCount = SUNBURST_LVL_COUNT_WHEN_USING_CORNER_AS_ROOT;
				int ppCatCapacity = categoryCount * processedLevelCount;
				string[] ppCatValues = new string[ppCatCapacity];
				int ncnt = 0;
				if (!isMultiLevels)
					categoryIndexMap = new int[ppCatCapacity];
				bool metNaN = false;
				for (int i = 0; i < categoryCount; i++)
				{
					int start = Math.Max(0, end - 1);
					// For a single level, a NaN or infinite point takes slot 0 and the next index
					// in the map.
					if (CoreRT.IsInfinityOrNaN(values[i]))
					{
						metNaN = true;
						if (isMultiLevels)
						{
							string catVal = catValuesBuff[i * levelCount + start];
							ppCatValues[i * processedLevelCount] = catVal;
							ppCatValues[i * processedLevelCount + 1] = catValuesBuff[i * levelCount + end];
						}
						else
						{
							ppCatValues[i * processedLevelCount] = catValuesBuff[i];
							categoryIndexMap[i * processedLevelCount] = ncnt++;
						}
					}
					else
					{
						// A finite point takes slot 1. For a single level it also gets the next
						// index and inherits slot 0's index from the previous point, e.g. values
						// {NaN, 5, 6} map to {0, 0, 0, 1, 0, 2}.
						ppCatValues[i * processedLevelCount + 1] = catValuesBuff[i * levelCount + end];
						if (isMultiLevels)
						{
							// In multi-level data, slot 0 is filled only before the first NaN
							// point is met.
							if (!metNaN)
							{
								ppCatValues[i * processedLevelCount] = catValuesBuff[i * levelCount + start];
								ppCatValues[i * processedLevelCount + 1] = catValuesBuff[i * levelCount + end];
							}
						}
						else
						{
							categoryIndexMap[i * processedLevelCount + 1] = ncnt++;
							if (i > 0)
							{
								categoryIndexMap[i * processedLevelCount] = categoryIndexMap[(i - 1) * processedLevelCount];
							}
						}
					}
				}

				levelCount = processedLevelCount;
				catValuesBuff = ppCatValues;
				catCapacity = ppCatCapacity;
			}
			
			// Must be set before ProcessSunburstSegments, which reads categories through
			// GetCategoryValue.
			ProcessedCategoryLevelCount = levelCount;
			_categories = catValuesBuff;
			_values = values;

			// The root spans every point, and the recursion splits it level by level.
			CategoryTreeNode root = new CategoryTreeNode(0, categoryCount - 1, null, 0);
			ProcessSunburstSegments(catData, root, values, levelCount, 0);

			if (categoryIndexMap == null)
			{
				// The tree supplies the map when single-level corner-root processing did not build
				// one.
				categoryIndexMap = root.GetCategoryIndexes(catCapacity, ProcessedCategoryLevelCount);
			}

			// Sums are computed before sorting, and _indexes come from the sorted tree.
			root.CalculateSum(values);
			root.Sort();

			_count = values.Length;
			_indexes = root.GetSortedIndexes();
			// The count is capped to the points that have both a value and a category.
			_count = Math.Min(valueCount, categoryCount);
			_categoryIndexes = categoryIndexMap;
		}

		private bool ShouldUseCornerAsRoot(double[] values, bool isMultiLevels)
		{
			// Returns true when a NaN or infinite value is followed later by a finite one.
			// Multi-level data is checked only from the first value: {NaN, 5} gives true and {5,
			// NaN, 3} gives false, while single-level data gives true for both.
			for (int i = 0, count = values.Length; i < count; i++)
			{
				if (CoreRT.IsInfinityOrNaN(values[i]))
				{
					for (int j = i + 1; j < count; j++)
					{
						if (!CoreRT.IsInfinityOrNaN(values[j]))
						{
							return true;
						}
					}
					return false;
				}

				if (isMultiLevels)
				{
					break;
				}
			}
			return false;
		}

		private void ProcessSunburstSegments(StringDimension catData, CategoryTreeNode root, double[] values,
			int levelCount, int level)
		{
			// The recursion ends past the last level.
			if (level == levelCount) return;

			int start = root.Start;
			int end = root.End;
			bool isLastLevel = level == levelCount - 1;
			// Leaves need no running segment; other levels start one at the first point.
			CategoryTreeNode currentSegment =
				isLastLevel ? null : new CategoryTreeNode(start, start, GetCategoryValue(start, level), level);

			for (int i = start; i <= end; i++)
			{
				if (isLastLevel)
				{
					// At the last level each point becomes one leaf carrying its source index and
					// value.
					root.Add(new CategoryTreeNode(i, i, GetCategoryValue(i, level), level) { Index = i, Value = values[i] });
					continue;
				}

				// Runs of mergeable points grow the current segment. A break closes the segment,
				// recurses into its points at the next level and starts a new one.
				if (i == start || CanMergeWithPrevious(currentSegment.Start, level, i))
					currentSegment.End = i;
				else
				{
					// カテゴリが切り替わった
					root.Add(currentSegment);
					// 下のレベルへ
					ProcessSunburstSegments(catData, currentSegment, values, levelCount, level + 1);
					// カテゴリ更新
					currentSegment = new CategoryTreeNode(i, i, GetCategoryValue(i, level), level);
				}

				// The final segment is closed here because the loop meets no later break.
				if (i == end)
				{
					root.Add(currentSegment);
					// 下のレベルへ
					ProcessSunburstSegments(catData, currentSegment, values, levelCount, level + 1);
				}
			}
		}

		internal bool CanMergeWithPrevious(int startSegmentIndex, int level, int index)
		{
			// Leaves and segment starts do not merge. Non-empty text merges only when it equals
			// the previous point's text. Empty text merges when the previous point or the segment
			// start has text, and defers to the next level when both are null; e.g. level-0 texts
			// "A" then "" merge.
			int processedLevelCount = ProcessedCategoryLevelCount;
			bool isLeaf = processedLevelCount == 1 || level == processedLevelCount - 1;

			if (index == startSegmentIndex || isLeaf) return false;
			string catValue = GetCategoryValue(index, level);
			string prevCatValue = GetCategoryValue(index - 1, level);
			string segmentCatValue = GetCategoryValue(startSegmentIndex, level);
			if (string.IsNullOrEmpty(catValue))
			{
				if (segmentCatValue == null && prevCatValue == null)
				{
					return CanMergeWithPrevious(startSegmentIndex, level + 1, index);
				}
				else
				{
					return prevCatValue != null || segmentCatValue != null;
				}
			}
			else
			{
				return catValue == prevCatValue;
			}
		}

		/// <summary>
		/// Effective flow limits of the last histogram; NaN when that flow bin is unused.
		/// </summary>
		internal double Overflow { get; private set; }

		internal double Underflow { get; private set; }

		internal double Min => this._min;

		internal double Max => this._max;

		private void GetHistogramParameters(double[] values, out double min, out double max, out double mean,
			out double stDev, out int numCount)
		{
			// Skips NaN, so min and max stay at the double extremes when every value is NaN.
			// Standard deviation uses the sample form sqrt((n·Σx² − (Σx)²)/(n(n−1))), clamped at
			// zero. E.g. {1, 2, 3} gives sum 6, Σx² 14 and (42 − 36)/6 = 1, so stDev 1 and mean 2.
			// It is NaN with fewer than two values, all values equal, or an overflowing sum.
			double sum = 0, sumSq = 0;
			min = double.MaxValue;
			max = double.MinValue;
			numCount = 0;
			for (int index = 0, count = values.Length; index < count; index++)
			{
				double v = values[index];
				if (!double.IsNaN(v))
				{
					sum += v;
					sumSq += v * v;

					if (min > v) min = v;
					if (max < v) max = v;

					numCount++;
				}
			}

			if (CoreRT.IsInfinityOrNaN(sum))
			{
				mean = double.NaN;
				stDev = double.NaN;
			}
			else
			{
				mean = numCount > 0 ? sum / numCount : double.NaN;
				if (numCount > 1 && min < max && !CoreRT.IsInfinityOrNaN(sumSq))
					stDev = Math.Sqrt(Math.Max(0, (numCount * sumSq - sum * sum) / (numCount * (numCount - 1d))));
				else stDev = double.NaN;
			}
		}

		/// <summary>
		/// Calculates the histogram bins, or the sums per category when no binning is given.
		/// </summary>
		private double[] ProcessHistogramData(Binning binning, double[] values, ref string[] categories,
			bool hasParetoLine, out double binWidth, out int[] sortedIndexes)
		{
			sortedIndexes = null;
			// Empty input yields no bins and a NaN width.
			if (values == null || values.Length == 0)
			{
				binWidth = double.NaN;
				return null;
			}

			if (binning == null)
			{
				// Without binning, values are summed per distinct category, with null as the empty
				// key, in first-seen order over the shorter of the two arrays. Negative sums are
				// dropped and zero sums moved to the end: categories {A, B, A, C} with {1, 0, 2,
				// -1} give {A: 3, B: 0}.
				List<double> binnedValues;
				List<string> uniqueCategories;
				var indexMap = new Dictionary<string, int>();
				int catCount = categories == null ? 0 : categories.Length;
				if (catCount == 0)
				{
					binnedValues = null;
					uniqueCategories = null;
				}
				else
				{
					binnedValues = new List<double>();
					uniqueCategories = new List<string>();

					string key;
					int catCount2 = Math.Min(catCount, values.Length);
					for (int i = 0; i < catCount2; i++)
					{
						key = categories[i];
						if (key == null) key = "";
						if (indexMap.TryGetValue(key, out var gindex))
						{
							binnedValues[gindex] += values[i];
						}
						else
						{
							gindex = indexMap.Count;
							indexMap.Add(key, gindex);
							binnedValues.Add(values[i]);
							uniqueCategories.Add(key);
						}
					}

					catCount = uniqueCategories.Count;
				}

				int zeroCount = 0;
				// Walking backwards means removals and tail appends never shift a position still
				// to be visited.
				for (int i = catCount - 1; i >= 0; i--)
				{
					double val = binnedValues[i];
					if (val < 0)
					{
						binnedValues.RemoveAt(i);
						uniqueCategories.RemoveAt(i);
					}
					else if (val == 0)
					{
						string gcat = uniqueCategories[i];
						uniqueCategories.RemoveAt(i);
						uniqueCategories.Add(gcat);
						binnedValues.RemoveAt(i);
						binnedValues.Add(0);
						zeroCount++;
					}
				}

				binWidth = 1;
				// Without categories the axis gets one empty label.
				categories = uniqueCategories != null ? uniqueCategories.ToArray() : new[] { "" };

				if (binnedValues != null)
				{
					values = binnedValues.ToArray();
					catCount = values.Length;

					int len = catCount - zeroCount;
					// Pareto order covers only the non-zero sums, since the zeros are already
					// last.
					if (hasParetoLine)
                    {
						sortedIndexes = ArrayHelper.GetSortedIndexes(values, len, false, false);
					}

					return values;
				}
				else
				{
					// binnedValues == null (例外的なケース)
					return new[] { CalcHelper.Sum(values) };
				}
			}

			int binCount = binning.BinCount;
			int stOverflow = 0;
			int valuesCount = values.Length;

			// Binningのために必要な情報
			bool statCalcNeeded = false;
			int n = 0;
			double min = double.NaN, max = double.NaN, mean = double.NaN, stdev = double.NaN;
			double overflow = binning.Overflow, underflow = binning.Underflow;
			bool hasOverflow = !double.IsNaN(overflow), hasUnderflow = !double.IsNaN(underflow);

			// Automatic flow limits sit three standard deviations from the mean, e.g. mean 10 and
			// deviation 2 give 4 and 16.
			if (((hasOverflow && binning.IsAutoOverflow)) ||
				((hasUnderflow && binning.IsAutoUnderflow)))
			{
				statCalcNeeded = true;
				GetHistogramParameters(values, out min, out max, out mean, out stdev, out n);
				if (binning.IsAutoOverflow)
				{
					overflow = mean + 3 * stdev;
				}

				if (binning.IsAutoUnderflow)
				{
					underflow = mean - 3 * stdev;
				}
			}

			binWidth = binning.BinSize;

			// Without a bin size, the width comes from the fixed bin count or, when that count is
			// zero, from the data.
			if (double.IsNaN(binWidth))
			{
				if (binCount != 0)
				{
					CalcHelper.MinMax(values, out min, out max);

					// A flow limit is kept only when it cuts into the data range. A kept underflow
					// shifts the regular bins right by one through stOverflow.
					if (hasUnderflow)
					{
						if (min < underflow && underflow <= max)
						{
							min = underflow;
							stOverflow = 1;
						}
						else
						{
							hasUnderflow = false;
						}
					}

					if (hasOverflow)
					{
						if (max > overflow && overflow >= min)
						{
							max = overflow;
						}
						else
						{
							hasOverflow = false;
						}
					}

					// Each kept flow bin takes one of the requested bins: 5 bins over [0, 20] with
					// limits 4 and 16 leave 3 regions of width 4.
					int binRegionCount = binCount - (hasUnderflow ? hasOverflow ? 2 : 1 : hasOverflow ? 1 : 0);
					binWidth = binRegionCount > 0
						? (max - min) / binRegionCount
						: (binRegionCount == 0 ? max - min : double.NaN);
				}
				else
				{
					// Automatic sizing needs at least two values.
					if (valuesCount > 1)
					{
						if (!statCalcNeeded)
						{
							GetHistogramParameters(values, out min, out max, out mean, out stdev, out n);
						}

						double valMin = min,
							valMax = max; // hasUnderflowが後で書き換えられるため、実際の最小値・最大値を残しておく。

						if (hasUnderflow)
						{
							if (min < underflow && underflow <= max)
							{
								min = underflow;
								stOverflow = 1;
							}
							else
							{
								hasUnderflow = false;
							}
						}

						if (hasOverflow)
						{
							if (max > overflow && overflow >= min)
							{
								max = overflow;
							}
							else
							{
								hasOverflow = false;
							}
						}

						double range = max - min;
						// A zero range leaves one regular bin plus any flow bin that still holds
						// data.
						if (range == 0)
						{
							binCount = 1;
							if (hasOverflow && valMax > max)
								binCount++;
							if (hasUnderflow && valMin < min)
								binCount++;
							if (binCount == 1)
							{
								if (double.IsNaN(min) || min > double.MaxValue) return null;
								binWidth = min + 5;
							}
							else
							{
								binWidth = 1d / binCount;
							}
						}
						else // if min != max
						{
							if (min > max || CoreRT.IsInfinityOrNaN(stdev))
								return null;
							
							// scott's choice based on standard deviation
							binWidth = 3.49 * stdev * Math.Pow(n, -1.0 / 3);

							// The range spans the flow limits when they are kept.
							range = (hasOverflow ? overflow : max) - (hasUnderflow ? underflow : min);

							// 何桁目が無用なのか
							binCount = (int)Math.Ceiling(range / binWidth);
							// Precision grows one decimal place at a time until the rounded width
							// produces at least as many bins as the unrounded one.
							int decimalPlaces = 0;
							double roundedBinWidth = MathOptimizer.RoundUpOrDown(binWidth, decimalPlaces, true);
							while ((int)Math.Ceiling(range / roundedBinWidth) < binCount)
							{
								decimalPlaces++;
								roundedBinWidth = MathOptimizer.RoundUpOrDown(binWidth, decimalPlaces, true);
							}

							binWidth = roundedBinWidth;

							// When the regular bins end exactly on the clamped maximum, one more
							// bin is added.
							double newMax = (hasUnderflow ? Math.Max(min, underflow) : min) + binCount * binWidth;
							if (newMax == (hasOverflow ? Math.Min(overflow, max) : max))
							{
								binCount++;
							}
							
							// Flow bins are added on top of the regular ones.
							binCount = binCount + (hasUnderflow ? hasOverflow ? 2 : 1 : hasOverflow ? 1 : 0);

							if (hasUnderflow)
							{
								stOverflow = 1;
							}
						} // end of if/else min == max
					} // endif valuesCount > 1
					else
					{
						// A single value gets one bin.
						min = max = values[0];
						if (double.IsNaN(min) || min > double.MaxValue) return null;
						binWidth = min + 5;
						binCount = 1;
					}
				} // end of if/else binCount == 0
			} // end of if double.IsNaN(binWidth)
			else
			{
				// With a given width, binCount first counts the kept flow bins and then adds the
				// regular ones: data [0, 10] with underflow 2 and width 2 gives 1 + ceil(8 / 2) =
				// 5.
				double roundedBinWidth = binWidth;
				CalcHelper.MinMax(values, out min, out max);

				if (hasUnderflow)
				{
					if (min < underflow && underflow <= max)
					{
						binCount = 1;
						min = underflow;
						stOverflow = 1;
					}
					else
					{
						binCount = 0;
						hasUnderflow = false;
					}
				}

				if (hasOverflow)
				{
					if (max > overflow && overflow >= min)
					{
						binCount++;
						max = overflow;
					}
					else
					{
						hasOverflow = false;
					}
				}

				double range = max - min;
				double dbinNum = range / roundedBinWidth;
				dbinNum = binCount + (max == min ? 1 : Math.Ceiling(dbinNum));
				// When the bin count would overflow an int and no flow bin is kept, an underflow
				// bin at the minimum is forced and the count becomes 1.
				if (dbinNum > int.MaxValue)
				{
					if (binCount == 0)
					{
						underflow = min;
						hasUnderflow = true;
						binCount = 1;
					}
				}
				else
				{
					binCount = double.IsNaN(dbinNum) ? 0 : (int)dbinNum;
				}
			}

			binCount = Math.Min(binCount, MAX_DATAPOINT_COUNT);
			double[] calculated;
			if (valuesCount > 1)
			{
				calculated = new double[binCount];
				// Without any regular bins, values between the flow limits are not counted.
				bool isDividable = binCount > stOverflow + (hasOverflow ? 1 : 0);

				for (int i = 0; i < valuesCount; i++)
				{
					double val = values[i];

					if (double.IsNaN(val))
					{
						continue;
					}

					// The underflow bin 0 includes its limit; values above overflow go to the last
					// bin.
					if (hasUnderflow && val <= underflow)
					{
						calculated[0]++;
					}
					else if (!hasOverflow || val <= overflow)
					{
						if (isDividable)
						{
							double shiftedMin = hasUnderflow
								? underflow
								: min; // Underflowのカウントは別のカラムにしているので、0, 1, 2, ... と1ずつ加算するバウンドから始める
							// e.g. min 0 and width 2: value 4 gives 2.0, an exact boundary, so it
							// lands in bin 1 covering (2, 4]; value 0 stays in bin 0.
							double normalizedVal = binWidth == 0 ? 0 : (val - shiftedMin) / binWidth;
							if (normalizedVal > binCount - stOverflow)
								continue; // 一番最後のビンの処理で、smallRangeなどで本来の箱より多くのビンが作られた場合、右端の境界値より多く出てくるのでそれを省く

							int quot = (int)normalizedVal;

							if (quot > 0 && normalizedVal == quot) // 境界値を直下の箱に入れる
								quot--;
							calculated[quot + stOverflow]++;
						}
					}
					else
					{
						calculated[binCount - 1]++;
					}
				}

				// Moves each non-empty bin ahead of the zero run before it while keeping relative
				// order, e.g. counts {3, 0, 0, 5} give {0, 3, 1, 2}. The order is published only
				// if something moved.
				if (hasParetoLine)
				{
					bool changed = false;
					int[] sorted = ArrayHelper.Generate(binCount);
					int start = 0;
					while (start < binCount)
					{
						while (start < binCount && calculated[sorted[start]] != 0)
							start++;

						if (start == binCount) break; // 0がない

						int end = start + 1;
						while (end < binCount && calculated[sorted[end]] == 0)
							end++;
						
						if (end == binCount) break; // [start, binCount) が全て0

						// [start, end) が全て0

						changed = true;
						int first = sorted[start];
						sorted[start] = sorted[end];
						int insertionPos = start + 1;
						if (insertionPos < end)  // ArrayCopyが落ちないように
							Array.Copy(sorted, insertionPos, sorted, insertionPos + 1, end - insertionPos);
						sorted[insertionPos] = first;
						start = start + 1;
					}

					if (changed)
						sortedIndexes = sorted;
				}
			}
			else
			{
				// A single value gives one bar of height 1.
				calculated = new[] { 1d, };
			}

			// Exposed through Overflow, Underflow, Min and Max.
			Overflow = hasOverflow ? overflow : double.NaN;
			Underflow = hasUnderflow ? underflow : double.NaN;
			this._min = min;
			this._max = max;
			return calculated;
		}

		private Dictionary<string, double[]> ProcessBoxWhiskerData(double[] values, string[] categories,
			out string[] uniqueCategories)
		{
			// Empty input gives no groups.
			if (values == null || values.Length == 0)
			{
				uniqueCategories = null;
				return null;
			}

			int catCount = categories == null ? 0 : categories.Length;
			if (catCount == 0)
			{
				Dictionary<string, double[]> singleValueSet = new Dictionary<string, double[]>();

				// Array.IndexOf finds NaN because double.Equals treats NaN as equal to itself. NaN
				// entries are dropped and the rest sorted under one empty key, e.g. {3, NaN, 1,
				// NaN, 2} gives {1, 2, 3}. Without NaN the input array itself is sorted in place.
				int header = Array.IndexOf(values, double.NaN);
				if (header >= 0)
				{
					int i = header + 1, len = values.Length;
					for (; i != len; i++)
					{
						if (!double.IsNaN(values[i])) break;
					}

					var newValues = new DynamicArray<double>(len - (i - header));
					newValues.Add(values, 0, header);
					for (; i != len; i++)
					{
						double v = values[i];
						if (!double.IsNaN(v))
						{
							newValues.Add(v);
						}
					}

					values = newValues.ToArray();
				}
				Array.Sort(values);
				singleValueSet.Add("", values);
				uniqueCategories = null;
				return singleValueSet;
			}
			Dictionary<string, List<double>> valueSet = new Dictionary<string, List<double>>();

			for (int i = 0; i < values.Length; i++)
			{
				// Values past the category list and null categories share the empty key. A NaN
				// still creates its category's group, which may stay empty.
				string category = i >= catCount ? "" : categories[i] ?? "";
				double value = values[i];

				List<double> values_key;
				if (!valueSet.TryGetValue(category, out values_key))
				{
					values_key = new List<double>();
					valueSet.Add(category, values_key);
				}

				if (!double.IsNaN(value))
				{
					values_key.Add(value);
				}
			}

			// uniqueCategories follows the dictionary's enumeration order, which ProcessDataCore
			// uses when filling _categorizedValueSet.
			int categoryCount = valueSet.Count;
			int j = 0;
			uniqueCategories = new string[categoryCount];
			Dictionary<string, double[]> preparedValueSet = new Dictionary<string, double[]>(categoryCount);
			foreach (var pair in valueSet)
			{
				List<double> current = pair.Value;
				current.Sort();
				preparedValueSet.Add(uniqueCategories[j] = pair.Key, current.ToArray());
				j++;
			}

			return preparedValueSet;
		}

		/// <summary>
		/// 入力データを使って、Waterfallの累計値を計算する。小計の位置では累計をその値に置き換える。
		/// </summary>
		private double[] ProcessWaterfallData(SeriesEx series, double[] values)
		{
			// Null or empty input returns the shared empty array.
			if (values == null) return EmptyArray<double>.Instance;
			int count = values.Length;
			if (count == 0) return EmptyArray<double>.Instance;
			double[] processed = new double[count];
			double total = 0;

			// Subtotal positions are consumed in list order, so they must be ascending to all be
			// reached. NaN at a subtotal resets the total to 0; elsewhere NaN shows as NaN without
			// breaking the total. E.g. {5, 3, NaN, 10, 2} with subtotal {3} gives {5, 8, NaN, 10,
			// 12}.
			List<int> subTotals = series.Layout.SubTotals;
			int subTotalIndex = 0;
			int subTotalCount = subTotals == null ? 0 : subTotals.Count;
			int subTotalLocation = subTotalCount == 0 ? int.MaxValue : subTotals[0];
			for (int index = 0; index < count; index++)
			{
				double val = values[index];
				bool isSubTotal = index == subTotalLocation;
				if (isSubTotal)
				{
					subTotalIndex++;
					subTotalLocation = subTotalIndex < subTotalCount ? subTotals[subTotalIndex] : int.MaxValue;
					if (double.IsNaN(val)) { total = 0; }
					else { total = values[index]; }
					processed[index] = total;
				}
				else
				{
					if (double.IsNaN(val))
					{
						processed[index] = double.NaN;
					}
					else
					{
						total += values[index];
						processed[index] = total;
					}
				}
			}

			return processed;
		}

		private void SortPositiveValues(NumericDimension valueData)
		{
			// Orders indices by descending value, e.g. {2, 7, 4} gives {1, 2, 0}. An empty array
			// only sets the count.
			double[] values = valueData.Values;
			if (values == null)
			{
				_count = 0;
				_indexes = null;
				_values = null;
			}
			else
			{
				int count = values.Length;
				if (count != 0)
				{
					var valueSortingComparer = new IndirectDescendingComparer<double>(values);
					int[] sortedIndexes = ArrayHelper.Generate(count);
					Array.Sort<int>(sortedIndexes, valueSortingComparer);
					_indexes = sortedIndexes;
				}

				_count = count;
				_values = values;
			}
		}

		internal NumericDimensionType GetValueDimensionType(SeriesLayout seriesLayout)
		{
			switch (seriesLayout)
			{
				case SeriesLayout.Bubble:
				case SeriesLayout.Bubble3D:
					return NumericDimensionType.Size;
				default:
					return NumericDimensionType.Value;
			}
		}

		internal WorksheetReference GetSourceCellAddress(SeriesLayout seriesLayout, int index)
		{
			// A single-column reference walks down its rows, otherwise across its columns; e.g. a
			// column range over rows 5 to 7 maps index 1 to row 6. Points past the end yield
			// WorksheetReference.Empty.
			NumericDimension valData = GetDimension(GetValueDimensionType(seriesLayout));
			WorksheetReference wsRef = valData.Reference;
			// The display index is first mapped to its source point.
			index = GetSourceDataPointIndex(index);

			if (wsRef.Column == wsRef.Column2)
			{
				int ri = wsRef.Row + index;
				if (ri <= wsRef.Row2)
				{
					return new WorksheetReference(wsRef.Worksheet, ri, wsRef.Column);
				}
				else
				{
					// ReferenceErrorを表示する方法が不明なので、空白を表示する。
					return WorksheetReference.Empty;
				}
			}
			else
			{
				int ci = wsRef.Column + index;
				if (ci <= wsRef.Column2)
				{
					return new WorksheetReference(wsRef.Worksheet, wsRef.Row, ci);
				}
				else
				{
					// ReferenceErrorを表示する方法が不明なので、空白を表示する。
					return WorksheetReference.Empty;
				}
			}
		}

		internal void Add(ExternalVariable dataDim)
		{
			// Every addition invalidates the processed cache.
			_dataDimensions.Add(dataDim);
			ResetCache();
		}

		internal IEnumerable<StringDimension> GetStringDimensionEnumerable()
		{
			ExternalVariable[] dataDimensions = _dataDimensions._innerArray;
			for (int i = 0, count = _dataDimensions._size; i < count; i++)
			{
				if (dataDimensions[i] is StringDimension r)
				{
					yield return r;
				}
			}
		}

		internal StringDimension GetDimension(StringDimensionType type)
		{
			// Returns the first dimension of the type, or null.
			ExternalVariable[] dataDimensions = _dataDimensions._innerArray;
			for (int i = 0, count = _dataDimensions._size; i < count; i++)
			{
				if (dataDimensions[i] is StringDimension)
				{
					StringDimension dim = ((StringDimension) dataDimensions[i]);
					if (dim.Type == type)
					{
						return dim;
					}
				}
			}
			return null;
		}

		internal IEnumerable<NumericDimension> GetNumericDimensionEnumerable()
		{
			ExternalVariable[] dataDimensions = _dataDimensions._innerArray;
			for (int i = 0, count = _dataDimensions._size; i < count; i++)
			{
				if (dataDimensions[i] is NumericDimension r)
				{
					yield return r;
				}
			}
		}

		internal NumericDimension GetDimension(NumericDimensionType type)
		{
			ExternalVariable[] dataDimensions = _dataDimensions._innerArray;
			for (int i = 0, count = _dataDimensions._size; i < count; i++)
			{
				if (dataDimensions[i] is NumericDimension)
				{
					NumericDimension dim = ((NumericDimension)dataDimensions[i]);
					if (dim.Type == type)
					{
						return dim;
					}
				}
			}
			return null;
		}

		internal void LoadFormulaBindings(Worksheet worksheet, ChartObject chartObj)
		{
			// Takes the chart object, then rebinds each stored A1 formula through the worksheet's
			// names. Only successfully registered dimensions get this owner and join the calc
			// engine.
			_chartObj = (ChartObjectEx)chartObj;
			ExternalVariable[] dataDimensions = _dataDimensions._innerArray;
			for (int i = 0, count = _dataDimensions._size; i < count; i++)
			{
				LoadFormulaBindings(worksheet, dataDimensions[i]);
			}
		}

		internal void LoadFormulaBindings(Worksheet worksheet, ExternalVariable extVar)
		{
			Workbook workbook = worksheet._workbook;
			Names names = workbook._names;

			if (names.AddExternalVariable(worksheet, 0, 0, null, extVar, extVar._refersTo, true))
			{
				if (extVar is NumericDimension r)
				{
					r.SetOwner(this);
				}
				else if (extVar is StringDimension s)
				{
					s.SetOwner(this);
				}
				extVar.AttachToCalcEngine();
			}
		}

		internal static void InterpolateValues(NumberValue[] values)
		{
			// Leaves the array untouched unless a NaN exists. Otherwise it copies the raw numbers,
			// lets the helper fill the gaps and writes all of them back.
			bool containsErrorValue = false;
			int count = values.Length;
			double[] buff = new double[count];
			for (int i = 0; i < count; i++)
			{
				double cur = values[i]._value;
				buff[i] = cur;
				containsErrorValue = containsErrorValue || double.IsNaN(cur);
			}
			if (containsErrorValue)
			{
				SpreadsheetHelper.InterpolateValues(buff);
				for (int i = 0; i < count; i++)
				{
					values[i]._value = buff[i];
				}
			}
		}

		#region IAxisDataSource

		bool IAxisDataSource.CanShowAsDateAxis(bool checkNumFmt, bool showNumberAsDate, bool isDate1904,
			bool excelDateTimeCompatible)
		{
			return false;
		}

		object IAxisDataSource.GetValue(int index, int level)
		{
			string value;
			// Text categories come back as strings, otherwise a 1-based NumberValue.
			return TryGetCategoryValue(index, out value) ? (object)value : new NumberValue(index + 1, index);
		}

		NumberValue IAxisDataSource.GetNumberValue(int index)
		{
			string value;
			// Text categories have no numeric position and read as NaN.
			return TryGetCategoryValue(index, out value) ? (new NumberValue(double.NaN, index)) : new NumberValue(index + 1, index);
		}

		#endregion

		#region INumberDataSource

		NumberFormat INumberDataSource.GetLinkedNumberFormat()
		{
			return NumberFormat.General;
		}

		NumberData INumberDataSource.Data
		{
			get { return null; }
		}

		NumberValue INumberDataSource.EmptyValue
		{
			get { return NumberValue.Null; }
		}

		#endregion

		/// <summary>
		/// Levels after sunburst processing: two for corner root, otherwise the category level
		/// count.
		/// </summary>
		internal int ProcessedCategoryLevelCount { get; private set; }

		/// <summary>
		/// Levels present in the category range before any collapsing.
		/// </summary>
		internal int CategoryLevelCount { get; private set; }

		int IAxisDataSource.LevelCount
		{
			get { return CategoryLevelCount; }
		}

		int IAxisDataSource.FilterLevel { get { return -3; } set { } } // -3 は未定を意味する定数
	}
}
