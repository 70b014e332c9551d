/*
 * Helpers for a chart designer that work on chart series, plot areas and chart data-source
 * formulas. Tooltip text for a point is built per series type by joining that point's value from
 * each of the series' value collections. Formulas are parsed into a list split at union operators,
 * and sheet ranges or data segments are unparsed back into formula text. Counting and indexing
 * flatten composite series into their inner series, so GetSeriesCount and GetSeries share one
 * ordering. GetCompatiblePlotArea uses CreatePlotArea and GetPlotArea to find or add a plot area
 * of the right kind when a series changes type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DesignTime;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.CalcEngine;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DrawingSpace;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	/// <summary>
    /// Represents the spread chart extension.
	/// </summary>
	internal partial class SpreadChartExtension
	{
		#region [Public Methods]
        /// <summary>
        /// Gets the series tooltip value.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="index">The index.</param>
        /// <returns>The series tooltip value.</returns>
        public object GetSeriesTooltipValue(Series series, int index)
        {
            // Each branch reads the value at index from every value collection the series type has
            // and joins the results with ", ", so if the helper gives 10 for high and 4 for low
            // the tooltip is "10, 4"; the first matching type test wins.
            if (series is LineSeries)
            {
                LineSeries lineSeries = (LineSeries)series;
                return GetDoubleCollectionValueForTooltip(lineSeries.Values, index);
            }
            else if (series is PointSeries)
            {
                PointSeries pointSeries = (PointSeries)series;
                return GetDoubleCollectionValueForTooltip(pointSeries.Values, index);
            }
            else if (series is BarSeries)
            {
                BarSeries barSeries = (BarSeries)series;
                return GetDoubleCollectionValueForTooltip(barSeries.Values, index);
            }
            else if (series is HighLowBarSeries)
            {
                HighLowBarSeries barSeries = (HighLowBarSeries)series;
                return GetDoubleCollectionValueForTooltip(barSeries.HighValues, index) + ", " + GetDoubleCollectionValueForTooltip(barSeries.LowValues, index);
            }
            else if (series is HighLowCloseSeries)
            {
                HighLowCloseSeries barSeries = (HighLowCloseSeries)series;
                return GetDoubleCollectionValueForTooltip(barSeries.HighValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.LowValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.CloseValues, index);
            }
            else if (series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries barSeries = (OpenHighLowCloseSeries)series;
                return GetDoubleCollectionValueForTooltip(barSeries.OpenValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.HighValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.LowValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.CloseValues, index);
            }
            else if (series is CandlestickSeries)
            {
                CandlestickSeries barSeries = (CandlestickSeries)series;
                return GetDoubleCollectionValueForTooltip(barSeries.OpenValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.HighValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.LowValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(barSeries.CloseValues, index);
            }
            else if (series is AreaSeries)
            {
                AreaSeries areaSeries = (AreaSeries)series;
                return GetDoubleCollectionValueForTooltip(areaSeries.Values, index);
            }
            else if (series is HighLowAreaSeries)
            {
                HighLowAreaSeries areaSeries = (HighLowAreaSeries)series;
                return GetDoubleCollectionValueForTooltip(areaSeries.HighValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(areaSeries.LowValues, index);
            }
            else if (series is XYLineSeries)
            {
                XYLineSeries xySeries = (XYLineSeries)series;
                return GetDoubleCollectionValueForTooltip(xySeries.XValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(xySeries.YValues, index);
            }
            else if (series is XYPointSeries)
            {
                XYPointSeries xySeries = (XYPointSeries)series;
                return GetDoubleCollectionValueForTooltip(xySeries.XValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(xySeries.YValues, index);
            }
            else if (series is XYBubbleSeries)
            {
                XYBubbleSeries xySeries = (XYBubbleSeries)series;
                return GetDoubleCollectionValueForTooltip(xySeries.XValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(xySeries.YValues, index);
            }
            else if (series is XYZLineSeries)
            {
                XYZLineSeries xyzSeries = (XYZLineSeries)series;
                return GetDoubleCollectionValueForTooltip(xyzSeries.XValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(xyzSeries.YValues, index) + ", " +
                    GetDoubleCollectionValueForTooltip(xyzSeries.ZValues, index);
            }
            else if (series is XYZPointSeries)
            {
                XYZPointSeries xyzSeries = (XYZPointSeries)series;
                return GetDoubleCollectionValueForTooltip(xyzSeries.XValues, index) + ", " +
                        GetDoubleCollectionValueForTooltip(xyzSeries.YValues, index) + ", " +
                        GetDoubleCollectionValueForTooltip(xyzSeries.ZValues, index);
            }
            else if (series is XYZSurfaceSeries)
            {
                // Surface series give the point index itself as a boxed int instead of formatted
                // values.
                return index;
            }
            else if (series is PieSeries)
            {
                PieSeries pieSeries = (PieSeries)series;
                return GetDoubleCollectionValueForTooltip(pieSeries.Values, index);
            }
            else if (series is PolarLineSeries)
            {
                PolarLineSeries polarSeries = (PolarLineSeries)series;
                return GetDoubleCollectionValueForTooltip(polarSeries.XValues, index) + ", " +
                      GetDoubleCollectionValueForTooltip(polarSeries.YValues, index);
            }
            else if (series is PolarPointSeries)
            {
                PolarPointSeries polarSeries = (PolarPointSeries)series;
                return GetDoubleCollectionValueForTooltip(polarSeries.XValues, index) + ", " +
                       GetDoubleCollectionValueForTooltip(polarSeries.YValues, index);
            }
            else if (series is PolarAreaSeries)
            {
                PolarAreaSeries polarSeries = (PolarAreaSeries)series;
                return GetDoubleCollectionValueForTooltip(polarSeries.XValues, index) + ", " +
                       GetDoubleCollectionValueForTooltip(polarSeries.YValues, index);
            }
            else if (series is RadarLineSeries)
            {
                RadarLineSeries radarSeries = (RadarLineSeries)series;
                return GetDoubleCollectionValueForTooltip(radarSeries.Values, index);
            }
            else if (series is RadarPointSeries)
            {
                RadarPointSeries radarSeries = (RadarPointSeries)series;
                return GetDoubleCollectionValueForTooltip(radarSeries.Values, index);
            }
            else if (series is RadarAreaSeries)
            {
                RadarAreaSeries radarSeries = (RadarAreaSeries)series;
                return GetDoubleCollectionValueForTooltip(radarSeries.Values, index);
            }
            // Any other series type, and a null series, yields null.
            return null;
        }
		/// <summary>
		/// Parses at origin row 0, column 0; if parsing fails it retries with the opposite
		/// reference style, so an A1 formula still parses when R1C1 was requested and vice versa,
		/// and referenceError is set with a null result only when both attempts throw.
		/// </summary>
		public List<FarPoint.CalcEngine.Expression> ParseChartFormula(string formula, bool useR1C1, Hashtable customNames, ArrayList dataModels, out bool referenceError)
		{
            Parser parser = new Parser();
            parser.IsExcel12 = true;
			FarPoint.CalcEngine.Expression chartExpression = null;
            try
            {
				chartExpression = parser.ParseChartDataSource(formula, 0, 0, useR1C1, null, customNames, dataModels);
            }
            catch
            {
				try
				{
					chartExpression = parser.ParseChartDataSource(formula, 0, 0, !useR1C1, null, customNames, dataModels);
				}
                catch
                {
					referenceError = true;
					return null;
                }
            }

			List<FarPoint.CalcEngine.Expression> list = new List<FarPoint.CalcEngine.Expression>();
			// A binary operator result is split by GetUnionExpression, which keeps non-union
			// operators whole; any other expression becomes a one-element list.
			if (chartExpression is BinaryOperatorExpression)
				this.GetUnionExpression(list, chartExpression);
			else
				list.Add(chartExpression);

			referenceError = false;
			return list;
		}

		/// <summary>
		/// Walks the tree left operand first, then right, so nested unions such as
		/// "A1:A3,B1:B3,C1:C3" flatten into three range expressions in the order written; every
		/// non-union node is added whole, without looking inside it.
		/// </summary>
		private void GetUnionExpression(List<FarPoint.CalcEngine.Expression> list, FarPoint.CalcEngine.Expression chartExpression)
		{
			if (chartExpression is BinaryOperatorExpression)
			{
				BinaryOperatorExpression boe = (BinaryOperatorExpression)chartExpression;
				if (boe.Operator is UnionOperatorInfo)
				{
					FarPoint.CalcEngine.Expression arg0 = boe.Arg0;
					FarPoint.CalcEngine.Expression arg1 = boe.Arg1;
					this.GetUnionExpression(list, arg0);
					this.GetUnionExpression(list, arg1);
					return;
				}
				list.Add(chartExpression);
			}
			else
				list.Add(chartExpression);

		}

        /// <summary>
        /// Wraps the range in an external range expression and unparses it at origin 0,0, using
        /// R1C1 style only when the range's sheet uses R1C1; a null range gives an empty string.
        /// </summary>
        public string GetFormula(SheetCellRange scr)
        {
            if (scr == null)
            {
                return string.Empty;
            }
            object model = scr.SheetView == null ? null : scr.SheetView.Models.Data;
            // A grouping model is replaced by the model it targets, and a model without name
            // support is passed on as null.
            if (model is IGroupSupport)
                model = ((IGroupSupport)model).TargetModel;
            if (!(model is INameSupport))
                model = null;
            FarPoint.CalcEngine.ExternalRangeExpression exp = new FarPoint.CalcEngine.ExternalRangeExpression(model, scr.Row, scr.Column, scr.RowCount, scr.ColumnCount);
            Parser p = new Parser();
            // Every "$?" sequence is removed from the unparsed text.
            return p.Unparse(exp, 0, 0, scr.SheetView != null && scr.SheetView.ReferenceStyle == ReferenceStyle.R1C1).Replace("$?", string.Empty);
        }

        /// <summary>
        /// Turns each known segment kind into formula text; any other kind, including null, gives
        /// an empty string.
        /// </summary>
        public string GetFormula(ISegmentData segment)
        {
            if (segment is CellRangeSegmentData)
            {
				// Cell-range segments reuse the range overload above.
				return this.GetFormula((SheetCellRange)(CellRangeSegmentData)segment);
            }
            else if (segment is ArraySegmentData)
            {
                ArraySegmentData data = (ArraySegmentData)segment;
                int count = data.Count;
                // Values go into a single-column array with one row per value, so three values
                // unparse as a vertical array constant.
                object[,] objVals = new object[count, 1];
                for (int i = 0; i < count; i++)
                {
                    objVals[i, 0] = data.GetValue(i);
                }
                FarPoint.CalcEngine.ArrayExpression exp = new FarPoint.CalcEngine.ArrayExpression(objVals);
                Parser p = new Parser();
                return p.Unparse(exp, 0, 0, false);
            }
            else if (segment is StringSegmentData)
            {
                StringSegmentData data = (StringSegmentData)segment;
                // The string value is unparsed as a string literal, so quoting comes from the
                // parser.
                FarPoint.CalcEngine.StringExpression exp = new FarPoint.CalcEngine.StringExpression(data.Value);
                Parser p = new Parser();
                return p.Unparse(exp, 0, 0, false);
            }
            return string.Empty;
        }

		/// <summary>
		/// Sums the flattened series count of every plot area in the model.
		/// </summary>
		public int GetSeriesCount(ChartModel model)
		{
			int count = 0;
			foreach (PlotArea plotArea in model.PlotAreas)
			{
				count += this.GetSeriesCount(plotArea);
			}
			return count;
		}

		/// <summary>
		/// A composite series counts as the number of its inner series rather than one, so a plot
		/// area with a two-bar clustered series and one line series counts 3.
		/// </summary>
		public int GetSeriesCount(PlotArea plotArea)
		{
			int count = 0;
			foreach (Series s in plotArea.Series)
			{
				if (s is ICompositeSeries)
					count += ((ICompositeSeries)s).Series.Count;
				else
					count++;
			}
			return count;
		}

		/// <summary>
		/// Uses the same flattened order as GetSeriesCount: for a composite holding A and B
		/// followed by a plain series C, index 0 gives A, 1 gives B, 2 gives C; the composite
		/// container itself is never returned, and an index past the end gives null.
		/// </summary>
		public Series GetSeries(PlotArea plotArea, int index)
		{
			int count = 0;
			foreach (Series s in plotArea.Series)
			{
				if (s is ICompositeSeries)
				{
					foreach (Series s2 in ((ICompositeSeries)s).Series)
					{
						if (count == index)
							return s2;
						count++;
					}
				}
				else
				{
					if (count == index)
						return s;
					count++;
				}
			}
			return null;
		}

        /// <summary>
        /// True only for the listed boxed numeric types; sbyte, char and numeric strings give
        /// false.
        /// </summary>
        public bool IsNumeric(object value)
        {
            return value is byte ||
                    value is short ||
                    value is int ||
                    value is long ||
                    value is ushort ||
                    value is uint ||
                    value is ulong ||
                    value is float ||
                    value is decimal ||
                    value is double;
        }

        /// <summary>
        /// Every cell of the range must pass IsNumericData with its value and cell type; the first
        /// failing cell returns false, and a range with no rows or columns returns true.
        /// </summary>
        public bool IsNumeric(SheetCellRange cellRange)
		{
            SheetView sheetView = cellRange.SheetView;
			// These are exclusive end bounds: row 2 with RowCount 3 scans rows 2, 3 and 4.
			int rowCount = cellRange.Row + cellRange.RowCount;
			int columnCount = cellRange.Column + cellRange.ColumnCount;
			for (int row = cellRange.Row; row < rowCount; row++)
			{
				for (int col = cellRange.Column; col < columnCount; col++)
				{
					if (!this.IsNumericData(sheetView.GetValue(row, col), sheetView.GetCellType(row, col)))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Doubles pass through and other numeric types use Convert; a DateTime becomes whole days
		/// after 31 Dec 1899 with the time dropped and earlier dates clamped to 0, so 2 Jan 1900
		/// gives 2; null or empty strings give NaN, and anything else is parsed from its ToString
		/// text with NaN on failure.
		/// </summary>
		public double GetDoubleValue(object value)
		{
			if (value is double)
				return (double)value;
			else if (this.IsNumeric(value))
				return Convert.ToDouble(value);
			else if (value is DateTime)
				return Math.Max(0, ((DateTime)value).Subtract(new DateTime(1899, 12, 31)).Days);
			else if (value == null || (value is string && ((string)value).Length == 0))
				return double.NaN;
			double result;
			if (double.TryParse(value.ToString(), out result))
				return result;
			else
				return double.NaN;
		}

		/// <summary>
		/// Only types deriving from Series are accepted; others throw ArgumentException, and the
		/// type needs a public parameterless constructor for Activator.
		/// </summary>
		public Series CreateSeries(Type seriesType)
		{
			if (typeof(Series).IsAssignableFrom(seriesType))
				return (Series)Activator.CreateInstance(seriesType);
			else
				throw new ArgumentException(ExceptionStrings.RalraNo_InvalidSeriesType, "seriesType");
		}

		/// <summary>
		/// Maps a composite series type to the plain series type used for its members; clustered
		/// and stacked bars both give BarSeries, and other composite or non-composite types give
		/// null.
		/// </summary>
		public Series CreateInnerSeries(Type compositeSeriesType)
		{
			if (typeof(ICompositeSeries).IsAssignableFrom(compositeSeriesType))
			{
				if (compositeSeriesType == typeof(StackedLineSeries))
					return new LineSeries();
				else if (compositeSeriesType == typeof(StackedPointSeries))
					return new PointSeries();
				else if (compositeSeriesType == typeof(ClusteredBarSeries) || compositeSeriesType == typeof(StackedBarSeries))
					return new BarSeries();
				else if (compositeSeriesType == typeof(StackedAreaSeries))
					return new AreaSeries();
				else
					return null;
			}
			else
				return null;
		}

		/// <summary>
		/// Tries the type name followed by 1, 2, 3 and so on until the name is found neither among
		/// the drawing container's objects nor in the sheet's charts, so if "SpreadChart1" is taken
		/// it returns "SpreadChart2".
		/// </summary>
		public string GetAvailableChartName(SheetView sheetView)
		{
			Type type = typeof(SpreadChart);
			string typeName = type.Name;
			int i = 1;
			FarPoint.Win.Elements contained = ((PSObject)sheetView.DrawingContainer).ContainedObjects;
			string name = null;
			do
			{
				name = typeName + i.ToString();
				i++;
			} while (contained.Find(name) != null || sheetView.Charts.Contains(name));
			return name;
		}

		/// <summary>
		/// Gives the number of value rows a series type reads, such as 2 for X and Y, 3 for high,
		/// low and close, 4 for open, high, low and close, and -1 for surfaces; only exact types
		/// match, so any other type, derived ones included, gives 1.
		/// </summary>
		public int GetDataRowCount(Type seriesType)
		{
			if (seriesType == typeof(HighLowBarSeries) || seriesType == typeof(HighLowAreaSeries) || seriesType == typeof(XYLineSeries) || seriesType == typeof(XYPointSeries) || seriesType == typeof(PolarAreaSeries) || seriesType == typeof(PolarLineSeries) || seriesType == typeof(PolarPointSeries))
				return 2;
			if (seriesType == typeof(XYBubbleSeries) || seriesType == typeof(HighLowCloseSeries) || seriesType == typeof(XYZLineSeries) || seriesType == typeof(XYZPointSeries))
				return 3;
			if (seriesType == typeof(OpenHighLowCloseSeries) || seriesType == typeof(CandlestickSeries))
				return 4;
			if (seriesType == typeof(XYZSurfaceSeries))
				return -1;
			return 1;
		}

		/// <summary>
		/// The plot area kind comes from the first base series type that seriesType derives from,
		/// tested in this order; unmatched types give null.
		/// </summary>
		public PlotArea CreatePlotArea(Type seriesType)
		{
			if (typeof(YSeries).IsAssignableFrom(seriesType))
			{
				YPlotArea plotArea = new YPlotArea();
				return plotArea;
			}
			else if (typeof(XYSeries).IsAssignableFrom(seriesType))
			{
				XYPlotArea plotArea = new XYPlotArea();
				return plotArea;
			}
			else if (typeof(XYZSeries).IsAssignableFrom(seriesType))
			{
				XYZPlotArea plotArea = new XYZPlotArea();
				return plotArea;
			}
			else if (typeof(PieSeries).IsAssignableFrom(seriesType))
			{
				PiePlotArea plotArea = new PiePlotArea();
				return plotArea;
			}
			else if (typeof(PolarSeries).IsAssignableFrom(seriesType))
			{
				PolarPlotArea plotArea = new PolarPlotArea();
				return plotArea;
			}
			else if (typeof(RadarSeries).IsAssignableFrom(seriesType))
			{
				RadarPlotArea plotArea = new RadarPlotArea();
				return plotArea;
			}
			else
				return null;
		}

		/// <summary>
		/// Each first plot area has all its series removed before the area itself is removed, until
		/// the model has no plot areas left.
		/// </summary>
		public void DetachSeriesFromChartModel(ChartModel model)
		{
			while (model.PlotAreas.Count > 0)
			{
				PlotArea plotArea = model.PlotAreas[0];
				while (plotArea.Series.Count > 0)
					plotArea.Series.RemoveAt(0);
				model.PlotAreas.RemoveAt(0);
			}
		}

		/// <summary>
		/// Picks a home for targetSeries: the area holding sourceSeries if it is already the right
		/// kind, else the first area of that kind in the model, else a new area.
		/// </summary>
		public PlotArea GetCompatiblePlotArea(ChartModel model, Series sourceSeries, Series targetSeries)
		{
			PlotArea preferredPlotArea = this.GetPlotArea(model, sourceSeries);
			// This area is created only to learn the needed kind and is dropped if an existing
			// area matches.
			PlotArea targetPlotArea = this.CreatePlotArea(targetSeries.GetType());
			Type targetPlotAreaType = targetPlotArea.GetType();
			if (preferredPlotArea != null && preferredPlotArea.GetType() == targetPlotAreaType)
				return preferredPlotArea;
			else
			{
				foreach (PlotArea plotArea in model.PlotAreas)
				{
					if (plotArea.GetType() == targetPlotAreaType)
						return plotArea;
				}
				if (preferredPlotArea != null)
				{
					// A new area takes its layout from the source series' area so the chart keeps
					// its placement; with no such area, defaults from InitPlotArea apply.
					targetPlotArea.Size = preferredPlotArea.Size;
					targetPlotArea.Location = preferredPlotArea.Location;
					targetPlotArea.ManualLayout = preferredPlotArea.ManualLayout;
					targetPlotArea.VaryColorMultiSeries = preferredPlotArea.VaryColorMultiSeries;
				}
				else
					Instance.InitPlotArea(targetPlotArea);
                this.CreateDefaultLight(targetPlotArea);
				// The new area goes right after the source series' area, or at the end when that
				// area is not in the list or is already last.
				int index = model.PlotAreas.IndexOf(preferredPlotArea);
				if (index == -1 || index == model.PlotAreas.Count - 1)
					model.PlotAreas.Add(targetPlotArea);
				else
					model.PlotAreas.Insert(index + 1, targetPlotArea);
				return targetPlotArea;
			}
		}

		/// <summary>
		/// Builds selection info holding the plot area, parent composite series (if any), series
		/// and point index, and makes it the chart's selected object.
		/// </summary>
		public void SetSeriesAsSelectedObject(SpreadChart chart, Series series, int pointIndex)
		{
			object container = chart.GetSeriesContainer(series);
			// A series the chart does not contain leaves the selection unchanged.
			if (container == null)
				return;
			Series parentSeries = container as Series;
			// When the container is a composite series, the plot area is looked up through the
			// model instead.
			SeriesInfo seriesInfo = new SeriesInfo(parentSeries == null ? (PlotArea)container : Instance.GetPlotArea(chart.Model, series), parentSeries, series, pointIndex);
			chart.SelectedObject = seriesInfo;

			RalraNo spread = (RalraNo)chart.Parent;
			// If this chart is the active windowless object of its parent, the indicator is hidden
			// and shown again for the new selection.
			if (spread != null && spread.ActiveWindowlessObject == chart)
			{
				SpreadView spreadView = spread.GetRootWorkbook();
				spreadView.HideChartIndicator();
				spreadView.ShowChartIndicator(chart);
			}
		}

		/// <summary>
		/// Checks each plot area's direct series, then the inner series of its composites; the
		/// first matching area wins, and a null or unknown series gives null.
		/// </summary>
		public PlotArea GetPlotArea(ChartModel model, Series series)
		{
			if (series == null)
				return null;
			foreach (PlotArea plotArea in model.PlotAreas)
			{
				if (plotArea.Series.Contains(series))
					return plotArea;
				foreach (Series compositeSeries in plotArea.Series)
				{
					if (compositeSeries is ICompositeSeries && ((ICompositeSeries)compositeSeries).Series.Contains(series))
						return plotArea;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets default layout: location 0.15, 0.15, size 0.6, 0.6, rotation -21, elevation 15,
		/// automatic layout, no per-series color variation, plus a default light.
		/// </summary>
		public void InitPlotArea(PlotArea preferredPlotArea)
		{
			preferredPlotArea.Location = new PointF(0.15f, 0.15f);
			preferredPlotArea.Size = new SizeF(0.6f, 0.6f);
			preferredPlotArea.Rotation = -21;
			preferredPlotArea.Elevation = 15;
			preferredPlotArea.ManualLayout = false;
			preferredPlotArea.VaryColorMultiSeries = false;
            this.CreateDefaultLight(preferredPlotArea);
        }

		/// <summary>
		/// True only when every argument is a SeriesDataField, or a DoubleCollection whose data
		/// source is a SeriesDataField or which is empty with no source.
		/// </summary>
		private bool IsSeriesDataField(bool hasCategory, params object[] objects)
		{
			foreach (object value in objects)
			{
				// A null value is skipped only when hasCategory is set and the first argument is
				// also null.
				if (hasCategory && value == null && value == objects[0])
					continue;

				if (value is DoubleCollection)
				{
					DoubleCollection dc = (DoubleCollection)value;
					object ds = dc.DataSource;
					if (ds == null && dc.Count > 0)
						return false;
					else if (ds != null && !(ds is SeriesDataField))
						return false;
				}
				else if (value == null || !(value is SeriesDataField))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Casts each argument in order; a null stays null and any non-field value throws
		/// InvalidCastException.
		/// </summary>
		private SeriesDataField[] CreateSeriesDataFieldArray(params object[] objects)
		{
			int length = objects.Length;
			SeriesDataField[] array = new SeriesDataField[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = (SeriesDataField)objects[i];
			}
			return array;
		}

		/// <summary>
		/// Reads Percent for the four stacked series kinds; any other series, or null, gives false.
		/// </summary>
		public bool GetStackedSeriesPercent(Series series)
		{
			if (series != null)
			{
				if (series is StackedAreaSeries)
					return ((StackedAreaSeries)series).Percent;
				else if (series is StackedBarSeries)
					return ((StackedBarSeries)series).Percent;
				else if (series is StackedLineSeries)
					return ((StackedLineSeries)series).Percent;
				else if (series is StackedPointSeries)
					return ((StackedPointSeries)series).Percent;
			}
			return false;
		}

		/// <summary>
		/// Series that are not one of the four stacked kinds are left unchanged.
		/// </summary>
		public void SetStackedSeriesPercent(Series series, bool percent)
		{
			if (series is StackedAreaSeries)
				((StackedAreaSeries)series).Percent = percent;
			else if (series is StackedBarSeries)
				((StackedBarSeries)series).Percent = percent;
			else if (series is StackedLineSeries)
				((StackedLineSeries)series).Percent = percent;
			else if (series is StackedPointSeries)
				((StackedPointSeries)series).Percent = percent;
		}

		/// <summary>
		/// True for series types plotted against category names; other types give false.
		/// </summary>
		public bool HasCategoryNames(Type seriesType)
		{
			if (typeof(YSeries).IsAssignableFrom(seriesType) ||
				typeof(RadarSeries).IsAssignableFrom(seriesType) ||
				typeof(PieSeries).IsAssignableFrom(seriesType) ||
                typeof(SunburstSeries).IsAssignableFrom(seriesType) ||
                typeof(TreemapSeries).IsAssignableFrom(seriesType))
                return true;
			else
				return false;
		}

		public bool HasAutomatedLabelArea(SpreadChart chart)
		{
			return this.HasAutomatedLabelArea(chart, false);
		}

		/// <summary>
		/// True when the chart has exactly one series (or, with checkFirstSeries, at least one),
		/// exactly one label area bound to a series data field, and the first series' name formula
		/// equals that label's formula ignoring case, so "Sheet1!B1" matches "sheet1!b1".
		/// </summary>
		public bool HasAutomatedLabelArea(SpreadChart chart, bool checkFirstSeries)
		{
			// The count is the flattened count, so one composite holding two series counts as 2.
			if (Instance.GetSeriesCount(chart.Model) == 1 || (checkFirstSeries && Instance.GetSeriesCount(chart.Model) >= 1))
			{
                if (chart.Model.LabelAreas.Count == 1 && chart.Model.LabelAreas[0].TextDataSource is SeriesDataField)
				{
					string seriesName = null;
                    object seriesNameDataSource = chart.GetSeries(0).SeriesNameDataSource;
                    if (seriesNameDataSource is SeriesDataField)
                        seriesName = ((SeriesDataField)seriesNameDataSource).Formula;
					return seriesName != null && seriesName.Equals(((SeriesDataField)chart.Model.LabelAreas[0].TextDataSource).Formula, StringComparison.OrdinalIgnoreCase);
				}
			}
			return false;
		}

		/// <summary>
		/// True only when no series with data has a category-name type; a chart with no such series
		/// gives true.
		/// </summary>
		public bool DoNotHaveCategoryNames(SpreadChart chart)
		{
			foreach (Series series in chart.SeriesContainsData)
			{
				if (this.HasCategoryNames(series.GetType()))
					return false;
			}
			return true;
		}
		#endregion
	}
}
