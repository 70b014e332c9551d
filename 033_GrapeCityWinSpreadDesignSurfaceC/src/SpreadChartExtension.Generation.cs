/*
 * Builds or rebuilds a spreadsheet chart's series from three sheet ranges: data values, optional
 * category labels and optional series names. GenerateFromCellRanges first maps the ranges onto the
 * sheet and, when autoSwitch is set, picks the orientation. It can peel a category line off the
 * data and checks that label ranges sit before the data. It then reads the ranges the chart
 * already uses through a ChartIndicatorAdapter and works out how many series are needed. For each
 * series it builds formula-backed SeriesDataField objects with a Parser, reusing existing series
 * before creating new ones, then trims extra series and refreshes. GetSeries picks the n-th series
 * that carries data.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using Parser = FarPoint.Win.Spread.Model.Parser;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	internal partial class SpreadChartExtension
	{
		/// <summary>
		/// Returns the orientation it used: true means each series reads one column of data, with
		/// categories running down a column; false means each series reads one row. isSwapRowColumn
		/// is the chart's current orientation and willBeSwapRowColumn is the requested one. When
		/// all three ranges are null, the plot areas are cleared and false is returned.
		/// </summary>
		private bool GenerateFromCellRanges(SpreadChart chart, SheetView sheetView, CellRange category, CellRange seriesName, CellRange data, bool isSwapRowColumn, bool willBeSwapRowColumn, bool autoSwitch, bool autoCreateCategory)
		{
			bool hasLabel = this.HasAutomatedLabelArea(chart);
			if (data == null && category == null && seriesName == null)
			{
				chart.Model.PlotAreas.Clear();
				return false;
			}
			// A category or series-name range without a data range is rejected, because every
			// later step measures against data.
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			RalraNo spread = null;

			// spread stays null when the chart has no sheet view. Otherwise chart.Parent is
			// preferred when it is a RalraNo, falling back to the sheet's one. The value is passed
			// into every SeriesDataField created below.
			if (chart.GetSheetView() != null)
			{
				spread = chart.Parent is RalraNo ? (RalraNo)chart.Parent : sheetView.RalraNo;
			}
			// The parameters are reassigned to the ranges GetRealSheetCellRange returns for this
			// sheetView. All later shifting and validation works on these results.
			if (category != null)
			{
				category = GetRealSheetCellRange(new SheetCellRange(sheetView, category.Row, category.Column, category.RowCount, category.ColumnCount));
			}
			if (seriesName != null)
			{
				seriesName = GetRealSheetCellRange(new SheetCellRange(sheetView, seriesName.Row, seriesName.Column, seriesName.RowCount, seriesName.ColumnCount));
			}
			if (data != null)
			{
				data = GetRealSheetCellRange(new SheetCellRange(sheetView, data.Row, data.Column, data.RowCount, data.ColumnCount));
			}

			// The orientation follows the label positions. For example, category A2:A5 with data
			// B2:D5 sits in a different column, so each column becomes a series (true). Names
			// B1:D1 with data B2:D5 sit in a different row, which also gives true. If both labels
			// are given and imply different orientations, an exception is thrown. With no labels,
			// data taller than it is wide, such as 10x3, gives true.
			if (autoSwitch)
			{
				if (category != null)
				{
					if (data.Column != category.Column)
					{
						willBeSwapRowColumn = true;
					}
					else
					{
						willBeSwapRowColumn = false;
					}
				}
				if (seriesName != null)
				{
					bool tmp = !(data.Row == seriesName.Row);
					if (category != null && willBeSwapRowColumn != tmp)
					{
						throw new Exception(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_SpreadChart_InvalidCategoryAndSeriesNameRef);
					}
					willBeSwapRowColumn = tmp;
				}
				if (category == null && seriesName == null)
				{
					willBeSwapRowColumn = data.RowCount > data.ColumnCount;
				}
			}

			// The target type is taken from the chart's last modified series, and surface series
			// are counted as carrying categories. When the flag is false, each series consumes
			// dataRowCount - 1 data lines instead of dataRowCount; this rule recurs throughout the
			// method.
			Type seriesType = chart.LastModifiedSeries.GetType();
			bool seriesContainsCategory = HasCategoryNames(seriesType);
			// XYZSurfaceSeries
			if(typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(seriesType))
			{
				seriesContainsCategory = true;
			}

			// The first line of the data becomes the category. For example, with per-row series
			// and data A1:D5, the category is A1:D1 and the data shrinks to A2:D5. A series-name
			// range is shifted and shrunk by one line the same way, so it stays aligned with the
			// data. Data with only one row or one column is left unchanged.
			if (autoCreateCategory && category == null && !seriesContainsCategory)
			{
				if (willBeSwapRowColumn)
				{
					if (data.ColumnCount > 1 && data.RowCount > 1)
					{
						category = new CellRange(data.Row, data.Column, data.RowCount, 1);
						data.Column++;
						data.ColumnCount--;
						if (seriesName != null)
						{
							seriesName.Column++;
							seriesName.ColumnCount--;
						}
					}
				}
				else if (data.RowCount > 1 && data.ColumnCount > 1)
				{
					category = new CellRange(data.Row, data.Column, 1, data.ColumnCount);
					data.Row++;
					data.RowCount--;
					if (seriesName != null)
					{
						seriesName.Row++;
						seriesName.RowCount--;
					}
				}
			}

			// Only rejects the data when both counts are zero or less, for example after the
			// category was peeled off.
			if (data.ColumnCount <= 0 && data.RowCount <= 0)
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_SpreadChart_EmptyDataRef, "data");
			}

			CellRange axisLabelRange = null;
			CellRange seriesItemNameRange = null;
			// axisLabelRange is the role that must sit directly above the data in the same
			// columns. seriesItemNameRange must sit to the left of the data in the same rows. The
			// orientation decides whether category or seriesName fills each role.
			if (seriesContainsCategory || autoSwitch || seriesName != null)
			{
				axisLabelRange = willBeSwapRowColumn ? seriesName : category;
				seriesItemNameRange = willBeSwapRowColumn ? category : seriesName;
			}
			else
			{
				// Reached only with no series name, no autoSwitch and a type without categories,
				// so only the series-name role can be filled here.
				seriesItemNameRange = seriesName;
				if (seriesContainsCategory)
				{
					axisLabelRange = category;
				}
				else
				{
					axisLabelRange = null;
				}
			}
			if (axisLabelRange != null)
			{
				// For example, data B2:D5 with an axis label at B1:D1 passes, because the columns
				// match and 1 + 1 > 2 is false. A label at B2:D2 fails, because 2 + 1 > 2 overlaps
				// the data.
				if (axisLabelRange.Column != data.Column || axisLabelRange.ColumnCount != data.ColumnCount || axisLabelRange.Row + axisLabelRange.RowCount > data.Row)
				{
					throw new Exception(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_SpreadChart_InvalidCategoryAndDataRef);
				}
			}
			if (seriesItemNameRange != null)
			{
				if (seriesItemNameRange.Row != data.Row || seriesItemNameRange.RowCount != data.RowCount || seriesItemNameRange.Column + seriesItemNameRange.ColumnCount > data.Column)
				{
					throw new Exception(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_SpreadChart_InvalidSeriesNameAndDataRef);
				}
			}


			SheetCellRange combinedAxisLabelRange = null;
			SheetCellRange combinedSeriesItemNameRange = null;
			SheetCellRange combinedCategamyRange = null;
			int seriesOffset = 0;

			// If the chart's existing data cannot be combined with its current orientation, the
			// plot areas are cleared and the combined ranges stay null, so generation starts
			// fresh. Otherwise the indicator must exist while the combined data, name and category
			// ranges are read, and it is torn down afterwards.
			ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(chart);
			if (!adapter.CanCombine(!isSwapRowColumn))
			{
				chart.Model.PlotAreas.Clear();
			}
			else
			{
				adapter.CreateIndicator();
				combinedAxisLabelRange = adapter.CombineData();
				if (combinedAxisLabelRange != null)
				{
					combinedAxisLabelRange = GetRealSheetCellRange(combinedAxisLabelRange);
				}
				combinedSeriesItemNameRange = adapter.GetSeriesName();
				if (combinedSeriesItemNameRange != null)
				{
					combinedSeriesItemNameRange = GetRealSheetCellRange(combinedSeriesItemNameRange);
				}
				combinedCategamyRange = adapter.GetCategory();
				if (combinedCategamyRange != null)
				{
					combinedCategamyRange = GetRealSheetCellRange(combinedCategamyRange);
				}
				adapter.DestoryIndicator();
			}

			Parser parser = new Parser();

			// dataRowCount is the number of data lines one series of the target type takes. A
			// value of -1 is treated as the surface case further down.
			int dataRowCount = GetDataRowCount(seriesType);
			// usedCells counts the lines already covered by the chart's combined data, measured in
			// the current orientation. remainDataCount counts what is left in the new orientation.
			// For example, 5 data rows with 3 already combined leaves 2.
			int usedCells = combinedAxisLabelRange == null ? 0 : (isSwapRowColumn ? combinedAxisLabelRange.ColumnCount : combinedAxisLabelRange.RowCount);
			int remainDataCount = (willBeSwapRowColumn ? data.ColumnCount : data.RowCount) - usedCells;
			int itemCount = 0;

			// The last existing series is inspected by counting the leading non-null entries of
			// its Data. itemCount is the number of lines it still expects, with one fewer for
			// types without categories. These lines are reserved from remainDataCount so they can
			// complete that series. A surface series reserves none.
			int seriesInUsedDataCount = GetSeriesCount(chart.Model);
			if (seriesInUsedDataCount > 0)
			{
				Series usedSeries = GetSeries(chart.Model, seriesInUsedDataCount - 1);
				SeriesIndicatorAdapter siAdapter = new SeriesIndicatorAdapter(usedSeries);
				IIndicator firstSeries = siAdapter.CreateIndicator();
				int usedDataCount = 0;
				for (int i = 0, length = firstSeries.Data.GetLength(0); i < length; i++)
				{
					if (firstSeries.Data[i] == null)
					{
						break;
					}
					usedDataCount++;
				}
				// XYZSurfaceSeries
				if (typeof(XYZSurfaceSeries).IsAssignableFrom(usedSeries.GetType()))
				{
					itemCount = 0;
				}
				else
				{
					Type chartSeriesType = usedSeries.GetType();
					itemCount = GetDataRowCount(chartSeriesType) - usedDataCount;
					bool usedSeriesContainsCategory = HasCategoryNames(chartSeriesType);
					if (!usedSeriesContainsCategory)
					{
						itemCount--;
					}
				}
				remainDataCount -= itemCount;
				siAdapter.DestoryIndicator();
			}

			// Ceiling division over the lines each series consumes. For example, 7 remaining lines
			// with dataRowCount 3 and categories gives (7+2)/3 = 3 series. Without categories each
			// series takes 2 lines, giving (7+1)/2 = 4 series. The -1 case yields one series, or
			// none if the last series is already a surface.
			int remainSeriesCount = dataRowCount == -1 ? 1 : ((remainDataCount + (seriesContainsCategory ? dataRowCount : dataRowCount - 1) - 1) / (seriesContainsCategory ? dataRowCount : dataRowCount - 1));
			if (dataRowCount == -1)
			{
				int seriesCount = Instance.GetSeriesCount(chart.Model);
				if (seriesCount > 0 && chart.GetSeries(seriesCount - 1) is FarPoint.Win.Chart.XYZSurfaceSeries)
				{
					remainSeriesCount = 0;
				}
			}
			// A negative count means the new data is smaller than the combined data. The loop
			// walks existing series from the last one, subtracting each one's line count from the
			// surplus; each step makes remainSeriesCount one more negative, which drops one more
			// series. If the last subtraction overshoots, that series is kept. For example, a
			// surplus of 2 against a 3-line series goes to -1 and is then restored to 0.
			if (remainSeriesCount < 0)
			{
				remainSeriesCount = 0;
				int invalidDataRowCount = willBeSwapRowColumn ?
					((isSwapRowColumn ? combinedAxisLabelRange.ColumnCount : combinedAxisLabelRange.RowCount) - data.ColumnCount) :
					((isSwapRowColumn ? combinedAxisLabelRange.ColumnCount : combinedAxisLabelRange.RowCount) - data.RowCount);
				for (int i = seriesInUsedDataCount - 1; i >= 0; i--)
				{
					if (invalidDataRowCount <= 0)
						break;
					remainSeriesCount--;
					invalidDataRowCount -= GetDataRowCount(GetSeries(chart.Model, i).GetType());
				}
				if (invalidDataRowCount < 0)
				{
					remainSeriesCount++;
				}
			}

			// A single existing surface series is reused as it is when the target type is also a
			// surface, so no extra series is added.
			if (seriesInUsedDataCount == 1)
			{
				XYZSurfaceSeries series = GetSeries(chart.Model, 0) as XYZSurfaceSeries;
				// XYZSurfaceSeries
				if (series != null && seriesType == typeof(XYZSurfaceSeries))
				{
					remainSeriesCount = 0;
				}
			}

			// From here on, remainSeriesCount is the total number of series the chart should hold,
			// counting both existing and new ones.
			remainSeriesCount += seriesInUsedDataCount;

			bool useR1C1Style = sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

			// A grouping model is unwrapped to its target model. Anything without INameSupport is
			// replaced by null before it is used in range expressions.
			object data_model = sheetView.Models.Data;
			if (data_model is IGroupSupport)
				data_model = (data_model as IGroupSupport).TargetModel;
			if (!(data_model is INameSupport))
				data_model = null;


			SeriesDataField catDataField = null;
			if (category != null)
			{
				ExternalRangeExpression exprCatRange = new ExternalRangeExpression(data_model, category.Row, category.Column, category.RowCount, category.ColumnCount);
				string catRangeFormula = parser.Unparse(exprCatRange, 0, 0, useR1C1Style);
				catDataField = new SeriesDataField(spread, "DataFieldCategoryName", catRangeFormula, SegmentDataType.Text);
				// Vertical orientation means each series reads a column. For types without
				// categories the field type becomes CellRange instead of Text.
				catDataField.DataOrientation = willBeSwapRowColumn ? DataOrientation.Vertical : DataOrientation.Horizontal;
			}
			SeriesDataField seriesNameDataField = null;
			int seriesCountInPlotArea = GetSeriesCount(chart.Model);
			// seriesRangeOffset accumulates the data lines consumed by the reused series. When it
			// reaches the total, the loop stops and remainSeriesCount is cut, so RemoveSeriesFrom
			// drops the rest.
			int seriesRangeOffset = 0;
			int totalUsedDataRowCount = willBeSwapRowColumn ? data.ColumnCount : data.RowCount;
			if (!seriesContainsCategory && catDataField != null)
			{
				catDataField.DataType = SegmentDataType.CellRange;
			}
			for (int index = 0; index < remainSeriesCount; index++)
			{
				if (seriesRangeOffset >= totalUsedDataRowCount)
				{
					remainSeriesCount = index;
					break;
				}

				// A reused series decides its own line count. A surface series uses its
				// Values.Count, and the last series also absorbs any leftover remainDataCount.
				Series series = index < seriesCountInPlotArea ? GetSeries(chart.Model, index) : null;
				if (series != null)
				{
					Type serieType = series.GetType();
					dataRowCount = GetDataRowCount(serieType);
					if (dataRowCount == -1)
					{
						dataRowCount = ((XYZSurfaceSeries)series).Values.Count;
						if (index == remainSeriesCount - 1)
						{
							dataRowCount += remainDataCount;
						}
					}
					seriesRangeOffset += dataRowCount;
					if (!HasCategoryNames(serieType) && !(typeof(XYZSurfaceSeries).IsAssignableFrom(serieType)))
					{
						seriesRangeOffset--;
					}
				}
				else
				{
					dataRowCount = GetDataRowCount(seriesType);
				}




				SeriesDataSource seriesSource = CreateSeriesDataSource(series, chart);
				seriesNameDataField = null;
				string seriesNameDataRange = null;
				if (index < seriesCountInPlotArea)
				{
					if (seriesName != null)
					{
						if (seriesSource != null)
						{
							seriesNameDataField = seriesSource.SeriesName;
						}
						// A series name is rebuilt only from a sheet-cell segment; a name field of
						// any other kind is discarded here.
						if (seriesName != null && seriesNameDataField != null && !(seriesNameDataField.Segments[0] is SheetCellRange))
						{
							seriesNameDataField = null;
						}
						if (seriesNameDataField == null || seriesNameDataField.Segments[0] is SheetCellRange)
						{
							SheetCellRange seriesItemSheetCellRange = seriesNameDataField == null ? null : ((SheetCellRange)seriesNameDataField.Segments[0]);
							Type currentSeriesType = GetSeries(chart.Model, index).GetType();

							ExternalRangeExpression itemCategoryRefRange;
							// With the same orientation, an existing name cell keeps its position,
							// is resized to the new name range, and is moved by the new range's
							// origin minus the combined range's origin. For example, an old name
							// at row 1 with a combined origin at row 1 and a new origin at row 3
							// ends up at row 3. Without an existing cell, the position comes from
							// seriesOffset, which is then advanced.
							if (isSwapRowColumn == willBeSwapRowColumn)
							{
								if (seriesItemSheetCellRange == null)
								{
									if (isSwapRowColumn)
									{
										seriesItemSheetCellRange = new SheetCellRange(sheetView, 0, seriesOffset, seriesName.RowCount, 1);
									}
									else
									{
										seriesItemSheetCellRange = new SheetCellRange(sheetView, seriesOffset, 0, 1, seriesName.ColumnCount);
									}
									seriesOffset += dataRowCount;
									if (!HasCategoryNames(currentSeriesType) && !(typeof(XYZSurfaceSeries).IsAssignableFrom(currentSeriesType)))
									{
										seriesOffset--;
									}
								}
								else if (isSwapRowColumn)
								{
									seriesItemSheetCellRange.RowCount = seriesName.RowCount;
								}
								else
								{
									seriesItemSheetCellRange.ColumnCount = seriesName.ColumnCount;
								}

								seriesItemSheetCellRange.Row += seriesName.Row - (combinedSeriesItemNameRange == null ? 0 : combinedSeriesItemNameRange.Row);
								seriesItemSheetCellRange.Column += seriesName.Column - (combinedSeriesItemNameRange == null ? 0 : combinedSeriesItemNameRange.Column);
							}
							else
							{
								// When the orientation flips, the old row index becomes the
								// column, and the reverse. For example, with per-column series, an
								// old name at row 4, a combined origin at row 2 and seriesName in
								// column 1 give column 4 - 2 + 1 = 3.
								if (seriesItemSheetCellRange == null)
								{
									seriesItemSheetCellRange = new SheetCellRange(sheetView, 0, 0, 0, 0);
								}
								bool containsCategory = HasCategoryNames(currentSeriesType);
								// XYZSurfaceSeries
								if (typeof(XYZSurfaceSeries).IsAssignableFrom(currentSeriesType))
								{
									containsCategory = true;
								}

								if (willBeSwapRowColumn)
								{
									seriesItemSheetCellRange.Column = seriesItemSheetCellRange.Row - (combinedSeriesItemNameRange == null ? -(seriesRangeOffset - (containsCategory ? dataRowCount : dataRowCount - 1)) : combinedSeriesItemNameRange.Row) + seriesName.Column;
									seriesItemSheetCellRange.ColumnCount = 1;
									seriesItemSheetCellRange.Row = seriesName.Row;
									seriesItemSheetCellRange.RowCount = seriesName.RowCount;
								}
								else
								{
									seriesItemSheetCellRange.Row = seriesItemSheetCellRange.Column - (combinedSeriesItemNameRange == null ? -(seriesRangeOffset - (containsCategory ? dataRowCount : dataRowCount - 1)) : combinedSeriesItemNameRange.Column) + seriesName.Row;
									seriesItemSheetCellRange.RowCount = 1;
									seriesItemSheetCellRange.Column = seriesName.Column;
									seriesItemSheetCellRange.ColumnCount = seriesName.ColumnCount;
								}
							}

							itemCategoryRefRange = new ExternalRangeExpression(data_model, seriesItemSheetCellRange.Row, seriesItemSheetCellRange.Column, seriesItemSheetCellRange.RowCount, seriesItemSheetCellRange.ColumnCount);
							seriesNameDataRange = parser.Unparse(itemCategoryRefRange, 0, 0, useR1C1Style);
						}
						else
						{
							seriesNameDataRange = seriesNameDataField.Formula;
						}
					}
				}
				else
				{
					// A new series takes the name line after the reused ones: seriesRangeOffset
					// plus (index - seriesCountInPlotArea) times the lines each series consumes.
					if (dataRowCount == -1)
					{
						dataRowCount = remainDataCount;
					}
					if (seriesName != null)
					{
						ExternalRangeExpression seriesItemNameRefRange = null;
						if (willBeSwapRowColumn)
						{
							seriesItemNameRefRange = new ExternalRangeExpression(data_model, seriesName.Row, seriesName.Column + seriesRangeOffset + (index - seriesCountInPlotArea) * (seriesContainsCategory ? dataRowCount : dataRowCount - 1), seriesName.RowCount, 1);
						}
						else
						{
							seriesItemNameRefRange = new ExternalRangeExpression(data_model, seriesName.Row + seriesRangeOffset + (index - seriesCountInPlotArea) * (seriesContainsCategory ? dataRowCount : dataRowCount - 1), seriesName.Column, 1, seriesName.ColumnCount);
						}
						seriesNameDataRange = parser.Unparse(seriesItemNameRefRange, 0, 0, useR1C1Style);
					}
				}

				if (seriesNameDataRange != null)
					seriesNameDataField = new SeriesDataField(spread, "DataFieldSeriesName", seriesNameDataRange, SegmentDataType.Text);

				ExternalRangeExpression refRange = null;
				// The whole data range becomes a single value field. The first plot area and first
				// series are kept if their types match the target; otherwise both are replaced.
				if (dataRowCount == -1)
				{
					dataRowCount = GetDataRowCount(series.GetType());
					refRange = new ExternalRangeExpression(data_model, data.Row, data.Column, data.RowCount, data.ColumnCount);
					string refRangeFormula = parser.Unparse(refRange, 0, 0, useR1C1Style);
					SeriesDataField rangeField = new SeriesDataField(spread, "DataFieldValue", refRangeFormula);

					for (int i = chart.Model.PlotAreas.Count - 1; i > 1; i--)
					{
						chart.Model.PlotAreas.RemoveAt(i);
					}
					PlotArea pa = CreatePlotArea(seriesType);
					if (chart.Model.PlotAreas.Count == 0 || chart.Model.PlotAreas[0].GetType() != pa.GetType())
					{
						chart.Model.PlotAreas.Clear();
						chart.Model.PlotAreas.Add(pa);
						InitPlotArea(pa);
					}
					else
					{
						pa = chart.Model.PlotAreas[0];
					}
					var s = CreateSeries(seriesType);
					if (pa.Series.Count == 0 || pa.Series[0].GetType() != seriesType)
					{
						pa.Series.Clear();
						pa.Series.Add(s);
					}
					else
					{
						for (int i = pa.Series.Count - 1; i > 1; i--)
						{
							pa.Series.RemoveAt(i);
						}
						s = pa.Series[0];
					}
					SeriesDataSource seriesDataSource = new SeriesDataSource(chart.DataSetting, seriesNameDataField, catDataField, new SeriesDataField[] { rangeField });

					AssignDataSource(s, seriesDataSource);
				}
				else
				{
					List<SeriesDataField> listDataFields = new List<SeriesDataField>();

					// offset is the first data line of this series. For a reused series it is the
					// sum of the lines used by the series before it. For a new series it skips the
					// combined lines and the itemCount reserved above.
					int offset = 0;
					if (willBeSwapRowColumn)
					{
						offset = data.Column;
					}
					else
					{
						offset = data.Row;
					}

					int offset_loop;
					if (index < seriesCountInPlotArea)
					{
						for (offset_loop = 0; offset_loop < index; offset_loop++)
						{
							Series ser = GetSeries(chart.Model, offset_loop);
							// XYZSurfaceSeries
							if (ser is XYZSurfaceSeries)
							{
								offset += ((XYZSurfaceSeries)ser).Values.Count;
							}
							else
							{
								Type serType = ser.GetType();
								int serRowCount = GetDataRowCount(serType);
								offset += HasCategoryNames(serType) ? serRowCount : serRowCount - 1;
							}
						}
					}
					else
					{
						if (combinedAxisLabelRange != null)
						{
							offset += isSwapRowColumn ? combinedAxisLabelRange.ColumnCount : combinedAxisLabelRange.RowCount;
						}
						offset += itemCount;
					}

					bool rangeContainsCategory = seriesContainsCategory;
					Type estimateType = seriesType;
					if (index < seriesCountInPlotArea)
					{
						estimateType = GetSeries(chart.Model, index).GetType();
						rangeContainsCategory = HasCategoryNames(estimateType) || typeof(XYZSurfaceSeries).IsAssignableFrom(estimateType);
					}
					// One field is built per data line, and the loop stops at the data's end. The
					// name "DataFieldValue" has no index only when a single line is expected.
					for (int i = 0; i < (rangeContainsCategory ? dataRowCount : dataRowCount - 1); i++)
					{
						if (willBeSwapRowColumn)
						{
							refRange = new ExternalRangeExpression(data_model, data.Row, offset + (index > seriesCountInPlotArea ? (index - seriesCountInPlotArea) * (rangeContainsCategory ? dataRowCount : dataRowCount - 1) : 0) + i, data.RowCount, 1);
							if (((ExternalReferenceExpression)refRange).Column >= data.Column + data.ColumnCount)
								break;
						}
						else
						{
							refRange = new ExternalRangeExpression(data_model, offset + (index > seriesCountInPlotArea ? (index - seriesCountInPlotArea) * (rangeContainsCategory ? dataRowCount : dataRowCount - 1) : 0) + i, data.Column, 1, data.ColumnCount);
							if (((ExternalReferenceExpression)refRange).Row >= data.Row + data.RowCount)
								break;
						}
						string refRangeFormula = parser.Unparse(refRange, 0, 0, useR1C1Style);
						SeriesDataField rangeField = null;
						if (dataRowCount == 1)
						{
							rangeField = new SeriesDataField(spread, "DataFieldValue", refRangeFormula);
						}
						else
						{
							rangeField = new SeriesDataField(spread, "DataFieldValue" + i.ToString(), refRangeFormula);
						}
						listDataFields.Add(rangeField);
					}

					// Lines the data could not supply are filled with constant arrays of 1.0,
					// sized to the other dimension of the data.
					if (listDataFields.Count < (rangeContainsCategory ? dataRowCount : dataRowCount - 1))
					{
						int count = willBeSwapRowColumn ? data.RowCount : data.ColumnCount;
						ArraySegmentData constSegmentData = new ArraySegmentData(CreateConstantValues(count, 1.0));
						string constFormula = GetFormula(constSegmentData);
						int j = listDataFields.Count;
						while (j < (rangeContainsCategory ? dataRowCount : dataRowCount - 1))
						{
							listDataFields.Add(new SeriesDataField(spread, "DataFieldValue" + j.ToString(), constFormula));
							j++;
						}
					}


					bool hadXYZSeries = false;
					// A new series following a surface series is merged into it. The surface's
					// existing value sources are inserted ahead of the new fields and its name
					// source is kept; Values is then cleared so the combined source can rebuild
					// it.
					if (series == null)
					{
						if (index > 0)
						{
							Series ser = GetSeries(chart.Model, index - 1);
							// XYZSurfaceSeries
							if (ser != null && typeof(XYZSurfaceSeries).IsAssignableFrom(ser.GetType()))
							{
								series = ser;
								hadXYZSeries = true;
							}
						}
						if (series == null)
						{
							series = GenerateNewSeries(chart);
						}
					}

					if (listDataFields.Count < (rangeContainsCategory ? dataRowCount : dataRowCount - 1))
					{
						int rowCount = listDataFields[0].Count;
						object[,] vs = new object[rowCount, 1];
						for (int i = 0; i < rowCount; i++)
						{
							vs[i, 0] = 1;
						}
						ArrayExpression constRefRange = new ArrayExpression(vs);
						string constRefRangeFormula = parser.Unparse(constRefRange, 0, 0, useR1C1Style);
						for (int i = listDataFields.Count; i < dataRowCount; i++)
						{
							SeriesDataField rangeField = new SeriesDataField(spread, "DataFieldValue" + i.ToString(), constRefRangeFormula);
							listDataFields.Add(rangeField);
						}
					}

					// XYZSurfaceSeries
					if (typeof(XYZSurfaceSeries).IsAssignableFrom(series.GetType()))
					{
						XYZSurfaceSeries xyzSeries = (XYZSurfaceSeries)series;

						if (hadXYZSeries)
						{
							int insertIndex = 0;
							foreach (DoubleCollection value in xyzSeries.Values)
							{
								listDataFields.Insert(insertIndex++, (SeriesDataField)value.DataSource);
							}
							seriesNameDataField = (SeriesDataField)xyzSeries.SeriesNameDataSource;
						}
						xyzSeries.Values.Clear();
					}

					SeriesDataSource seriesDataSource = new SeriesDataSource(chart.DataSetting, seriesNameDataField, catDataField, listDataFields);

					// For a composite series, the data source goes to its last inner series.
					if (series is ICompositeSeries)
					{
						ICompositeSeries compositeSeries = (ICompositeSeries)series;
						AssignDataSource(compositeSeries.Series[((ICollection<Series>)compositeSeries.Series).Count - 1], seriesDataSource);
					}
					else
					{
						AssignDataSource(series, seriesDataSource);
					}
				}
			}

			// Uses the final total, which the early break above may have reduced.
			RemoveSeriesFrom(chart, remainSeriesCount);
			GenerateSeriesNames(chart);

			UpdateLayout(chart, sheetView, data.Row, data.Column, data.RowCount, data.ColumnCount, false);
			if (seriesName != null)
			{
				UpdateLayout(chart, sheetView, seriesName.Row, seriesName.Column, seriesName.RowCount, seriesName.ColumnCount, false);
			}
			if (category != null)
			{
				UpdateLayout(chart, sheetView, category.Row, category.Column, category.RowCount, category.ColumnCount, false);
			}

			// The label area is recreated when the chart had an automated one or now has exactly
			// one series. Existing label areas are cleared only in the first case.
			if (hasLabel || (Instance.GetSeriesCount(chart.Model) == 1))
			{
				if (hasLabel)
				{
					chart.Model.LabelAreas.Clear();
				}
				CreateDefaultLabelArea(chart);
			}

			chart.Refresh(true);
			return willBeSwapRowColumn;
		}

		/// <summary>
		/// Counts in the order GetSeriesContainsData yields series, and returns null when the index
		/// is out of range, including a negative index.
		/// </summary>
		public Series GetSeries(ChartModel model, int index)
		{
			int i = 0;
			foreach (Series s in Instance.GetSeriesContainsData(model))
			{
				if (i == index)
				{
					return s;
				}
				i++;
			}
			return null;
		}
	}
}
