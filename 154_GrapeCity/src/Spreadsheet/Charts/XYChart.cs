/*
 * Base for charts whose series plot numeric X values against Y, where the category axis acts as a
 * value scale. It keeps the ids of its category and value axes, set by import or by
 * SetCategoryAxis/SetValueAxis, and compares them with an axis's id to decide which role a query
 * concerns. For the X range, each series contributes its numeric categories, or positions 1..N
 * when it has none. That range is then widened by trendline forward and backward periods and by
 * X-direction error bars. Category values and labels fall back to the 1-based point index when a
 * series has no category source.
 */
using System;
using System.Diagnostics;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Drawing;
namespace GrapeCity.Spreadsheet.Charts
{
	internal abstract class XYChart<T> : Chart<T> where T : XYSeries
	{
		private Int32 _catAxId;
		private Int32 _valAxId;
		private bool _varyColors;

		protected XYChart()
		{
			// Both ids stay at Int32.MinValue until import or SetCategoryAxis/SetValueAxis assigns
			// them.
			_catAxId = _valAxId = Int32.MinValue;
		}

		internal sealed override bool VaryColors
		{
			get 
			{ 
				return _varyColors; 
			}
			set 
			{ 
				_varyColors = value; 
			}
		}

		internal override bool IsSupportedDataTable()
		{
			return false;
		}

		internal override bool IsShownInValueAxis(IValueAxis axis)
		{
			return axis.Id == this._valAxId;
		}

		/// <summary>
		/// Scatter and bubble series hold trendlines.
		/// </summary>
		internal override bool SupportTrendline()
		{
			return true;
		}

		internal override bool IsShownInAxis(PlotArea plotArea, Axis axis)
		{
			return axis.Id == this._catAxId || axis.Id == this._valAxId;
		}

		internal override void Initialize(ChartObject chartObject, ChartType chartType)
		{
			_varyColors = false;
			base.Initialize(chartObject, chartType);
		}

		/// <summary>
		/// The category axis id gets the series' X source; any other id gets its Y value source.
		/// </summary>
		internal override INumberDataSource GetAxisValueSource(int axId, int seriesIndex = 0)
		{
			var series = this[seriesIndex];
			if (axId != _catAxId)
				return series.GetValueSource(false);

			var axisDataSource = series.GetCategoryAxisSource(null, false, false, true);
			return axisDataSource;
		}

		private protected override (double min, double max) UpdateAxisMinMaxValues(ChartObject chartObject, IValueAxis axis, INumericValues valueSource, ref double min, ref double max, Series series)
		{
			// Smoothed scatter series take their range from LineChart's smooth-series calculation.
			if (series is ScatterSeries ss && ss.Smooth)
				return LineChart.UpdateAxisMinMaxValuesSmoothSeries(chartObject, axis, valueSource, ref min, ref max, ss);
			return base.UpdateAxisMinMaxValues(chartObject, axis, valueSource, ref min, ref max, series);
		}

		/// <summary>
		/// Widens min and max by the largest trendline backward and forward periods. It uses every
		/// series when series is null, otherwise only the given one.
		/// </summary>
		private void UpdateTrendlineMinMaxValues(ref double min, ref double max, bool isLogarithmic, Series series)
		{
			int forward = 0;
			int backward = 0;

			if (series == null)
			{
				for (int i = 0, cCachedSeries = this.Count; i < cCachedSeries; i++)
				{
					series = this[i];

					for (int j = 0, cTrendlines = series.TrendlineCount; j < cTrendlines; j++)
					{
						Trendline trendline = series.GetTrendline(j);
						
						forward = Math.Max(forward, trendline.ForwardInt);
						backward = Math.Max(backward, trendline.BackwardInt);
					}
				}
			}
			else
			{
				for (int i = 0, cTrendlines = series.TrendlineCount; i < cTrendlines; i++)
				{
					Trendline trendline = series.GetTrendline(i);

					forward = Math.Max(forward, trendline.ForwardInt);
					backward = Math.Max(backward, trendline.BackwardInt);
				}
			}
            // On a linear axis, min 2 with backward 3 gives -1. On a logarithmic axis with min not
            // above backward, min becomes min(min, 1e-9) instead, for example 1e-9.
            min = (!isLogarithmic || min > backward) ? min - backward : Math.Min(min, 1e-9);
            max = max + forward;
		}

		/// <summary>
		/// Treats the axis as X when it is a category axis for this chart, or for the chart in the
		/// plot area that owns it; otherwise the base value-axis range applies.
		/// </summary>
		internal override void UpdateAxisMinMaxValues(ChartObject chartObject,ref double min, ref double max, IValueAxis axis,Size chartSize)
		{
			Axis extAxis = (Axis)axis;
			bool shownInCatAxis;
			if (this.IsShownInAxis(chartObject.PlotArea, extAxis))
			{
				shownInCatAxis = this.IsShownInCategoryAxis(chartObject.PlotArea, extAxis);
			}
			else
			{
				var chart = chartObject.PlotArea.GetChartFromAxis(extAxis);
				shownInCatAxis = chart.IsShownInCategoryAxis(chartObject.PlotArea, extAxis);
			}

			if (shownInCatAxis)
			{
				bool isLogarithmic = axis.ScaleType == ScaleType.Logarithmic;

				for (int i = 0, cCachedSeries = Count; i < cCachedSeries; i++)
				{
					Series cachedSeries = this[i];

				    var catAxSource = cachedSeries.GetCategoryAxisSource(this, false, false, true);
					// A non-null source is cast to NumberData, so its data is expected to be
					// numeric.
					NumberData catNumData = catAxSource != null ? (NumberData)catAxSource.Data : null;

					if (catNumData != null)
					{
						(double min, double max) cnt = UpdateAxisMinMaxValues(chartObject, axis, catAxSource.Data, ref min, ref max, cachedSeries);
						double tempMin = cnt.min;
						double tempMax = cnt.max;
						// An inverted result (min > max) makes the series contribute 1..its data
						// point count instead; for example, 4 points give 1..4.
						if (tempMin <= tempMax)
						{
							// Passing null widens by the trendlines of every series, not only
							// cachedSeries.
							UpdateTrendlineMinMaxValues(ref tempMin, ref tempMax, isLogarithmic, null);
							ErrorBarUpdateXAxisMinMaxValues(cachedSeries, catNumData, ref tempMin, ref tempMax, axis);

							min = Math.Min(min, tempMin);
							max = Math.Max(max, tempMax);
						}
						else
						{
							min = Math.Min(min, 1);
							max = Math.Max(max, cachedSeries.GetDataPointCount());
						}
					}
					else
					{
						var numberValues = cachedSeries.GetNumberValues();
						if (numberValues != null)
						{
							int count = numberValues.Count;
							// Without numeric X data, points sit at 1..count; for example, 5
							// values give 1..5 before trendline widening.
							double tempMin = 1d;
							double tempMax = count;

							UpdateTrendlineMinMaxValues(ref tempMin, ref tempMax, isLogarithmic, cachedSeries);

							min = Math.Min(min, tempMin);
							max = Math.Max(max, tempMax);

							// Here error bars widen the running min and max directly, measured
							// against the synthetic X values 1..count.
							ErrorBarUpdateXAxisMinMaxValues(cachedSeries, new CategoryNumericValues(count), ref min, ref max, axis);
						}
					}
				}

				return;
			}

			base.UpdateAxisMinMaxValues(chartObject,ref min, ref max, axis,chartSize);
		}

		/// <summary>
		/// Supplies X values for series without numeric categories: index i maps to i + 1, so
		/// length 3 yields 1, 2, 3.
		/// </summary>
		class CategoryNumericValues : INumericValues
		{
			private int _length;

			public CategoryNumericValues(int length)
			{
				_length = length;
			}

			public int Count
			{
				get { return _length; }
			}

			public double GetDoubleValue(int index)
			{
				return index + 1;
			}

			NumberValue INumericValues.GetValue(int index)
			{
				return new NumberValue(GetDoubleValue(index), index);
			}
		}

		//For category axis
		internal override string GetCategoryName(ChartPaintingContext context, IDrawingContext drawingContext, int seriesIndex, int axisIndex, int dataPointIndex, bool isCategoryName)
		{
			// With no raw value and an existing category source, this returns an empty string.
			// With neither, it formats the number val. Otherwise it formats the raw value with
			// isCategoryName passed as false. It returns null when formatting fails.
			XYSeries series = (XYSeries)GetGenericSeries(seriesIndex);
			object value;
			
			double val =  series.GetCatValue(axisIndex, out value);

			var axisLayout = context.GetAxisLayout(this._catAxId);

			var axis = axisLayout.Axis;
			FormatResult result;
			if (value == null)
			{
				var catAxSource = series.GetCategoryAxisSource(this, false, false, true);
				if (catAxSource != null)
					return "";
				result = axis.GetLabelFormat(context.Worksheet.Workbook, context, drawingContext, context.ChartObject,this, 0,axisIndex, dataPointIndex,
					value == null ? (object)val : new NumberValue(val, dataPointIndex), isCategoryName);
			}
			else
			{
				result = axis.GetLabelFormat(context.Worksheet.Workbook, context, drawingContext, context.ChartObject, this, 0,axisIndex, dataPointIndex, value, false);
			}
			if (result.Success)
				return result.Text;
			else
				return null;
		}

		private void ErrorBarUpdateXAxisMinMaxValues(Series series, INumericValues values, ref double min, ref double max,IValueAxis axis)
		{
			// Reads the list's backing array up to _size; only X-direction bars change the range.
			var count = series.ErrorBarsList._size;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					var er = series.ErrorBarsList._innerArray[i];
					if (er.ErrorDirection == ErrorBarDirection.X)
						er.UpdateAxisMinMaxValues(values,null, null, null, ref min, ref max, false, false, axis.ScaleType == ScaleType.Logarithmic);
				}
			}
		}

		internal override bool TryGetCategoryAxisValue(ChartPaintingContext context, int seriesIndex, int dataPointIndex, Axis axis, out double value)
		{
			// Only this chart's category axis yields X values; any other axis reports false with
			// 0.
			if (axis.Id == _catAxId)
			{
				IAxisDataSource axisDataSource = GetAxisDataSource(context.ChartObject.PlotArea, axis, seriesIndex);
				return TryGetCategoryAxisValue(axisDataSource, dataPointIndex, out value);
			}

			value = 0;
			return false;
		}

		internal override bool TryGetCategoryAxisValue(IAxisDataSource axisDataSource, int dataPointIndex, out double value)
		{
			// Without a data source, point i sits at i + 1, matching CategoryNumericValues. A
			// non-numeric value yields NaN and false.
			if (axisDataSource != null)
			{
				var val = axisDataSource.GetValue(dataPointIndex, 0);
				if (val is NumberValue)
				{
					var dblVal = (NumberValue)val;
					value = dblVal._value;
					return true;
				}
				else
				{
					value = double.NaN;
					return false;
				}
			}
			else
			{
				value = dataPointIndex + 1;
				return true;
			}
		}

		internal override Int32 CategoryAxisId
		{
			get { return _catAxId; }
		}

		internal override Int32 ValueAxisId
		{
			get { return _valAxId; }
		}

		internal override void SetCategoryAxis(Axis primaryCategoryAxis)
		{
			// Setting either axis also takes the other id from its CrossAx, so both ids are
			// updated together.
			Debug.Assert(primaryCategoryAxis != null);
			this._catAxId = primaryCategoryAxis.Id;
			this._valAxId = primaryCategoryAxis.CrossAx;
		}

		internal override void SetValueAxis(IValueAxis primaryValueAxis)
		{
			Debug.Assert(primaryValueAxis != null);
			this._valAxId = primaryValueAxis.Id;
			this._catAxId = primaryValueAxis.CrossAx;
		}

		private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context , ChartObject chartObject)
		{
			switch (reader.LocalName)
			{
				case "varyColors":
					_varyColors = reader.GetValAttributeAsBoolean(true);
					break;
				case "dLbls":
					(_dLbls = new DataLabels()).Import(reader, packagePart, context);
					break;
				case "axId":
					// Each axId element is passed to ImportAxId with both ids by reference.
					ImportAxId(reader, ref _catAxId, ref _valAxId);
					break;
				default:
					reader.IgnoreReadingElement();
					break;
			}
		}

		private protected override void ExportNode(XmlWriter writer, PackagePart packagePart,
			ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			// Written in the order varyColors, series, data labels, then the category axId before
			// the value axId.
			OpenXmlHelper.WritePropertyWithVal(writer, "varyColors", _varyColors, prefix);

			//c:ser
			int cSeries = this.Count;
			for (int i = 0; i < cSeries; i++)
			{
				this[i].Export(writer, packagePart, context, parent, this,ref rImageId,prefix,"ser");
			}
			_dLbls?.Export(writer, packagePart,context,parent, this, ref rImageId, prefix, "dLbls");
			OpenXmlHelper.WritePropertyWithVal(writer, "axId", _catAxId,prefix);
			OpenXmlHelper.WritePropertyWithVal(writer, "axId", _valAxId, prefix);
		}

		internal override Chart Clone(ChartObject chartObject, bool includeSeries)
		{
			XYChart<T> clone = (XYChart<T>)base.Clone(chartObject, includeSeries);

			clone._valAxId = this._valAxId;
			clone._catAxId = this._catAxId;

			clone._varyColors = this._varyColors;
			return clone;
		}

		internal override void UpdateCategoryDataDirection(FormulaDirection formulaDir)
		{
			for (int i = 0; i < Count; i++)
			{
				// Only an AxisDataSource with a multi-level string source receives the new
				// direction; other series are skipped.
				var catDataSource = this[i].GetCategoryAxisSource(null, false, false, true) as AxisDataSource;
				if (catDataSource != null && catDataSource.MultiLevelStringSource != null)
				{
					catDataSource.MultiLevelStringSource.FormulaDirection = formulaDir;
				}
			}
		}
	}
}
