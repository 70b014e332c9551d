/*
 * Answers and edits how Spread chart series are bound to data. The visibility and presence checks
 * build a series data source through CreateSeriesDataSource and treat a null result as having
 * none. ContainsDataSource and ClearDataSource walk the same ordered chain of concrete series
 * types, testing or nulling the DataSource of each value collection the matched type exposes.
 * CopyDataSource moves a source series' binding onto a target series. It compares the data row
 * counts of the two types, less one when a type has no category names, to decide whether fields
 * pass as they are, get padded with constant fields, get rearranged for XYZSurfaceSeries, or get
 * copied field by field. Composite series can only be a copy target, and then their first inner
 * series receives the binding.
 */
using System;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	internal partial class SpreadChartExtension
	{
		/// <summary>
		/// Returns false for a hidden series. Otherwise it returns true unless the series has a
		/// data source in which every non-null field is not visible and has a data setting that
		/// hides hidden data. Composite series, series with no data source and sources whose fields
		/// are all null count as visible.
		/// </summary>
		internal bool CheckVisibleOfSeries(FarPoint.Win.Chart.Series series)
		{
			if (!series.Visible)
			{
				return false;
			}
			// Composite series skip data source creation, so they fall into the visible case
			// below.
			FarPoint.Win.Spread.Chart.SeriesDataSource seriesDataSource = null;
			if (!(series is FarPoint.Win.Chart.ICompositeSeries))
			{
				seriesDataSource = CreateSeriesDataSource(series, null);
			}
			if (seriesDataSource == null)
			{
				return true;
			}
			// Records whether any non-null field was seen, so a source holding only null fields is
			// not reported as hidden.
			bool flag = false;
			foreach (FarPoint.Win.Spread.Chart.SeriesDataField item in seriesDataSource.Data)
			{
				if (item != null)
				{
					flag = true;
					// One shown field is enough to keep the series visible: a field with no data
					// setting, a setting that shows hidden data, or a visible field.
					if (item.DataSetting == null || item.DataSetting.ShowHiddenData || item.Visible)
					{
						return true;
					}
				}
			}
			if (!flag)
			{
				return true;
			}
			// Reached only when at least one field existed and every such field was hidden under
			// its own setting.
			return false;
		}

		/// <summary>
		/// A series counts as bound when CreateSeriesDataSource, called without a chart, returns a
		/// non-null result for it.
		/// </summary>
		private bool ContainsSeriesDataSource(FarPoint.Win.Chart.Series series)
		{
			return CreateSeriesDataSource(series, null) != null;
		}

		/// <summary>
		/// Returns true as soon as one series in the chart's SeriesContainsData yields no series
		/// data source; an empty collection gives false.
		/// </summary>
		public bool ContainsNonSeriesDataSource(FarPoint.Win.Spread.Chart.SpreadChart chart)
		{
			foreach (FarPoint.Win.Chart.Series item in ((FarPoint.Win.Spread.Chart.ChartShape)chart).SeriesContainsData)
			{
				if (!ContainsSeriesDataSource(item))
				{
					return true;
				}
			}
			return false;
		}

		public bool ContainsNonSeriesDataSource(FarPoint.Win.Chart.Series series)
		{
			return !ContainsSeriesDataSource(series);
		}

		/// <summary>
		/// Tests whether the series name, the category names or any value collection of the series
		/// has a DataSource set. Value branches return at once, so only the first matching value
		/// type is checked. A type missing from the list, with no name or category binding, returns
		/// false.
		/// </summary>
		private bool ContainsDataSource(FarPoint.Win.Chart.Series sourceSeries)
		{
			if (sourceSeries.SeriesNameDataSource != null)
			{
				return true;
			}
			// Category names are checked for YSeries and RadarSeries before the value types; a
			// null binding here falls through to the value checks.
			if (sourceSeries is FarPoint.Win.Chart.YSeries && ((FarPoint.Win.Chart.YSeries)sourceSeries).CategoryNames.DataSource != null)
			{
				return true;
			}
			if (sourceSeries is FarPoint.Win.Chart.RadarSeries && ((FarPoint.Win.Chart.RadarSeries)sourceSeries).CategoryNames.DataSource != null)
			{
				return true;
			}
			if (sourceSeries is FarPoint.Win.Chart.LineSeries)
			{
				FarPoint.Win.Chart.LineSeries lineSeries = (FarPoint.Win.Chart.LineSeries)sourceSeries;
				return lineSeries.Values.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.PointSeries)
			{
				FarPoint.Win.Chart.PointSeries pointSeries = (FarPoint.Win.Chart.PointSeries)sourceSeries;
				return pointSeries.Values.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.BarSeries)
			{
				FarPoint.Win.Chart.BarSeries barSeries = (FarPoint.Win.Chart.BarSeries)sourceSeries;
				return barSeries.Values.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.HighLowBarSeries)
			{
				FarPoint.Win.Chart.HighLowBarSeries highLowBarSeries = (FarPoint.Win.Chart.HighLowBarSeries)sourceSeries;
				// Multi-value types count as bound when any one of their collections is bound.
				return highLowBarSeries.HighValues.DataSource != null || highLowBarSeries.LowValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.HighLowCloseSeries)
			{
				FarPoint.Win.Chart.HighLowCloseSeries highLowCloseSeries = (FarPoint.Win.Chart.HighLowCloseSeries)sourceSeries;
				return highLowCloseSeries.HighValues.DataSource != null || highLowCloseSeries.LowValues.DataSource != null || highLowCloseSeries.CloseValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.OpenHighLowCloseSeries)
			{
				FarPoint.Win.Chart.OpenHighLowCloseSeries openHighLowCloseSeries = (FarPoint.Win.Chart.OpenHighLowCloseSeries)sourceSeries;
				return openHighLowCloseSeries.HighValues.DataSource != null || openHighLowCloseSeries.LowValues.DataSource != null || openHighLowCloseSeries.CloseValues.DataSource != null || openHighLowCloseSeries.OpenValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.CandlestickSeries)
			{
				FarPoint.Win.Chart.CandlestickSeries candlestickSeries = (FarPoint.Win.Chart.CandlestickSeries)sourceSeries;
				return candlestickSeries.HighValues.DataSource != null || candlestickSeries.LowValues.DataSource != null || candlestickSeries.CloseValues.DataSource != null || candlestickSeries.OpenValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.AreaSeries)
			{
				FarPoint.Win.Chart.AreaSeries areaSeries = (FarPoint.Win.Chart.AreaSeries)sourceSeries;
				return areaSeries.Values.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.HighLowAreaSeries)
			{
				FarPoint.Win.Chart.HighLowAreaSeries highLowAreaSeries = (FarPoint.Win.Chart.HighLowAreaSeries)sourceSeries;
				return highLowAreaSeries.HighValues.DataSource != null || highLowAreaSeries.LowValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.XYLineSeries)
			{
				FarPoint.Win.Chart.XYLineSeries xYLineSeries = (FarPoint.Win.Chart.XYLineSeries)sourceSeries;
				return xYLineSeries.XValues.DataSource != null || xYLineSeries.YValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.XYPointSeries)
			{
				FarPoint.Win.Chart.XYPointSeries xYPointSeries = (FarPoint.Win.Chart.XYPointSeries)sourceSeries;
				return xYPointSeries.XValues.DataSource != null || xYPointSeries.YValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.XYBubbleSeries)
			{
				FarPoint.Win.Chart.XYBubbleSeries xYBubbleSeries = (FarPoint.Win.Chart.XYBubbleSeries)sourceSeries;
				return xYBubbleSeries.XValues.DataSource != null || xYBubbleSeries.YValues.DataSource != null || xYBubbleSeries.SizeValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.XYZLineSeries)
			{
				FarPoint.Win.Chart.XYZLineSeries xYZLineSeries = (FarPoint.Win.Chart.XYZLineSeries)sourceSeries;
				return xYZLineSeries.XValues.DataSource != null || xYZLineSeries.YValues.DataSource != null || xYZLineSeries.ZValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.XYZPointSeries)
			{
				FarPoint.Win.Chart.XYZPointSeries xYZPointSeries = (FarPoint.Win.Chart.XYZPointSeries)sourceSeries;
				return xYZPointSeries.XValues.DataSource != null || xYZPointSeries.YValues.DataSource != null || xYZPointSeries.ZValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.XYZSurfaceSeries)
			{
				FarPoint.Win.Chart.XYZSurfaceSeries xYZSurfaceSeries = (FarPoint.Win.Chart.XYZSurfaceSeries)sourceSeries;
				// A surface series holds a list of value collections; any bound one is enough, and
				// an empty list gives false.
				foreach (FarPoint.Win.Chart.DoubleCollection value in xYZSurfaceSeries.Values)
				{
					if (value.DataSource != null)
					{
						return true;
					}
				}
				return false;
			}
			if (sourceSeries is FarPoint.Win.Chart.PieSeries)
			{
				FarPoint.Win.Chart.PieSeries pieSeries = (FarPoint.Win.Chart.PieSeries)sourceSeries;
				return pieSeries.CategoryNames.DataSource != null || pieSeries.Values.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.PolarLineSeries)
			{
				FarPoint.Win.Chart.PolarLineSeries polarLineSeries = (FarPoint.Win.Chart.PolarLineSeries)sourceSeries;
				return polarLineSeries.XValues.DataSource != null || polarLineSeries.YValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.PolarPointSeries)
			{
				FarPoint.Win.Chart.PolarPointSeries polarPointSeries = (FarPoint.Win.Chart.PolarPointSeries)sourceSeries;
				return polarPointSeries.XValues.DataSource != null || polarPointSeries.YValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.PolarAreaSeries)
			{
				FarPoint.Win.Chart.PolarAreaSeries polarAreaSeries = (FarPoint.Win.Chart.PolarAreaSeries)sourceSeries;
				return polarAreaSeries.XValues.DataSource != null || polarAreaSeries.YValues.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.RadarLineSeries)
			{
				FarPoint.Win.Chart.RadarLineSeries radarLineSeries = (FarPoint.Win.Chart.RadarLineSeries)sourceSeries;
				return radarLineSeries.Values.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.RadarPointSeries)
			{
				FarPoint.Win.Chart.RadarPointSeries radarPointSeries = (FarPoint.Win.Chart.RadarPointSeries)sourceSeries;
				return radarPointSeries.Values.DataSource != null;
			}
			if (sourceSeries is FarPoint.Win.Chart.RadarAreaSeries)
			{
				FarPoint.Win.Chart.RadarAreaSeries radarAreaSeries = (FarPoint.Win.Chart.RadarAreaSeries)sourceSeries;
				return radarAreaSeries.Values.DataSource != null;
			}
			return false;
		}

		/// <summary>
		/// Nulls the bindings that ContainsDataSource tests, walking the same type order. A null
		/// series is ignored.
		/// </summary>
		public void ClearDataSource(FarPoint.Win.Chart.Series sourceSeries)
		{
			if (sourceSeries == null)
			{
				return;
			}
			if (sourceSeries.SeriesNameDataSource != null)
			{
				sourceSeries.SeriesNameDataSource = null;
			}
			// Category names are cleared for YSeries, or else RadarSeries, apart from the value
			// chain that follows.
			if (sourceSeries is FarPoint.Win.Chart.YSeries)
			{
				((FarPoint.Win.Chart.YSeries)sourceSeries).CategoryNames.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.RadarSeries)
			{
				((FarPoint.Win.Chart.RadarSeries)sourceSeries).CategoryNames.DataSource = null;
			}
			// The first matching type wins, as in ContainsDataSource. A series that matches
			// several tests has only the earliest branch's collections cleared.
			if (sourceSeries is FarPoint.Win.Chart.LineSeries)
			{
				FarPoint.Win.Chart.LineSeries lineSeries = (FarPoint.Win.Chart.LineSeries)sourceSeries;
				lineSeries.Values.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.PointSeries)
			{
				FarPoint.Win.Chart.PointSeries pointSeries = (FarPoint.Win.Chart.PointSeries)sourceSeries;
				pointSeries.Values.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.BarSeries)
			{
				FarPoint.Win.Chart.BarSeries barSeries = (FarPoint.Win.Chart.BarSeries)sourceSeries;
				barSeries.Values.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.HighLowBarSeries)
			{
				FarPoint.Win.Chart.HighLowBarSeries highLowBarSeries = (FarPoint.Win.Chart.HighLowBarSeries)sourceSeries;
				highLowBarSeries.HighValues.DataSource = null;
				highLowBarSeries.LowValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.HighLowCloseSeries)
			{
				FarPoint.Win.Chart.HighLowCloseSeries highLowCloseSeries = (FarPoint.Win.Chart.HighLowCloseSeries)sourceSeries;
				highLowCloseSeries.HighValues.DataSource = null;
				highLowCloseSeries.LowValues.DataSource = null;
				highLowCloseSeries.CloseValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.OpenHighLowCloseSeries)
			{
				FarPoint.Win.Chart.OpenHighLowCloseSeries openHighLowCloseSeries = (FarPoint.Win.Chart.OpenHighLowCloseSeries)sourceSeries;
				openHighLowCloseSeries.HighValues.DataSource = null;
				openHighLowCloseSeries.LowValues.DataSource = null;
				openHighLowCloseSeries.CloseValues.DataSource = null;
				openHighLowCloseSeries.OpenValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.CandlestickSeries)
			{
				FarPoint.Win.Chart.CandlestickSeries candlestickSeries = (FarPoint.Win.Chart.CandlestickSeries)sourceSeries;
				candlestickSeries.HighValues.DataSource = null;
				candlestickSeries.LowValues.DataSource = null;
				candlestickSeries.CloseValues.DataSource = null;
				candlestickSeries.OpenValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.AreaSeries)
			{
				FarPoint.Win.Chart.AreaSeries areaSeries = (FarPoint.Win.Chart.AreaSeries)sourceSeries;
				areaSeries.Values.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.HighLowAreaSeries)
			{
				FarPoint.Win.Chart.HighLowAreaSeries highLowAreaSeries = (FarPoint.Win.Chart.HighLowAreaSeries)sourceSeries;
				highLowAreaSeries.HighValues.DataSource = null;
				highLowAreaSeries.LowValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.XYLineSeries)
			{
				FarPoint.Win.Chart.XYLineSeries xYLineSeries = (FarPoint.Win.Chart.XYLineSeries)sourceSeries;
				xYLineSeries.XValues.DataSource = null;
				xYLineSeries.YValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.XYPointSeries)
			{
				FarPoint.Win.Chart.XYPointSeries xYPointSeries = (FarPoint.Win.Chart.XYPointSeries)sourceSeries;
				xYPointSeries.XValues.DataSource = null;
				xYPointSeries.YValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.XYBubbleSeries)
			{
				FarPoint.Win.Chart.XYBubbleSeries xYBubbleSeries = (FarPoint.Win.Chart.XYBubbleSeries)sourceSeries;
				xYBubbleSeries.XValues.DataSource = null;
				xYBubbleSeries.YValues.DataSource = null;
				xYBubbleSeries.SizeValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.XYZLineSeries)
			{
				FarPoint.Win.Chart.XYZLineSeries xYZLineSeries = (FarPoint.Win.Chart.XYZLineSeries)sourceSeries;
				xYZLineSeries.XValues.DataSource = null;
				xYZLineSeries.YValues.DataSource = null;
				xYZLineSeries.ZValues.DataSource = null;
			}
			else if (sourceSeries is FarPoint.Win.Chart.XYZPointSeries)
			{
				FarPoint.Win.Chart.XYZPointSeries xYZPointSeries = (FarPoint.Win.Chart.XYZPointSeries)sourceSeries;
				xYZPointSeries.XValues.DataSource = null;
				xYZPointSeries.YValues.DataSource = null;
				xYZPointSeries.ZValues.DataSource = null;
			}
			else
			{
				if (sourceSeries is FarPoint.Win.Chart.XYZSurfaceSeries)
				{
					FarPoint.Win.Chart.XYZSurfaceSeries xYZSurfaceSeries = (FarPoint.Win.Chart.XYZSurfaceSeries)sourceSeries;
					// Each value collection of a surface series is unbound but stays in the list.
					foreach (FarPoint.Win.Chart.DoubleCollection value in xYZSurfaceSeries.Values)
					{
						value.DataSource = null;
					}
					return;
				}
				if (sourceSeries is FarPoint.Win.Chart.PieSeries)
				{
					FarPoint.Win.Chart.PieSeries pieSeries = (FarPoint.Win.Chart.PieSeries)sourceSeries;
					pieSeries.CategoryNames.DataSource = null;
					pieSeries.Values.DataSource = null;
				}
				else if (sourceSeries is FarPoint.Win.Chart.PolarLineSeries)
				{
					FarPoint.Win.Chart.PolarLineSeries polarLineSeries = (FarPoint.Win.Chart.PolarLineSeries)sourceSeries;
					polarLineSeries.XValues.DataSource = null;
					polarLineSeries.YValues.DataSource = null;
				}
				else if (sourceSeries is FarPoint.Win.Chart.PolarPointSeries)
				{
					FarPoint.Win.Chart.PolarPointSeries polarPointSeries = (FarPoint.Win.Chart.PolarPointSeries)sourceSeries;
					polarPointSeries.XValues.DataSource = null;
					polarPointSeries.YValues.DataSource = null;
				}
				else if (sourceSeries is FarPoint.Win.Chart.PolarAreaSeries)
				{
					FarPoint.Win.Chart.PolarAreaSeries polarAreaSeries = (FarPoint.Win.Chart.PolarAreaSeries)sourceSeries;
					polarAreaSeries.XValues.DataSource = null;
					polarAreaSeries.YValues.DataSource = null;
				}
				else if (sourceSeries is FarPoint.Win.Chart.RadarLineSeries)
				{
					FarPoint.Win.Chart.RadarLineSeries radarLineSeries = (FarPoint.Win.Chart.RadarLineSeries)sourceSeries;
					radarLineSeries.Values.DataSource = null;
				}
				else if (sourceSeries is FarPoint.Win.Chart.RadarPointSeries)
				{
					FarPoint.Win.Chart.RadarPointSeries radarPointSeries = (FarPoint.Win.Chart.RadarPointSeries)sourceSeries;
					radarPointSeries.Values.DataSource = null;
				}
				else if (sourceSeries is FarPoint.Win.Chart.RadarAreaSeries)
				{
					FarPoint.Win.Chart.RadarAreaSeries radarAreaSeries = (FarPoint.Win.Chart.RadarAreaSeries)sourceSeries;
					radarAreaSeries.Values.DataSource = null;
				}
			}
		}

		/// <summary>
		/// Transfers the data binding of sourceSeries onto targetSeries. A composite source throws
		/// ArgumentException. A composite target throws when it has no inner series, and otherwise
		/// is replaced by its first inner series. With a series data source, the row counts choose
		/// the path; without one, a source whose collections are bound is copied field by field
		/// only when both types report the same row count.
		/// </summary>
		public void CopyDataSource(FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series targetSeries, FarPoint.Win.Spread.Chart.SpreadChart chart)
		{
			if (sourceSeries is FarPoint.Win.Chart.ICompositeSeries)
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_DataSourceNotSupportedByCompositeSeries, "sourceSeries");
			}
			if (targetSeries is FarPoint.Win.Chart.ICompositeSeries)
			{
				FarPoint.Win.Chart.ICompositeSeries compositeSeries = (FarPoint.Win.Chart.ICompositeSeries)targetSeries;
				if (compositeSeries.Series.Count == 0)
				{
					throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CompositeSeries_InnerSeriesRequired, "targetSeries");
				}
				targetSeries = compositeSeries.Series[0];
			}
			// HasCategoryNames is called on the static Instance rather than on this object.
			SpreadChartExtension instance = SpreadChartExtension.Instance;
			FarPoint.Win.Spread.Chart.SeriesDataSource seriesDataSource = CreateSeriesDataSource(sourceSeries, chart);
			if (seriesDataSource != null)
			{
				Type type = sourceSeries.GetType();
				Type type2 = targetSeries.GetType();
				// num and num2 are the data row counts of the source and target types. The code
				// treats -1 as an XYZSurfaceSeries: the casts in the -1 branches throw for any
				// other type.
				int num = GetDataRowCount(sourceSeries.GetType());
				// Without category names the count drops by one; for example, a type reporting 3
				// rows with no category names gives 2. When the source has a category it is cloned
				// first, and the clone is what the steps below change.
				if (!instance.HasCategoryNames(type) && num != -1)
				{
					if (seriesDataSource.Category != null)
					{
						seriesDataSource = seriesDataSource.Clone();
					}
					num--;
				}
				int num2 = GetDataRowCount(targetSeries.GetType());
				if (!instance.HasCategoryNames(type2) && num2 != -1)
				{
					num2--;
				}
				// The target is a surface series.
				if (num2 == -1)
				{
					if (num != -1)
					{
						// The category is detached from the source. It is reinserted as the first
						// data field only when it has segments and none of its sheet ranges is
						// two-dimensional; otherwise it is dropped.
						FarPoint.Win.Spread.Chart.SeriesDataField category = seriesDataSource.Category;
						if (category != null)
						{
							seriesDataSource.Category = null;
							if (category.Segments != null && category.Segments.Count > 0)
							{
								bool flag = false;
								foreach (FarPoint.Win.Spread.Chart.ISegmentData item in category.Segments)
								{
									if (item is FarPoint.Win.Spread.Chart.SheetCellRange)
									{
										// Ranges are cloned so that -1 row or column markers can
										// be widened for the test without touching the category.
										// Example: Column -1 on a 10-column sheet with Row 3 and
										// RowCount 1 becomes Column 0, ColumnCount 10, RowCount 1,
										// which is not two-dimensional.
										FarPoint.Win.Spread.Chart.SheetCellRange sheetCellRange = ((FarPoint.Win.Spread.Chart.SheetCellRange)item).Clone();
										if (sheetCellRange.SheetView != null)
										{
											if (sheetCellRange.Column == -1)
											{
												sheetCellRange.Column = 0;
												sheetCellRange.ColumnCount = sheetCellRange.SheetView.ColumnCount;
											}
											if (sheetCellRange.Row == -1)
											{
												sheetCellRange.Row = 0;
												sheetCellRange.RowCount = sheetCellRange.SheetView.RowCount;
											}
										}
										// A range whose SheetView is null keeps its -1 markers and
										// is judged only by its stored counts.
										flag |= (sheetCellRange.ColumnCount > 1 && sheetCellRange.RowCount > 1);
									}
								}
								if (!flag)
								{
									category.DataType = FarPoint.Win.Spread.Chart.SegmentDataType.Category;
									seriesDataSource.InsertData(0, category);
								}
							}
						}
						AssignDataSource(targetSeries, seriesDataSource);
						// The literal series name is copied only when the source's name is not
						// bound to data.
						if (sourceSeries.SeriesNameDataSource == null)
						{
							targetSeries.SeriesName = sourceSeries.SeriesName;
						}
					}
					else
					{
						// Both series are surfaces. The name binding is shared, and the target's
						// value list is replaced by the source's own collection objects.
						FarPoint.Win.Chart.XYZSurfaceSeries xYZSurfaceSeries = (FarPoint.Win.Chart.XYZSurfaceSeries)sourceSeries;
						FarPoint.Win.Chart.XYZSurfaceSeries xYZSurfaceSeries2 = (FarPoint.Win.Chart.XYZSurfaceSeries)targetSeries;
						xYZSurfaceSeries2.SeriesNameDataSource = xYZSurfaceSeries.SeriesNameDataSource;
						if (sourceSeries.SeriesNameDataSource == null)
						{
							targetSeries.SeriesName = sourceSeries.SeriesName;
						}
						xYZSurfaceSeries2.Values.Clear();
						foreach (FarPoint.Win.Chart.DoubleCollection item2 in xYZSurfaceSeries.Values)
						{
							xYZSurfaceSeries2.Values.Add(item2);
						}
					}
				}
				else if (num == -1)
				{
					// The source is a surface and the target is not. The data setting comes from
					// the first collection's field. With more than one collection, the first
					// serves as name data and the rest as values: 4 collections give nameData from
					// Values[0] and valueData from Values[1..3] with num3 = 1. A single collection
					// gives no name data and one value field, with num3 = 0.
					FarPoint.Win.Chart.XYZSurfaceSeries xYZSurfaceSeries3 = (FarPoint.Win.Chart.XYZSurfaceSeries)sourceSeries;
					FarPoint.Win.Spread.Chart.ChartDataSetting dataSetting = ((FarPoint.Win.Spread.Chart.SeriesDataField)xYZSurfaceSeries3.Values[0].DataSource).DataSetting;
					FarPoint.Win.Spread.Chart.SeriesDataField nameData = (xYZSurfaceSeries3.Values.Count > 1) ? ((FarPoint.Win.Spread.Chart.SeriesDataField)xYZSurfaceSeries3.Values[0].DataSource) : null;
					FarPoint.Win.Spread.Chart.SeriesDataField[] valueData = new FarPoint.Win.Spread.Chart.SeriesDataField[(xYZSurfaceSeries3.Values.Count > 1) ? (xYZSurfaceSeries3.Values.Count - 1) : xYZSurfaceSeries3.Values.Count];
					int num3 = xYZSurfaceSeries3.Values.Count - valueData.Length;
					for (int i = 0; i < valueData.Length; i++)
					{
						valueData[i] = (FarPoint.Win.Spread.Chart.SeriesDataField)xYZSurfaceSeries3.Values[i + num3].DataSource;
					}
					seriesDataSource = new FarPoint.Win.Spread.Chart.SeriesDataSource(dataSetting, (FarPoint.Win.Spread.Chart.SeriesDataField)xYZSurfaceSeries3.SeriesNameDataSource, nameData, valueData);
					AssignDataSource(targetSeries, seriesDataSource);
					if (sourceSeries.SeriesNameDataSource == null)
					{
						targetSeries.SeriesName = sourceSeries.SeriesName;
					}
				}
				else if (num == num2)
				{
					// Equal counts: the fields are assigned unchanged.
					AssignDataSource(targetSeries, seriesDataSource);
					if (sourceSeries.SeriesNameDataSource == null)
					{
						targetSeries.SeriesName = sourceSeries.SeriesName;
					}
				}
				else if (num < num2)
				{
					// The target needs more fields than the source supplies, so fields are added
					// before assigning.
					int num4 = num;
					if (num4 < num2)
					{
						// The spread for the new fields comes from the first data field, or from
						// the chart's parent when that field is null; if the parent is not an
						// RalraNo, null is used.
						FarPoint.Win.Spread.RalraNo ralraNo = (seriesDataSource.Data[0] == null) ? ((((FarPoint.Win.ElementWindowless)chart).Parent is FarPoint.Win.Spread.RalraNo)?((FarPoint.Win.Spread.RalraNo)((FarPoint.Win.ElementWindowless)chart).Parent):null) : seriesDataSource.Data[0].Spread;
						// Padding starts from the actual field count, not num, so nothing is added
						// if Data.Count already reaches num2. Example: 1 field with num2 = 3 adds
						// 2 fields.
						num4 = seriesDataSource.Data.Count;
						int dataPointCount = seriesDataSource.GetDataPointCount();
						for (int j = num4; j < num2; j++)
						{
							// Each added field holds dataPointCount values from
							// CreateConstantValues with 1.0. It is typed Index, named by
							// GetAvailableDataFieldName, and shares the source's data setting.
							double[] yValues = CreateConstantValues(dataPointCount, 1.0);
							FarPoint.Win.Spread.Chart.ArraySegmentData segment = new FarPoint.Win.Spread.Chart.ArraySegmentData(yValues);
							FarPoint.Win.Spread.Chart.SeriesDataField seriesDataField = new FarPoint.Win.Spread.Chart.SeriesDataField(ralraNo, seriesDataSource.GetAvailableDataFieldName(), GetFormula(segment), FarPoint.Win.Spread.Chart.SegmentDataType.Index);
							seriesDataField.DataSetting = seriesDataSource.DataSetting;
							seriesDataSource.AddData(seriesDataField);
						}
					}
					AssignDataSource(targetSeries, seriesDataSource);
					if (sourceSeries.SeriesNameDataSource == null)
					{
						targetSeries.SeriesName = sourceSeries.SeriesName;
					}
				}
				else
				{
					// The source has more fields than the target needs; they are assigned as they
					// are.
					AssignDataSource(targetSeries, seriesDataSource);
					if (sourceSeries.SeriesNameDataSource == null)
					{
						targetSeries.SeriesName = sourceSeries.SeriesName;
					}
				}
			}
			else if (ContainsDataSource(sourceSeries))
			{
				// No series data source but bound collections: the copy goes field by field only
				// when both types report the same row count.
				if (GetDataRowCount(sourceSeries.GetType()) == GetDataRowCount(targetSeries.GetType()))
				{
					CopyDataFieldAndDataSource(sourceSeries, targetSeries, false, false);
				}
				else
				{
					NotSupportCopyDataSource(sourceSeries, targetSeries);
				}
			}
			else
			{
				CopyValues(sourceSeries, targetSeries);
				// Unbound source: when a name binding exists, it and its field are copied
				// together; otherwise the plain name is copied.
				if (sourceSeries.SeriesNameDataSource == null)
				{
					targetSeries.SeriesName = sourceSeries.SeriesName;
				}
				else
				{
					targetSeries.SeriesNameDataSource = sourceSeries.SeriesNameDataSource;
					targetSeries.SeriesNameDataField = sourceSeries.SeriesNameDataField;
				}
			}
		}

		private void NotSupportCopyDataSource(FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series targetSeries)
		{
		}

		private void CopyValues(FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series destinatiionSeries)
		{
		}

		/// <summary>
		/// Delegates to CopyDataFieldAndDataSource, passing check through and fixing the last flag
		/// to true.
		/// </summary>
		private void CopyDataField(FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series destinationSeries, bool check)
		{
			CopyDataFieldAndDataSource(sourceSeries, destinationSeries, check, true);
		}
	}
}
