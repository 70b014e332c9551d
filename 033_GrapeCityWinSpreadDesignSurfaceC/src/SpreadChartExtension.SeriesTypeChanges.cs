/*
 * Converts a chart series to another series type, removes series from a chart model, and adjusts
 * ranges and selection after charts are built or edited. ChangeSeriesType recurses through
 * composite series until it reaches plain series. For each plain series it records where the
 * source sits, removes it through RemoveSeries, and inserts the target at a matching position. It
 * then copies data and settings onto the target. Change notifications stay off while the model is
 * rebuilt and are raised once at the end, after which the selection and chart indicator are
 * refreshed.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DesignTime;
using FarPoint.Win.Spread.Model;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	internal partial class SpreadChartExtension
	{
		/// <summary>
		/// Throws NotSupportedException when needCheck is set and the source has a non-series data
		/// source, and ArgumentException when the chart does not hold the source.
		/// </summary>
		public void ChangeSeriesType(SpreadChart chart, Series sourceSeries, Series targetSeries, bool needCheck)
		{
			SpreadChartExtension spreadChartExtension = SpreadChartExtension.Instance;
			if (needCheck && spreadChartExtension.ContainsNonSeriesDataSource(sourceSeries))
			{
				throw new NotSupportedException(ExceptionStrings.RalraNo_SpreadChart_Series_CannotChangeChartType);
			}
			bool flag = spreadChartExtension.ContainsSeries(chart, sourceSeries);
			if (flag)
			{
				// The old IgnoreChanged value is kept so that the many intermediate edits raise no
				// change events; it is restored before the single OnChanged call.
				bool ignoreChanged = chart.IgnoreChanged;
				chart.IgnoreChanged = true;
				bool flag2 = false;
				int num = -1;
				FarPoint.Win.Chart.PlotArea plotArea = null;
				// Records whether the source is the selected series, so the selection can be moved
				// to the target afterwards.
				if (chart.SelectedObject is SeriesInfo)
				{
					SeriesInfo seriesInfo = (SeriesInfo)chart.SelectedObject;
					flag2 = (seriesInfo.Series == sourceSeries);
				}
				if (sourceSeries is ICompositeSeries)
				{
					ICompositeSeries compositeSeries = (ICompositeSeries)sourceSeries;
					if (compositeSeries.Series.Count == 0)
					{
						throw new ArgumentException("sourceSeries", ExceptionStrings.RalraNo_SpreadChart_CannotChangeCompositeSeries);
					}
					if (targetSeries is ICompositeSeries)
					{
						ICompositeSeries compositeSeries2 = (ICompositeSeries)targetSeries;
						// Children are paired by index and the extras are left untouched. For
						// example, a source with 3 children and a target with 2 converts only the
						// first two pairs.
						int num2 = Math.Min(compositeSeries.Series.Count, compositeSeries2.Series.Count);
						for (int i = 0; i < num2; i++)
						{
							spreadChartExtension.ChangeSeriesType(chart, compositeSeries.Series[i], compositeSeries2.Series[i], needCheck);
						}
					}
					else
					{
						// For a plain target, only the first child of the composite source is
						// converted.
						spreadChartExtension.ChangeSeriesType(chart, compositeSeries.Series[0], targetSeries, needCheck);
					}
				}
				else
				{
					if (targetSeries is ICompositeSeries)
					{
						ICompositeSeries compositeSeries3 = (ICompositeSeries)targetSeries;
						// Only Series[0] of a composite target is inserted later, so it is trimmed
						// to a single child.
						while (compositeSeries3.Series.Count > 1)
						{
							compositeSeries3.Series.RemoveAt(compositeSeries3.Series.Count - 1);
						}
					}
					plotArea = spreadChartExtension.GetCompatiblePlotArea(chart.Model, sourceSeries, targetSeries);
					int num3 = -1;
					int num4 = -1;
					int num5 = -1;
					object obj = null;
					// Positions are recorded only when the compatible plot area is the one already
					// holding the source. Otherwise num3 stays -1 and the insertion below takes
					// the else branch.
					if (plotArea == spreadChartExtension.GetPlotArea(chart.Model, sourceSeries))
					{
						obj = chart.GetSeriesContainer(chart.Model, sourceSeries);
						num3 = plotArea.Series.IndexOf(sourceSeries);
						if (obj is ICompositeSeries)
						{
							num4 = ((ICompositeSeries)obj).Series.IndexOf(sourceSeries);
							num5 = plotArea.Series.IndexOf((Series)obj);
						}
					}
					int num6 = chart.Model.PlotAreas.IndexOf(plotArea);
					int num7 = -1;
					// num7 is the index of the plot area that held the source, whether the
					// container was the plot area itself or a composite inside it.
					if (obj is FarPoint.Win.Chart.PlotArea)
					{
						num7 = chart.Model.PlotAreas.IndexOf((FarPoint.Win.Chart.PlotArea)obj);
					}
					else
					{
						num7 = chart.Model.PlotAreas.IndexOf(spreadChartExtension.GetPlotArea(chart.Model, (Series)obj));
					}
					// Checked before removal, because RemoveSeries clears automated label areas
					// once no series remain; they are recreated further down.
					bool flag3 = spreadChartExtension.HasAutomatedLabelArea(chart);
					spreadChartExtension.RemoveSeries(chart, chart.Model, sourceSeries);
					// RemoveSeries drops a plot area that becomes empty, so it is put back at its
					// recorded index.
					if (!chart.Model.PlotAreas.Contains(plotArea))
					{
						chart.Model.PlotAreas.Insert(num6, plotArea);
					}
					int count = plotArea.Series.Count;
					bool flag4 = false;
					if (num3 >= 0)
					{
						// When the last series in the area is a composite of the target's type,
						// the target's child is merged into it instead of adding a new series.
						flag4 = (count > 0 && targetSeries is ICompositeSeries && plotArea.Series[count - 1].GetType() == targetSeries.GetType());
						if (flag4)
						{
							((ICompositeSeries)plotArea.Series[count - 1]).Series.Insert(0, ((ICompositeSeries)targetSeries).Series[0]);
							num = 0;
						}
						else
						{
							if (targetSeries is ICompositeSeries)
							{
								ICompositeSeries compositeSeries4 = (ICompositeSeries)targetSeries;
								while (compositeSeries4.Series.Count > 1)
								{
									compositeSeries4.Series.RemoveAt(compositeSeries4.Series.Count - 1);
								}
							}
							plotArea.Series.Insert(num3, targetSeries);
							// num indexes the composite's children for a composite target, and the
							// plot area's series for a plain one.
							num = ((targetSeries is ICompositeSeries) ? 0 : num3);
						}
					}
					else
					{
						flag4 = (count > 0 && targetSeries is ICompositeSeries && plotArea.Series[count - 1].GetType() == targetSeries.GetType());
						if (flag4)
						{
							// The merge position depends on the order of the two plot areas: after
							// the target area the child is appended, at the same area it goes to
							// num4, and before it the child goes to the front.
							if (num7 > num6)
							{
								((ICompositeSeries)plotArea.Series[count - 1]).Series.Add(((ICompositeSeries)targetSeries).Series[0]);
							}
							else if (num7 == num6)
							{
								((ICompositeSeries)plotArea.Series[count - 1]).Series.Insert(num4, ((ICompositeSeries)targetSeries).Series[0]);
								num = num4;
							}
							else
							{
								((ICompositeSeries)plotArea.Series[count - 1]).Series.Insert(0, ((ICompositeSeries)targetSeries).Series[0]);
								num = 0;
							}
						}
						else if (num7 < num6)
						{
							plotArea.Series.Insert(0, targetSeries);
							num = 0;
						}
						else if (num4 == 0)
						{
							plotArea.Series.Insert(num5, targetSeries);
						}
						else
						{
							plotArea.Series.Add(targetSeries);
						}
					}
					// Data source is copied first, then the series settings.
					spreadChartExtension.CopyDataSource(sourceSeries, targetSeries, chart);
					spreadChartExtension.CopySeriesSetting(sourceSeries, targetSeries, true, false);
					if (flag4)
					{
						// After a merge, the existing composite becomes the target, so the
						// selection and last-modified series refer to the series actually in the
						// model.
						targetSeries = plotArea.Series[count - 1];
					}
					if (flag3)
					{
						spreadChartExtension.CreateDefaultLabelArea(chart);
					}
				}
				if (chart.GetSheetView() != null)
				{
					RalraNo ralraNo = chart.GetSheetView().RalraNo;
					// Selection and indicator updates happen only while this chart is the active
					// windowless object.
					if (ralraNo != null && ralraNo.ActiveWindowlessObject == chart)
					{
						SpreadView spreadView = ralraNo.GetRootWorkbook();
						if (flag2)
						{
							// If no index was set during insertion, the last child or last series
							// is selected.
							if (num == -1)
							{
								if (targetSeries is ICompositeSeries)
								{
									num = ((ICompositeSeries)targetSeries).Series.Count - 1;
								}
								else
								{
									num = plotArea.Series.Count - 1;
								}
							}
							SeriesInfo value = new SeriesInfo(plotArea, (targetSeries is ICompositeSeries) ? targetSeries : null, (targetSeries is ICompositeSeries) ? ((ICompositeSeries)targetSeries).Series[num] : targetSeries, -1);
							chart.SelectedObject = value;
						}
						// Hiding and then showing the indicator redraws it against the rebuilt
						// model.
						spreadView.HideChartIndicator();
						spreadView.ShowChartIndicator(chart);
					}
				}
				chart.IgnoreChanged = ignoreChanged;
				chart.OnChanged();
				chart.SetLastModifiedSeries(targetSeries);
				return;
			}
			// Reached only when the chart does not contain sourceSeries.
			throw new ArgumentException("sourceSeries", ExceptionStrings.RalraNo_SpreadChart_InvalidSeries);
		}

		/// <summary>
		/// Finds the first match, either top-level or inside a composite, and removes it. Emptied
		/// composites and emptied plot areas are removed too. The method returns right after that
		/// one removal, so no enumeration goes on over a changed collection. The chart is refreshed
		/// only when model is its own.
		/// </summary>
		public void RemoveSeries(SpreadChart chart, ChartModel model, Series removedSeries)
		{
			bool flag = SpreadChartExtension.Instance.HasAutomatedLabelArea(chart);
			foreach (FarPoint.Win.Chart.PlotArea plotArea in model.PlotAreas)
			{
				foreach (Series series in plotArea.Series)
				{
					if (series is ICompositeSeries)
					{
						ICompositeSeries compositeSeries = (ICompositeSeries)series;
						foreach (Series series2 in compositeSeries.Series)
						{
							if (series2 == removedSeries)
							{
								compositeSeries.Series.Remove(series2);
								if (compositeSeries.Series.Count == 0)
								{
									plotArea.Series.Remove(series);
									if (plotArea.Series.Count == 0)
									{
										model.PlotAreas.Remove(plotArea);
									}
								}
								if (model == chart.Model)
								{
									chart.Refresh(true);
								}
								// Automated label areas are cleared once the chart has no series
								// left.
								if (flag && SpreadChartExtension.Instance.GetSeriesCount(chart.Model) == 0)
								{
									chart.Model.LabelAreas.Clear();
								}
								return;
							}
						}
					}
					else if (series == removedSeries)
					{
						plotArea.Series.Remove(series);
						if (plotArea.Series.Count == 0)
						{
							model.PlotAreas.Remove(plotArea);
						}
						if (model == chart.Model)
						{
							chart.Refresh(true);
						}
						if (flag && SpreadChartExtension.Instance.GetSeriesCount(chart.Model) == 0)
						{
							chart.Model.LabelAreas.Clear();
						}
						return;
					}
				}
			}
		}

		/// <summary>
		/// Splits the first row off data as the category range, or the first column when
		/// isSwitchRowColumn is set. The passed data range is shrunk in place, and seriesName is
		/// aligned to it. For example, data at Row 2 with RowCount 5 gives a category at row 2, and
		/// data becomes Row 3 with RowCount 4. Returns null and leaves data unchanged when only one
		/// row or column exists.
		/// </summary>
		private SheetCellRange ExtractCategoryFromData(SheetCellRange data, SheetCellRange seriesName, bool isSwitchRowColumn)
		{
			SheetCellRange result;
			if (isSwitchRowColumn)
			{
				if (data.ColumnCount <= 1)
				{
					result = null;
				}
				else
				{
					SheetCellRange sheetCellRange = new SheetCellRange(data.SheetView, data.Row, data.Column, data.RowCount, 1);
					data.Column++;
					data.ColumnCount--;
					if (seriesName != null)
					{
						seriesName.Column = data.Column;
						seriesName.ColumnCount = data.ColumnCount;
					}
					result = sheetCellRange;
				}
			}
			else if (data.RowCount <= 1)
			{
				result = null;
			}
			else
			{
				SheetCellRange sheetCellRange2 = new SheetCellRange(data.SheetView, data.Row, data.Column, 1, data.ColumnCount);
				data.Row++;
				data.RowCount--;
				if (seriesName != null)
				{
					seriesName.Row = data.Row;
					seriesName.RowCount = data.RowCount;
				}
				result = sheetCellRange2;
			}
			return result;
		}

		/// <summary>
		/// Clears the selection when the selected series, plot area, legend area or label area is
		/// no longer in the chart model.
		/// </summary>
		private void UpdateSelectedObject(SpreadChart chart)
		{
			if (chart.SelectedObject is SeriesInfo)
			{
				SeriesInfo seriesInfo = (SeriesInfo)chart.SelectedObject;
				bool flag = SpreadChartExtension.Instance.GetSeriesIndex(chart, seriesInfo.Series) == -1;
				if (flag)
				{
					chart.SelectedObject = null;
				}
			}
			else if (chart.SelectedObject is FarPoint.Win.Chart.PlotArea)
			{
				bool flag2 = !chart.Model.PlotAreas.Contains((FarPoint.Win.Chart.PlotArea)chart.SelectedObject);
				if (flag2)
				{
					chart.SelectedObject = null;
				}
			}
			else if (chart.SelectedObject is LegendArea)
			{
				bool flag3 = !chart.Model.LegendAreas.Contains((LegendArea)chart.SelectedObject);
				if (flag3)
				{
					chart.SelectedObject = null;
				}
			}
			else if (chart.SelectedObject is LabelArea && !chart.Model.LabelAreas.Contains((LabelArea)chart.SelectedObject))
			{
				chart.SelectedObject = null;
			}
		}

		/// <summary>
		/// Calls UpdateLayout for the data range and for any category and series-name ranges;
		/// nothing happens when data is null.
		/// </summary>
		private void UpdateLayoutAfterGenerating(SpreadChart chart, FarPoint.Win.Spread.SheetView sheetview, CellRange data, CellRange category, CellRange seriesName)
		{
			if (data != null)
			{
				this.UpdateLayout(chart, sheetview, data.Row, data.Column, data.RowCount, data.ColumnCount, false);
				if (category != null)
				{
					this.UpdateLayout(chart, sheetview, category.Row, category.Column, category.RowCount, category.ColumnCount, false);
				}
				if (seriesName != null)
				{
					this.UpdateLayout(chart, sheetview, seriesName.Row, seriesName.Column, seriesName.RowCount, seriesName.ColumnCount, false);
				}
			}
		}
	}
}
