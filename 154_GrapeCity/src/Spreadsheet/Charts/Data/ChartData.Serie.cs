/*
 * Exposes the chart data's dimension list through the number and axis data-source interfaces and
 * manages that list's lifetime. Formula setters do one of two things: when no dimension of the
 * requested type exists, they create one, register it through the workbook's names and attach it
 * to the calc engine; otherwise they retarget the existing one. Removals release a dimension's
 * binding before dropping it from _dataDimensions. Category edits and removals call ResetCache, so
 * the next ProcessData rebuilds the cached arrays.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Charts.Data
{
	partial class ChartData
	{
		/// <summary>
		/// Passes no series, so the copy gets a null chart object and non-duplicating dimension
		/// clones.
		/// </summary>
		INumberDataSource INumberDataSource.Clone()
		{
			return Clone(null);
		}

		string INumberDataSource.GetFormula(bool isA1)
		{
			// Only the Value dimension is read, and the result is null when it is missing. The A1
			// text is taken relative to cell (0,0), the same anchor used when the dimension was
			// registered.
			NumericDimension dim = GetDimension(NumericDimensionType.Value);
			return dim != null ? isA1 ? dim.GetRefersTo(0, 0) : dim.RefersToR1C1 : null;
		}

		void INumberDataSource.SetFormula(ChartObject chartObject, Series series, string formula, bool isA1)
		{
			SeriesEx seriesEx = (SeriesEx)series;

			// Bubble and Bubble3D layouts keep their values in the Size dimension; every other
			// layout uses Value.
			NumericDimensionType type = GetValueDimensionType(seriesEx.SeriesLayout);
			NumericDimension valueData = GetDimension(type);
			if (valueData == null)
			{
				// A new dimension goes through Add, which also clears the cached arrays.
				valueData = CreateNumericDimension(chartObject, type, formula, isA1);
				Add(valueData);
			}
			else
			{
				if (isA1)
					valueData.SetRefersTo(0, 0, formula);
				else
					valueData.RefersToR1C1 = formula;
			}
		}

		double[] INumberDataSource.GetSeriesValues()
		{
			NumericDimension dim = GetDimension(NumericDimensionType.Value);
			return dim != null ? dim.Values : null;
		}

		#region Axis Category

		string[] IAxisDataSource.GetStringSeriesValues()
		{
			// Null until ProcessData fills the categories, and null again after ResetCache.
			return _categories == null ? null : _categories;
		}

		double[] IAxisDataSource.GetSeriesValues()
		{
			return null;
		}

		string IAxisDataSource.GetFormula(bool isA1, bool formulaOnly)
		{
			StringDimension dim = GetDimension(StringDimensionType.Category);
			return dim != null ? isA1 ? dim.GetRefersTo(0, 0) : dim.RefersToR1C1 : null;
		}

		void IAxisDataSource.SetFormula(bool isA1, string formula, ChartObject chartObject)
		{
			// A null or empty formula removes the category dimension; any other text creates or
			// retargets it.
			StringDimension catData = GetDimension(StringDimensionType.Category);

			if (!string.IsNullOrEmpty(formula))
			{
				if (catData == null)
				{
					catData = CreateStringDimension(chartObject, StringDimensionType.Category, formula, isA1);
					Add(catData);
				}
				else
				{
					if (isA1)
					{
						catData.SetRefersTo(0, 0, formula);
					}
					else
					{
						catData.RefersToR1C1 = formula;
					}

					// Forces the next ProcessData to rebuild the categories from the new
					// reference.
					ResetCache();
				}
			}
			else
			{
				if (catData != null)
				{
					// Release the calc-engine binding before dropping the dimension from the list.
					catData.DeleteInternal();
					_dataDimensions.Remove(catData);
					ResetCache();
				}
			}
		}

		/// <summary>
		/// Registration is anchored at cell (0,0) with no name. Only when it succeeds does the
		/// dimension get this owner, join the calc engine and detect its direction. Otherwise it is
		/// returned unattached with Unknown direction, and the caller still adds it.
		/// </summary>
		private StringDimension CreateStringDimension(ChartObject chartObject, StringDimensionType type,
			string formula, bool isA1)
		{
			Worksheet worksheet = chartObject.Worksheet;
			Workbook workbook = worksheet._workbook;
			Names names = workbook._names;

			StringDimension dieData = new StringDimension(type, FormulaDirection.Unknown);
			if (names.AddExternalVariable(worksheet, 0, 0, null, dieData,
				formula, isA1))
			{
				dieData.SetOwner(this);
				dieData.AttachToCalcEngine();
				dieData.DetectFormulaDirection();
			}

			return dieData;
		}

		/// <summary>
		/// Same registration sequence as CreateStringDimension, for numeric dimensions.
		/// </summary>
		private NumericDimension CreateNumericDimension(ChartObject chartObject, NumericDimensionType type,
			string formula, bool isA1)
		{
			Worksheet worksheet = chartObject.Worksheet;
			Workbook workbook = worksheet._workbook;
			Names names = workbook._names;

			NumericDimension dieData = new NumericDimension(type, FormulaDirection.Unknown);
			if (names.AddExternalVariable(worksheet, 0, 0, null, dieData,
				formula, isA1))
			{
				dieData.SetOwner(this);
				dieData.AttachToCalcEngine();
				dieData.DetectFormulaDirection();
			}

			return dieData;
		}

		void IAxisDataSource.SetSeriesValues(string[] values)
		{
		}

		#endregion

		public int GetDateSortedIndex(int index)
		{
			return index;
		}


		/// <summary>
		/// Removes only the first dimension of the type. The break matters because count was cached
		/// and RemoveAt shifts the later entries down.
		/// </summary>
		internal void Remove(NumericDimensionType type)
		{
			for (int i = 0, count = _dataDimensions._size; i < count; i++)
			{
				ExternalVariable extVar = _dataDimensions._innerArray[i];
				if (extVar is NumericDimension)
				{
					NumericDimension ddim = extVar as NumericDimension;
					if (ddim.Type == type)
					{
						ddim.DeleteInternal();
						_dataDimensions.RemoveAt(i);
						ResetCache();
						break;
					}
				}
			}
		}

		internal void Remove(StringDimensionType type)
		{
			for (int i = 0, count = _dataDimensions._size; i < count; i++)
			{
				ExternalVariable extVar = _dataDimensions._innerArray[i];
				if (extVar is StringDimension)
				{
					StringDimension ddim = extVar as StringDimension;
					if (ddim.Type == type)
					{
						ddim.DeleteInternal();
						_dataDimensions.RemoveAt(i);
						ResetCache();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Scans every series of every chart in the owner's plot area. It returns true when a
		/// series other than currentSeries shares this instance, and it needs a non-null _chartObj.
		/// </summary>
		internal virtual bool IsUsedByOther(SeriesEx currentSeries)
		{
			PlotAreaEx plotArea = _chartObj.PlotArea;
			for (int i = 0, count = plotArea.ChartCount; i < count; i++)
			{
				ChartEx chart = plotArea.GetChart(i);
				if (chart != null)
				{
					for (int j = 0, count2 = chart.Count; j < count2; j++)
					{
						SeriesEx series = chart.GetGenericSeries(j);
						if (series != currentSeries)
						{
							if (series._chartData == this)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Releases dimensions from last to first, then unlinks this instance from the owner's
		/// list. Without an owner only the dimensions are released, and they stay in
		/// _dataDimensions either way.
		/// </summary>
		public void Delete()
		{
			int i = _dataDimensions._size - 1;

			while (i >= 0)
			{
				_dataDimensions._innerArray[i].DeleteInternal();
				i--;
			}

			ChartObjectEx chartObj = _chartObj;
			if (chartObj == null) return;
			chartObj._chartData.Remove(this);
		}

		internal void DetachFormula()
		{
			// Clears the caches and detaches each dimension from the calc engine while keeping it
			// in the list.
			ResetCache();
			ExternalVariable[] dataDimensions = _dataDimensions._innerArray;

			for (int i = _dataDimensions._size - 1; i >= 0; i--)
			{
				ExternalVariable dim = dataDimensions[i];
				if (dim is StringDimension s)
				{
					s.DetachFromCalcEngine();
				} // StringDimension or NumericDimension のみ。

				else if (dim is NumericDimension n)
				{
					n.DetachFromCalcEngine();
				}
			}
		}

		/// <summary>
		/// With a sunburst index map, the count is its last entry plus one, e.g. a map ending in 4
		/// gives 5. Without a map the category count is used, and without categories Count.
		/// </summary>
		internal int GetCategorySegmentCount()
		{
			if (_categoryIndexes != null)
				return _categoryIndexes[_categoryIndexes.Length - 1] + 1;
			if (_categories != null)
				return _categories.Length;
			return Count;
		}
	}
}
