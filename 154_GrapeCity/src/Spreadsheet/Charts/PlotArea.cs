/*
 * Holds the chart groups and axes of one plot area, reads and writes them as the OpenXML plotArea
 * element, and works out axis scales, axis positions and the final plot rectangle each time the
 * chart is drawn. Drawing follows a fixed sequence: Paint calls PaintAxes, which first runs
 * UpdateAxisSettings to register one ChartAxisLayout per axis in the ChartPaintingContext and then
 * builds axis and gridline shapes. Layout then measures the shapes stored in the context to shrink
 * the plot rectangle, and PaintCharts draws each group into it. Two arrays are the shared state.
 * In _charts, a series' flatten index is its position counted across all groups in order. In
 * _axes, axes refer to each other and are bound to groups through integer Id and CrossAx values.
 * GetAxes splits the axes into primary and secondary category, value and series roles, and most
 * gridline, tick mark and axis option methods start from that split.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Virtual and private protected members let a derived plot area change axis ordering, axis
	/// lookup, axis layout and legend counting. GetAxes, which most role-based members call, yields
	/// at most one axis for each of its five roles.
	/// </summary>
	internal class PlotArea
	{
		const double AUTO_MIN_SIZE = 10.0;
		/// <summary>
		/// These margins are unscaled. Every use in this class multiplies them by the zoom scale
		/// that includes DPI. TABLE_MARGIN_LEFT and DATE_TABLE_MARGIN_LEFT_RIGHT set the room left
		/// of the plot for a data table header, and the second one also serves as side padding and
		/// as the title or unit padding in CalculateTotalSize.
		/// </summary>
		internal const double TABLE_MARGIN_LEFT = 25.0;
		internal const double DATE_TABLE_MARGIN_LEFT_RIGHT = 15.0;
		internal const double DISTANCE_UNIT_AND_TITLE = 7.0;
		internal const double DISTANCE_AXIS_AND_OTHER = 2.0;
		internal const double DISTANCE_TITLE_AND_TITLE = 7.0;
		internal const double DATA_TABLE_MARGIN = 6.0;
		internal const double PADDING_LEFT_WHEN_OVERFLOW = 4.0;
		internal const double PADDING_BOTTOM_WHEN_OVERFLOW = 6.0;
		internal const double FIRST_UNIT_MARGIN_WHEN_OVERFLOW = 6.0;
		internal const double SECOND_UNIT_MARGIN_WHEN_OVERFLOW = 83.0;

		/// <summary>
		/// Manual layout read from or written to the layout child element. A null or empty layout
		/// makes IsAutoLayout true, and that switches Layout from offsetting the given rectangle by
		/// measured sizes to clamping an absolute rectangle against them.
		/// </summary>
		internal ManualLayout _layout;

		/// <summary>
		/// Raw data table. The DataTable property returns null for it whenever any group cannot
		/// paint a table, while DataTableField and the painting and layout code read this field
		/// directly.
		/// </summary>
		DataTable _dataTable;

		/// <summary>
		/// Axes in document or creation order. Lookups go by Id, and each axis names the axis it
		/// crosses through CrossAx. GetAxes assigns primary and secondary roles in this order, so
		/// reordering the array can swap which axes count as primary.
		/// </summary>
		private protected DynamicArray<Axis> _axes;
		private protected ShapeProperties _spPr;
		/// <summary>
		/// Chart groups in order. Series flatten indices, legend entry numbering and the running
		/// series index in ApplyChartStyle all count through this order, so inserting a group or
		/// sorting with RearrangeCharts renumbers every later series.
		/// </summary>
		private protected DynamicArray<Chart> _charts;

		/// <summary>
		/// Both arrays start empty. Axes arrive later through Import, Initialize, AddAxis,
		/// AddNewValueAxis or ReplaceAllAxes, and groups arrive through Import or AddChart.
		/// </summary>
		public PlotArea()
		{
			_charts = new DynamicArray<Chart>(0);
			_axes = new DynamicArray<Axis>(0);
		}

		/// <summary>
		/// Ordering keys that Initialize compares to decide which axis of a pair is appended to
		/// _axes first. For the primary pair, category key 0 is below value key 1, so the category
		/// axis comes first. For the secondary pair, value key 2 is below category key 3, so the
		/// value axis comes first. Overrides can change this order without touching Initialize.
		/// </summary>
		internal virtual int GetAutoGeneratePrimaryCategoryIndex() { return 0; }

		internal virtual int GetAutoGenerateSecondaryCategoryIndex() { return 3; }

		internal virtual int GetAutoGeneratePrimaryValueIndex() { return 1; }

		internal virtual int GetAutoGenerateSecondaryValueIndex() { return 2; }

		internal int GetAxisCount()
		{
			return _axes._size;
		}

		internal ShapeProperties ShapeProperties
		{
			get
			{
				return _spPr;
			}
			set
			{
				_spPr = value;
			}
		}

		/// <summary>
		/// An index outside 0..count-1 yields null instead of throwing, so callers that loop to
		/// GetAxisCount can also probe freely.
		/// </summary>
		internal Axis GetAxisByIndex(int index)
		{
			if (index >= 0 && index < _axes._size)
				return _axes._innerArray[index];
			return null;
		}

		/// <summary>
		/// An axis with the same Id must already be present. The new axis takes over that axis's
		/// slot, so its position in _axes, and therefore the role GetAxes assigns to it, stays the
		/// same.
		/// </summary>
		internal void ReplaceAxis(Axis newAxis)
		{
			var oldIndex = GetIndexOfAxis(GetAxis(newAxis.Id));
			_axes._innerArray[oldIndex] = newAxis;
		}

		internal DynamicArray<Axis> GetAllAxes()
		{
			return _axes;
		}

		/// <summary>
		/// Keeps the given array itself, not a copy, so later changes made through either reference
		/// affect this plot area.
		/// </summary>
		internal void ReplaceAllAxes(DynamicArray<Axis> axes)
		{
			_axes = axes;
		}

		/// <summary>
		/// int.MinValue is the "no axis" marker (CreateNewValueAxis stores it in CrossAx when it
		/// finds no partner), and this id always yields null. Any other id gets a linear search
		/// that returns the first axis with that Id, or null when none matches.
		/// </summary>
		internal Axis GetAxis(int id)
		{
			if (id != int.MinValue)
			{
				var count = _axes._size;
				var axes = _axes._innerArray;
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
					{
						var axis = axes[i];
						if (axis.Id == id)
							return axis;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Collects every axis whose CrossAx equals id. A negative id and an id with no match both
		/// return null rather than an empty array, so callers must check for null before iterating.
		/// </summary>
		internal Axis[] GetCrossAxes(int id)
		{
			if (id >= 0)
			{
				var axis = new DynamicArray<Axis>(0);
				var count = _axes._size;
				var axes = _axes._innerArray;
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
					{
						var item = axes[i];
						if (item.CrossAx == id)
							axis.Add(item);
					}
				}
				if (axis._size != 0)
					return axis.ToArray();
				return null;
			}
			return null;
		}

		internal int GetIndexOfAxis(Axis axis)
		{
			return _axes.IndexOf(axis);
		}

		/// <summary>
		/// The position is decided by the group that draws this axis, using the axis and its
		/// partner. The partner may be null when CrossAx names no axis. An axis that no group draws
		/// returns Position.None.
		/// </summary>
		internal Position GetAxisPosition(Axis axis)
		{
			var chart = GetChartFromAxis(axis);
			var crossAxis = GetAxis(axis.CrossAx);
			if (chart != null)
			{
				return chart.GetAxisPosition(axis, crossAxis);
			}
			return Position.None;
		}

		internal int ChartCount
		{
			get
			{
				return _charts._size;
			}
		}

		/// <summary>
		/// Reads the backing array with no range check, so callers must keep index below
		/// ChartCount.
		/// </summary>
		internal Chart GetChart(int index)
		{
			return _charts._innerArray[index];
		}

		internal int GetChartIndex(Chart chart)
		{
			return _charts.IndexOf(chart);
		}

		/// <summary>
		/// A series with an explicit DisplayIndex (0 or more) uses it. Otherwise the result is the
		/// series' flatten index across all groups. When series is null, it is fetched from the
		/// group by seriesIndex. Example: groups of 3 and 2 series, and series 1 of the second
		/// group with no DisplayIndex, gives 3 + 1 = 4.
		/// </summary>
		internal virtual int GetSeriesDisplayIndex(Chart chart, Series series, int seriesIndex = -1)
		{
			if (series == null)
				series = chart[seriesIndex];

			int dispIndex = series.DisplayIndex;

			if (dispIndex >= 0)
				return dispIndex;

			return GetSeriesFlattenIndex(chart, series == null ? seriesIndex : chart.GetSeriesIndex(series));
		}

		/// <summary>
		/// Adds the Count of every group that comes before chart, hidden series included. Example:
		/// groups A (3 series), B (2) and C (4), with seriesIndex 1 in C, give 1 + 3 + 2 = 6. If
		/// chart is not in the list, the counts of all groups are added.
		/// </summary>
		internal int GetSeriesFlattenIndex(Chart chart, int seriesIndex)
		{
			int index = seriesIndex;
			for (int i = 0, count = ChartCount; i < count; ++i)
			{
				var chartObject = GetChart(i);
				if (chartObject == chart)
					break;

				index += chartObject.Count;

			}
			return index;
		}

		/// <summary>
		/// Inverse of GetSeriesFlattenIndex. Each group's Count is subtracted until the index falls
		/// inside a group. Example: groups of 3 and 2 series and index 4 give 4 - 3 = 1, so the
		/// result is series 1 of the second group. An index at or past the total returns null and
		/// sets chart to null.
		/// </summary>
		internal Series GetSeriesFromFlattenIndex(int index, out Chart chart)
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = ChartCount; i < count; ++i)
			{
				chart = innerArray[i];
				int chartCount = chart.Count;
				if (index >= chartCount)
				{
					index -= chartCount;
				}
				else
				{
					return chart[index];
				}
			}
			chart = null;
			return null;
		}

		/// <summary>
		/// Maps an index to a series and reports, in startSeriesIndex, how much was skipped in
		/// earlier groups. In legend mode, hidden series do not count and the order follows the
		/// legend. Outside legend mode, every series counts in storage order.
		/// </summary>
		internal virtual Series GetVisibleSeriesFromFlattenIndex(ChartObject chartObject, int index, out Chart chart, out int startSeriesIndex, bool isLegendIndex = true)
		{
			startSeriesIndex = 0;
			var innerArray = _charts._innerArray;
			bool showCategoryInLegend = ShowCategoryInLegend(chartObject);
			for (int i = 0, count = ChartCount; i < count; ++i)
			{
				chart = innerArray[i];

				if (isLegendIndex)
				{
					// With categories in the legend, each entry is a data point of the group's
					// first visible series. So a whole group's point count is consumed at a time,
					// and startSeriesIndex then counts skipped groups rather than points.
					if (showCategoryInLegend)
					{
						Series series = chart.GetVisibleSeries(0);
						int pointCount = series.GetDataPointCount();

						if (index >= pointCount)
						{
							startSeriesIndex++;
							index -= pointCount;
						}
						else
						{
							return series;
						}
					}
					else
					{
						// When the group lists series backwards in the legend, the walk starts at
						// the last series. In both directions, only visible series consume the
						// index.
						var revert = chart.ShouldRevertSeriesOrder(chartObject);

						var visibleCount = chart.VisibleCount;

						if (revert)
						{ 
							int k = chart.Count - 1;
							// j counts the visible series still to pass. k moves through storage
							// positions, including hidden ones, until visibleCount visible series
							// have been seen. Example: series [A visible, B hidden, C visible] in
							// reverse order with index 1 visits C (index becomes 0), skips B, and
							// returns A.
							for (int j = visibleCount; j > 0; k--)
							{
								var series = chart[k];
								if (series.Visible)
								{
									if (index == 0)
									{
										return series;
									}
									else
									{
										index--;
										j--;
									}
								}
							}
						}
						else
						{
							int k = 0;
							for (int j = visibleCount; j > 0; k++)
							{
								var series = chart[k];
								if (series.Visible)
								{
									if (index == 0)
									{
										return series;
									}
									else
									{
										index--;
										j--;
									}
								}
							}
						}

						// When no visible series of this group matched, the index has already been
						// reduced by visibleCount inside the loop, and the same amount is added to
						// the offset reported for later groups.
						startSeriesIndex += visibleCount;
					}
				}
				else
				{
					// Outside legend mode, every series counts whether visible or not, so this is
					// the same walk as GetSeriesFromFlattenIndex plus the running offset.
					int pointCount = chart.Count;

					if (index >= pointCount)
					{
						startSeriesIndex += pointCount;
						index -= pointCount;
					}
					else
					{
						return chart[index];
					}
				}
			}
			chart = null;
			return null;
		}

		/// <summary>
		/// After adding the group, this method binds it to axes. A group whose category axis id is
		/// invalid gets the primary category axis. When exactly three axes exist, the third is set
		/// as the group's series axis, which matches the category, value, series append order
		/// Initialize uses.
		/// </summary>
		internal void AddChart(Chart chart, int index = -1)
		{
			AddChartCore(chart, index);

			if ( chart.IsInvalidAxisId(chart.CategoryAxisId) && PrimaryCategoryAxis != null)
			{
				chart.SetCategoryAxis(PrimaryCategoryAxis);
			}

			if (_axes._size == 3 )
			{
				chart.SetSeriesAxis(_axes._innerArray[2]);
			}
		}

		/// <summary>
		/// -1 appends. Any other index inserts and shifts later groups, which shifts the flatten
		/// indices of their series.
		/// </summary>
		internal void AddChartCore(Chart chart, int index = -1)
		{
			if (index == -1)
			{
				_charts.Add(chart);
			}
			else
			{
				_charts.Insert(index, chart);
			}
		}

		/// <summary>
		/// Reads the children of plotArea until the first end element at this level. Group elements
		/// create a group of the matching class and share the item_chart tail. Axis elements are
		/// imported and gathered in document order. Unknown elements are skipped with
		/// IgnoreReadingElement.
		/// </summary>
		internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
		{
			// Axes are gathered in a local array and replace _axes only after the loop. Each
			// group's RefineAxisIDs then sees the complete axis set, whatever order the groups and
			// axes had in the markup.
			var axes = new DynamicArray<Axis>(0);

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						goto loop_out;

					case XmlNodeType.Element:

						Chart chart;

						switch (reader.LocalName)
						{
							case "layout":
								_layout = reader.ReadManualLayout();
								break;

							case "areaChart":
								chart = new AreaChart();
								goto item_chart;

							case "area3DChart":
								chart = new Area3DChart();
								goto item_chart;

							case "lineChart":
								chart = new LineChart();
								goto item_chart;

							case "line3DChart":
								chart = new Line3DChart();
								goto item_chart;

							case "stockChart":
								chart = new StockChart();
								goto item_chart;

							case "radarChart":
								chart = new RadarChart();
								goto item_chart;

							case "scatterChart":
								chart = new ScatterChart();
								goto item_chart;

							case "pieChart":
								chart = new PieChart();
								goto item_chart;

							case "pie3DChart":
								chart = new Pie3DChart();
								goto item_chart;

							case "doughnutChart":
								chart = new DoughnutChart();
								goto item_chart;

							case "barChart":
								chart = new BarChart();
								goto item_chart;

							case "bar3DChart":
								chart = new Bar3DChart();
								goto item_chart;

							case "ofPieChart":
								chart = new OfPieChart();
								goto item_chart;

							case "surfaceChart":
							case "surface3DChart":
								// Both surface element names produce the same class, constructed
								// with true.
								chart = new SurfaceChart(true);
								goto item_chart;

							case "bubbleChart":
								chart = new BubbleChart();
								goto item_chart;

							case "valAx":
								{
									var valAx = new ValueAxis();
									valAx.Import(reader, packagePart, context);
									axes.Add(valAx);
								}
								break;

							case "catAx":
								{
									var catAx = new CategoryAxis();
									catAx.Import(reader, packagePart, context);
									axes.Add(catAx);
								}
								break;

							case "dateAx":
								{
									// Date axes use the CategoryAxis class with IsDateAxis set
									// before Import runs. Later code can also switch this flag for
									// automatic axes.
									var datax = new CategoryAxis() { IsDateAxis = true };
									datax.Import(reader, packagePart, context);
									axes.Add(datax);
								}
								break;

							case "serAx":
								{
									var serAx = new SeriesAxis();
									serAx.Import(reader, packagePart, context);
									axes.Add(serAx);
								}
								break;

							case "dTable":
								_dataTable = new DataTable();
								_dataTable.Import(reader, packagePart, context);
								break;

							case "spPr":
								_spPr = new ShapeProperties(false);
								_spPr.Import(reader, packagePart, context, null);
								break;

							default:
								OpenXmlHelper.IgnoreReadingElement(reader);
								break;

							// Shared tail of every group case. It imports the group's subtree and
							// appends the group, so _charts keeps document order.
							item_chart:
								chart.Import(reader, packagePart, context, chartObject);
								_charts.Add(chart);
								break;
						}
						break;
				}
			}

		loop_out:
			_axes = axes;
			var chartCount = ChartCount;
			for (int i = 0; i < chartCount; ++i)
			{
				GetChart(i).RefineAxisIDs(this);
			}
		}

		/// <summary>
		/// Writes the children in the order the plotArea schema defines: layout, groups, axes, data
		/// table, shape properties. rImageId is passed by reference so each child can use the next
		/// image relationship number and pass it on.
		/// </summary>
		internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			writer.WriteStartElement(prefix, "plotArea", null);

			if (_layout != null)
				_layout.Export(writer, packagePart, context, parent, prefix);

			for (int i = 0, count = _charts._size; i != count; ++i)
				_charts._innerArray[i].Export(writer, packagePart, context, parent, ref rImageId, prefix);

			var axes = _axes._innerArray;
			var axesCount = _axes._size;
			for (int i = 0; i != axesCount; ++i)
				axes[i].Export(writer, packagePart, context, parent, ref rImageId, prefix);

			if (_dataTable != null)
				_dataTable.Export(writer, packagePart, context, parent, prefix);

			if (_spPr != null)
			{
				_spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns another deleted value axis with the same orientation as axis. A deleted Top or
		/// Bottom value axis matches a horizontal axis, and any other deleted value axis matches a
		/// Left or Right one. In UpdateAxesSettings a non-null result turns on combineValueRange,
		/// which makes the visible axis take its range from every group.
		/// </summary>
		Axis GetDeletedValueAxisOf(Axis axis)
		{
			var axes = _axes._innerArray;
			for (int i = 0, count = _axes._size; i < count; ++i)
			{
				var deletedAxis = axes[i];
				if (deletedAxis.Deleted && deletedAxis is IValueAxis)
				{
					switch (deletedAxis.Position)
					{
						case Position.Bottom:
						case Position.Top:
							switch (axis.Position)
							{
								case Position.Bottom:
								case Position.Top:
									if (deletedAxis != axis)
									{
										return deletedAxis;
									}
									break;
							}
							break;
						default:
							switch (axis.Position)
							{
								case Position.Right:
								case Position.Left:
									if (deletedAxis != axis)
									{
										return deletedAxis;
									}
									break;
							}
							break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// For a deleted axis, this returns the axis to paint instead. The first other axis with
		/// the same orientation decides. A visible one is returned. A deleted one is returned only
		/// if it comes before axis in _axes; otherwise axis itself is returned. Example: deleted
		/// left axis A at index 0 and deleted right axis B at index 1 both resolve to A. The id
		/// must exist, because the result of GetAxis is read without a null check.
		/// </summary>
		internal Axis GetPaintAxis(int id)
		{
			var axis = GetAxis(id);
			if (axis.Deleted)
			{
				var containsDeleted = false;
				var axisCount = GetAxisCount();
				for (int i = 0, count = axisCount; i < count; ++i)
				{
					var otherAxis = GetAxisByIndex(i);

					if (axis != otherAxis)
					{
						switch (axis.Position)
						{
							case Position.Right:
							case Position.Left:
								switch (otherAxis.Position)
								{
									case Position.Right:
									case Position.Left:
										if (otherAxis.Deleted)
										{
											if (!containsDeleted)
												return otherAxis;
											else
												return axis;
										}
										else
										{
											return otherAxis;
										}
								}
								break;
							case Position.Bottom:
							case Position.Top:
								switch (otherAxis.Position)
								{
									case Position.Bottom:
									case Position.Top:
										if (otherAxis.Deleted)
										{
											if (!containsDeleted)
												return otherAxis;
											else
												return axis;
										}
										else
										{
											return otherAxis;
										}
								}
								break;
						}
					}
					else
					{
						// containsDeleted records that the loop has passed the requested axis
						// itself. From then on, a deleted partner defers to the requested axis.
						containsDeleted = true;
					}
				}
			}
			return axis;
		}

		/// <summary>
		/// Rebuilds every axis layout in the context. Value axes get computed scales. Category axes
		/// get either a date scale or a 1..N category scale. Series axes get a 1..N scale. Axes
		/// that no group draws get no layout. A deleted category axis that has a visible alternate
		/// is not computed and is given a copy of the category layout after the loop.
		/// </summary>
		private protected virtual void UpdateAxesSettings(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle availablePlotAreaRect)
		{
			var axisCount = _axes._size;

			if (axisCount > 0)
			{
				// Previous layouts are dropped first, so each paint reflects the current data and
				// settings and no stale layout survives for an axis that has since been removed.
				context.ClearAxisLayouts();

				var workbook = context.Worksheet.Workbook;
				var date1904 = workbook.Date1904;
				var excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;

				Axis sameCatAxis = null;
				var axes = _axes._innerArray;
				var chartObject = context.ChartObject;
				var plotArea = chartObject.PlotArea;
				for (int i = 0; i != axisCount; ++i)
				{
					var axis = axes[i];

					var chart = GetChartFromAxis(axis);

					if (chart != null)
					{
						var valAxis = axis as IValueAxis;
						if (valAxis != null)
						{
							// Deleted value axes are laid out only in the cases ShouldLayoutAxis
							// allows. The deleted partner found by GetDeletedValueAxisOf is passed
							// along so its groups' values widen the visible axis range.
							if (plotArea.ShouldLayoutAxis(valAxis))
								AddChartValueAxisLayout(context, drawingContext, availablePlotAreaRect, axis, GetDeletedValueAxisOf(axis));
						}
						else
						{
							var catAxis = axis as ICategoryAxis;
							if (catAxis != null)
							{
								// GetAlternateCategoryAxis returns the axis itself when no other
								// visible category axis exists. In that case the deleted axis is
								// laid out normally. Only the last deferred axis is kept.
								if (axis.Deleted && GetAlternateCategoryAxis(catAxis) != axis)
								{
									sameCatAxis = axis;
								}
								else
								{
									bool autoDateAxis = false;

									var axisSource = chart.GetAxisDataSource(chartObject, axis);

									// Automatic axes decide from the data. A date scale is used
									// only when the group supports category date axes and the
									// source can be shown as dates. The decision is written back
									// into IsDateAxis, so it stays on the axis after painting.
									if (catAxis.Auto)
									{
										autoDateAxis = chart.SupportCategoryDateAxis && axisSource != null && axisSource.CanShowAsDateAxis(true, false, date1904, excelDateTimeCompatible);
										catAxis.IsDateAxis = autoDateAxis;
									}
									else
									{
										// A forced date axis still falls back to a category scale
										// when its source cannot be shown as dates. Here
										// IsDateAxis is left unchanged, so the setting survives
										// for data that later becomes date-compatible.
										autoDateAxis = catAxis.IsDateAxis;

										if (autoDateAxis)
										{
											autoDateAxis = axisSource != null && axisSource.CanShowAsDateAxis(false, true, date1904, excelDateTimeCompatible);
										}
									}

									if (autoDateAxis)
									{
										var dateAxis = (IDateAxis)catAxis;
										var calculator = new DateAxisCalculator();
										// The source data is cast to INumericValues, so a date
										// axis source must hold numeric values.
										calculator.Calculate(context, drawingContext, axis, (INumericValues)axisSource.Data);

										var dateAxisLayout = new ChartAxisLayout(axis, false)
										{
											IsDateAxis = true,
											Min = calculator.Minimum,
											Max = calculator.Maximum,

											MajorUnit = dateAxis.MajorTimeUnit == GrapeCity.Spreadsheet.API.Charts.TimeUnit.Auto
												? calculator.MajorUnit // 主の目盛の間隔もauto 
												: Math.Max(1.0, dateAxis.MajorUnit), // 1未満の数値は無視して1に設定してます

											MajorTimeUnit = dateAxis.MajorTimeUnit == GrapeCity.Spreadsheet.API.Charts.TimeUnit.Auto
												? calculator.MajorTimeUnit
												: dateAxis.MajorTimeUnit, // 主の間隔の単位がauto

											MinorUnit = dateAxis.MinorTimeUnit == GrapeCity.Spreadsheet.API.Charts.TimeUnit.Auto
													? calculator.MinorUnit
													: Math.Max(1.0, dateAxis.MinorUnit),  // 1未満の数値は無視して1に設定してます

											MinorTimeUnit = dateAxis.MinorTimeUnit == GrapeCity.Spreadsheet.API.Charts.TimeUnit.Auto
													? calculator.MinorTimeUnit
													: dateAxis.MinorTimeUnit,  // 補助の間隔の単位がauto

											BaseTimeUnit = dateAxis.BaseTimeUnit == GrapeCity.Spreadsheet.API.Charts.TimeUnit.Auto
												? calculator.BaseTimeUnit
												: dateAxis.BaseTimeUnit,

											ReverseOrder = axis.ReverseOrder,
											LabelInterval = axis.TickLabelSkip,

											LabelLevelCount = 1
										};

										// A trend line forecast extends the date axis only when
										// the axis maximum is automatic (NaN or infinite). The
										// layout maximum is converted to a date index, the largest
										// forecast count is added, and the sum is converted back
										// to a date. Example: maximum at index 10 with a forecast
										// of 3 periods moves Max to the date at index 13.
										var forecast = GetTrendLineForecastMax(context, axis).secondary;
										if (forecast > 0 && CoreRT.IsInfinityOrNaN(dateAxis.Max))
										{
											dateAxisLayout.Max = dateAxisLayout.GetDate(workbook, dateAxisLayout.GetDateAxisIndex(workbook, dateAxisLayout.Max, false) + forecast);
										}

										context.Add(dateAxisLayout);
									}
									else
									{
										// Category scale: from 1 to the largest point count among
										// the groups on this axis, with one major unit per
										// category and minor units at half steps. Example: groups
										// with 5 and 7 categories give Min 1 and Max 7.
										// Multi-level labels take their level count from the data
										// source, and 1 is used when there is no source.
										context.Add(new ChartAxisLayout(axis, true)
										{
											Min = 1,
											Max = GetDataPointCount(plotArea, axis),
											MajorUnit = 1,
											MinorUnit = .5,
											ReverseOrder = axis.ReverseOrder,
											LabelInterval = axis.TickLabelSkip,

											LabelLevelCount = axisSource != null ? axisSource.LevelCount : 1
										});
									}
								}
							}
							else
							{
								var seriesAxis = axis as SeriesAxis;
								if (seriesAxis != null)
								{
									// Series axes use the same scale shape. GetDataPointCount
									// returns the first group's visible series count for a series
									// axis, so Max equals the number of visible series.
									context.Add(new ChartAxisLayout(axis, true)
									{
										Min = 1,
										Max = GetDataPointCount(plotArea, axis),
										MajorUnit = 1,
										MinorUnit = .5,
										ReverseOrder = axis.ReverseOrder,
										LabelInterval = axis.TickLabelSkip
									});
								}
							}
						}
					}
				}

				// Replicate copies the category layout already registered by the loop onto the
				// deferred deleted axis, so both axes share one scale. This step must follow the
				// loop for that layout to exist.
				if (sameCatAxis != null)
				{
					var sameCatLayout = context.GetCategoryAxisLayout().Replicate(sameCatAxis);
					context.Add(sameCatLayout);
				}
			}
		}

		/// <summary>
		/// Visible value axes are always laid out. For a deleted one, the code first asks whether
		/// its group draws it in the category role, then finds its counterpart in that role from
		/// GetAxes. The axis is laid out only in the cases tested below. A counterpart that is
		/// missing or has a different orientation also gives true.
		/// </summary>
		bool ShouldLayoutAxis(IValueAxis valAxis)
		{
			if (valAxis.Deleted)
			{
				var axis = (Axis)valAxis;
				// The group is looked up without a null check. UpdateAxesSettings calls this only
				// after confirming a group draws the axis.
				var currentAxisInCat = GetChartFromAxis(axis).IsShownInCategoryAxis(this, axis);

				Axis primaryCat;
				Axis primaryVal;
				Axis secondaryCat;
				Axis secondaryVal;
				SeriesAxis seriesAx;
				GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);

				// isPrimaryAxis is true when the axis is the secondary category axis (category
				// role) or the secondary value axis (value role). otherAxis is then the primary
				// axis of that role; otherwise it is the secondary one.
				var isPrimaryAxis = currentAxisInCat ? (axis == secondaryCat) : (axis == secondaryVal);
				var otherAxis = currentAxisInCat
					? (isPrimaryAxis ? primaryCat : secondaryCat)
					: (isPrimaryAxis ? primaryVal : secondaryVal);

				if (otherAxis != null)
				{
					switch (axis.Position)
					{
						case Position.Right:
						case Position.Left:
							switch (otherAxis.Position)
							{
								case Position.Right:
								case Position.Left:
									// With the same orientation, a category-role axis is laid out
									// when its counterpart is a value axis. A value-role axis is
									// laid out only when the counterpart is also deleted and
									// isPrimaryAxis is false.
									return currentAxisInCat
										? otherAxis is IValueAxis
										: (otherAxis.Deleted == true && !isPrimaryAxis);
							}
							break;
						default:
							switch (otherAxis.Position)
							{
								case Position.Bottom:
								case Position.Top:
									return currentAxisInCat
										? otherAxis is IValueAxis
										: (otherAxis.Deleted == true && !isPrimaryAxis);
							}
							break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// combineValueRange is true exactly when a deleted partner exists. The partner's own id is
		/// not otherwise used; it only switches GetAxisDataMinMax to read every group.
		/// TickLabelSkip is copied as the label interval, and a null layout adds nothing.
		/// </summary>
		void AddChartValueAxisLayout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotRect, Axis visibleAxis, Axis hiddenAxis = null)
		{
			var chart = GetChartFromAxis(visibleAxis);
			var combineValueRange = (hiddenAxis != null);

			if (chart != null)
			{
				var axisLayout = CalculateAutomaticAxis(context, drawingContext, context.ChartObject, plotRect, chart, (IValueAxis)visibleAxis, GetAxisDataMinMax, combineValueRange);

				if (axisLayout != null)
				{
					axisLayout.LabelInterval = visibleAxis.TickLabelSkip;
					context.Add(axisLayout);
				}
			}
		}

		/// <summary>
		/// The area given to axis calculation is the chart inset by Padding, scaled with zoom and
		/// DPI. Rectangle takes left, top, right and bottom. Example: a 400 x 300 chart with
		/// padding 5 at scale 1 gives (5, 5)-(395, 295). UpdateCrossPosition runs only after every
		/// axis layout is registered, because crossings refer to the partner axis layout.
		/// </summary>
		internal void UpdateAxisSettings(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext);
			var padding = context.ChartObject.Padding * zoomScale;
			var chartRect = new Rectangle(padding, padding, context.ChartSize.Width - padding, context.ChartSize.Height - padding);

			UpdateAxesSettings(context, drawingContext, chartRect);

			context.UpdateCrossPosition();
		}

		/// <summary>
		/// Deleted axes never count. The position comes from the context, so this reflects the
		/// layout registered in the current paint.
		/// </summary>
		internal virtual bool HasAxisAtPosition(ChartPaintingContext context, Position position)
		{
			var axisCount = _axes._size;
			if (axisCount > 0)
			{
				var axes = _axes._innerArray;
				for (int i = 0; i < axisCount; ++i)
				{
					if (!axes[i].Deleted && context.GetAxisPosition(axes[i]) == position)
						return true;
				}
			}
			return false;
		}

		internal virtual SeriesAxis GetSeriesAxis()
		{
			var count = _axes._size;
			if (count > 0)
			{
				var axes = _axes._innerArray;
				for (int i = 0; i < count; ++i)
				{
					var seriesAxis = axes[i] as SeriesAxis;
					if (seriesAxis != null)
						return seriesAxis;
				}
			}
			return null;
		}

		/// <summary>
		/// Derived rather than stored: it is the axis that PrimaryValueAxis crosses. It is null
		/// when there is no value axis or when CrossAx names no axis.
		/// </summary>
		internal virtual Axis PrimaryCategoryAxis
		{
			get
			{
				var primaryValueAxis = PrimaryValueAxis;
				if (primaryValueAxis != null)
					return GetAxis(primaryValueAxis.CrossAx);
				return null;
			}
		}

		/// <summary>
		/// Returns null rather than an empty list when there are no axes or none is a category
		/// axis.
		/// </summary>
		private protected virtual List<ICategoryAxis> GetCategoryAxes()
		{
			var count = _axes._size;

			if (count > 0)
			{
				var axes = _axes._innerArray;
				var catAxes = new List<ICategoryAxis>();
				for (int i = 0; i < count; ++i)
				{
					var valAxis = axes[i] as ICategoryAxis;
					if (valAxis != null)
						catAxes.Add(valAxis);
				}

				if (catAxes.Count > 0)
					return catAxes;
			}
			return null;
		}

		/// <summary>
		/// Returns the first value axis that a group shows in its value role. A value axis that no
		/// group draws is returned at once. The exception is a plot area with exactly two axes,
		/// both value axes, where the unused one comes first: then the second is returned instead.
		/// </summary>
		internal virtual IValueAxis PrimaryValueAxis
		{
			get
			{
				var count = _axes._size;
				if (count > 0)
				{
					var axes = _axes._innerArray;

					for (int i = 0; i < count; ++i)
					{
						var axis = axes[i];

						var valAxis = axis as IValueAxis;
						if (valAxis != null)
						{
							var chart = GetChartFromAxis(axis);

							if (chart == null)
							{
								if (count == 2 && i == 0 && axes[1] is IValueAxis valueAxis)
									return valueAxis;
								return valAxis;
							}
							else if (chart.IsShownInValueAxis(valAxis))
							{
								return valAxis;
							}
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns null rather than an empty list when no value axis exists.
		/// </summary>
		internal virtual List<IValueAxis> GetValueAxes()
		{
			var count = _axes._size;

			if (count > 0)
			{
				var axes = _axes._innerArray;
				var valAxes = new List<IValueAxis>();
				for (int i = 0; i < count; ++i)
				{
					var valAxis = axes[i] as IValueAxis;
					if (valAxis != null)
						valAxes.Add(valAxis);
				}

				if (valAxes.Count > 0)
					return valAxes;
			}
			return null;
		}

		/// <summary>
		/// Returns the first visible category axis other than the one given. When there is none,
		/// the given axis comes back, and callers compare against it to detect that no alternate
		/// exists.
		/// </summary>
		ICategoryAxis GetAlternateCategoryAxis(ICategoryAxis deletedCatAxis)
		{
			var axes = _axes._innerArray;
			for (int i = 0, count = _axes._size; i < count; ++i)
			{
				var axis = axes[i];
				if (axis != deletedCatAxis && axis.Deleted == false)
				{
					var alternateCatAxis = axis as ICategoryAxis;
					if (alternateCatAxis != null)
						return alternateCatAxis;
				}
			}
			return deletedCatAxis;
		}

		/// <summary>
		/// One pass in _axes order. The first value axis becomes primaryVal. A later value axis
		/// becomes secondaryVal unless it is the axis primaryVal crosses; then, like any value axis
		/// after secondaryVal is set, it takes a category slot. Series axes fill seriesAx. Example:
		/// [cat 10, val 20 crossing 10, cat 30, val 40 crossing 30] gives primaryCat 10, primaryVal
		/// 20, secondaryCat 30, secondaryVal 40.
		/// </summary>
		internal virtual void GetAxes(out Axis primaryCat, out Axis primaryVal, out Axis secondaryCat, out Axis secondaryVal, out SeriesAxis seriesAx)
		{
			seriesAx = null;
			secondaryCat = secondaryVal = primaryVal = primaryCat = null;

			var count = _axes._size;
			if (count > 0)
			{
				var axes = _axes._innerArray;

				for (int i = 0; i < count; ++i)
				{
					var axis = axes[i];

					var valAxis = axis as IValueAxis;
					if (valAxis != null)
					{
						if (secondaryVal == null)
						{
							if (primaryVal == null || primaryVal.CrossAx != axis.Id)
							{
								if (primaryVal == null)
								{
									primaryVal = axis;
								}
								else
								{
									secondaryVal = axis;
								}
								continue;
							}
						}
					}
					else if (!(axis is ICategoryAxis))
					{
						var seriesAxis = axis as SeriesAxis;
						if (seriesAxis != null)
						{
							seriesAx = seriesAxis;
						}
						continue;
					}

					// A category slot goes to primaryCat when primaryVal crosses this axis. Before
					// any value axis has been seen, it goes to primaryCat only if that slot is
					// still empty. Everything else overwrites secondaryCat, so the last such axis
					// wins.
					var isPrimaryCatAxis = primaryVal != null ? (primaryVal.CrossAx == axis.Id) : (primaryCat == null);
					if (isPrimaryCatAxis)
					{
						primaryCat = axis;
					}
					else
					{
						secondaryCat = axis;
					}
				}

				// The value and category slots of each pair are exchanged when the group actually
				// draws the value slot axis as its category axis, so callers always receive axes
				// by how they are drawn.
				SwapAxisIfNeed(ref primaryVal, ref primaryCat);
				if (secondaryVal != null)
					SwapAxisIfNeed(ref secondaryVal, ref secondaryCat);
			}
		}

		void SwapAxisIfNeed(ref Axis valueAxis, ref Axis categoryAxis)
		{
			// If no group draws the value slot axis, the pair is swapped only when the category
			// slot holds a value axis on the Left or Right. If a group draws it, the group decides
			// through IsShownInCategoryAxis.
			var chart = GetChartFromAxis(valueAxis);
			var swap = false;
			if (chart == null)
			{
				// カテゴリ軸とバリュー軸がクロスしていないグラフで値軸が指定されている
				if (categoryAxis is IValueAxis && (categoryAxis.Position == Position.Left || categoryAxis.Position == Position.Right))
				{
					swap = true;
				}
			}
			else if (chart.IsShownInCategoryAxis(this, valueAxis))
			{
				swap = true;
			}

			if (swap)
			{
				var temp = valueAxis;
				valueAxis = categoryAxis;
				categoryAxis = temp;
			}
		}

		/// <summary>
		/// Gridlines are added in this order: secondary value, secondary category, primary value,
		/// primary category, series. Earlier entries are added to the plot area shape first. Null
		/// axes are allowed, because the single-axis overload returns at once on null.
		/// </summary>
		internal virtual void PaintGridlines(ChartPaintingContext context, double zoomScale)
		{
			var plotAreaShape = context.ChartShape.PlotAreaShape;

			Axis primaryCat;
			Axis primaryVal;
			Axis secondaryCat;
			Axis secondaryVal;
			SeriesAxis seriesAx;
			GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);

			var shouldPaintSecondaryVal = ShouldPaintSecondaryGridline(primaryVal, secondaryVal);
			if (shouldPaintSecondaryVal)
			{
				PaintGridlines(secondaryVal, context, plotAreaShape, zoomScale);
			}
			var shouldPaintSecondaryCat = ShouldPaintSecondaryGridline(primaryCat, secondaryCat);
			if (shouldPaintSecondaryCat)
			{
				PaintGridlines(secondaryCat, context, plotAreaShape, zoomScale);
			}
			// A primary gridline set is skipped only when its secondary set was painted and the
			// primary axis is deleted. A deleted primary therefore gives way to a visible
			// secondary instead of drawing both sets.
			if (!shouldPaintSecondaryVal || !primaryVal.Deleted)
			{
				PaintGridlines(primaryVal, context, plotAreaShape, zoomScale);
			}
			if (!shouldPaintSecondaryCat || !primaryCat.Deleted)
			{
				PaintGridlines(primaryCat, context, plotAreaShape, zoomScale);
			}
			if (seriesAx != null)
			{
				PaintGridlines(seriesAx, context, plotAreaShape, zoomScale);
			}
		}

		/// <summary>
		/// No secondary axis, or one without gridlines, paints nothing. If the primary has every
		/// gridline kind the secondary has, and is visible (or both are deleted), the secondary
		/// paints only when not deleted. Otherwise it paints even when deleted. Example: primary
		/// with major only, secondary with major and minor, gives true.
		/// </summary>
		bool ShouldPaintSecondaryGridline(Axis primary, Axis secondary)
		{
			if (secondary == null || !secondary.HasGridlines())
				return false;

			if (primary != null && (primary.HasMinorGridlines || !secondary.HasMinorGridlines) && (primary.HasMajorGridlines || !secondary.HasMajorGridlines) && (!primary.Deleted || secondary.Deleted))
				return !secondary.Deleted;

			return true;
		}

		/// <summary>
		/// UpdateAxisSettings runs first, so the axis layouts exist in the context before any axis
		/// shape or label is built. The plot area shape is fixed in place (CanMove and CanSize are
		/// None). A plot area with a single group that uses the 3D plot area takes the 3D plot area
		/// style.
		/// </summary>
		internal PlotAreaShape PaintAxes(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			UpdateAxisSettings(context, drawingContext);

			var chartObject = context.ChartObject;
			var mainChart3D = ChartCount == 1 && GetChart(0).Use3DPlotArea;
			var targetSp = chartObject.GetChartElementSpPr(mainChart3D ? ChartElement.PlotArea3D : ChartElement.PlotArea, null, _spPr);
			var plotAreaShape = new PlotAreaShape(this, targetSp)
			{
				CanMove = Moving.None,
				CanSize = Sizing.None,
			};

			Axis primaryCat;
			Axis primaryVal;
			Axis secondaryCat;
			Axis secondaryVal;
			SeriesAxis seriesAx;
			GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);

			var view3d = context.ChartObject.View3D;

			// グラフが3Dの場合のみ
			if (view3d != null && seriesAx != null)
			{
				// The series axis line and labels are skipped when the axis is deleted, but its
				// title below is still painted. The title follows the same rule on every axis.
				if (!seriesAx.Deleted)
				{
					var seriesChart = GetChartFromAxis(seriesAx);
					var serAxisSp = chartObject.GetChartElementSpPr(ChartElement.SeriesAxis, seriesChart, seriesAx.ShapeProperties);
					serAxisSp = serAxisSp.ApplyChartStyleColor(context.ChartObject.ColorStyle);
					var serSurAxisShape = SeriesAxisShape.Create(context, seriesAx, serAxisSp, ChartElement.SeriesAxis);
					if (serSurAxisShape != null && IsPaintAxisLabels(context, seriesAx, true))
					{
						seriesAx.Paint(context, drawingContext, serSurAxisShape);
					}
					if (serSurAxisShape != null)
					{
						plotAreaShape.Add(serSurAxisShape);
					}
				}

				if (seriesAx.Title != null)
				{
					var axisTitle = seriesAx.PaintTitle(context.ChartObject, Utils.ZoomScaleIncludeDpi(drawingContext));

					if (axisTitle != null)
						plotAreaShape.AddAxisTitle(axisTitle, seriesAx);
				}
			}

			// Axes are painted secondary category, secondary value, primary value, primary
			// category. Because GetAxes may swap roles, each slot checks the actual axis type. A
			// value axis in a category slot always gets category styling; one in a value slot gets
			// it only when it is a ValueAxisEx. Only the secondary category slot is passed false
			// for the primary flag.
			if (secondaryCat is IValueAxis)
			{
				PaintValueAxis(context, drawingContext, secondaryCat, plotAreaShape, true);
			}
			else
			{
				PaintCategoryAxis(context, drawingContext, secondaryCat, plotAreaShape, false);
			}

			if (secondaryVal is IValueAxis)
			{
				PaintValueAxis(context, drawingContext, secondaryVal, plotAreaShape, secondaryVal is ValueAxisEx);
			}
			else
			{
				PaintCategoryAxis(context, drawingContext, secondaryVal, plotAreaShape, true);
			}

			if (primaryVal is IValueAxis)
			{
				PaintValueAxis(context, drawingContext, primaryVal, plotAreaShape, primaryVal is ValueAxisEx);
			}
			else
			{
				PaintCategoryAxis(context, drawingContext, primaryVal, plotAreaShape, true);
			}

			if (primaryCat is IValueAxis)
			{
				PaintValueAxis(context, drawingContext, primaryCat, plotAreaShape, true);
			}
			else
			{
				PaintCategoryAxis(context, drawingContext, primaryCat, plotAreaShape, true);
			}

			return plotAreaShape;
		}

		/// <summary>
		/// The group gets the first chance to build the axis shape. If it declines, a default
		/// CategoryAxisShape is made with its line width adjusted for zoom, and labels are drawn
		/// only when IsPaintAxisLabels allows. With a data table, a primary category axis loses its
		/// tick marks. Null is ignored, and the title is still added for a deleted axis.
		/// </summary>
		void PaintCategoryAxis(ChartPaintingContext context, IDrawingContext drawingContext, Axis axis, PlotAreaShape plotAreaShape, bool primary)
		{
			if (axis == null)
				return;

			var catAxis = (ICategoryAxis)axis;

			var zoomScale = drawingContext.ZoomScale;
			if (!catAxis.Deleted)
			{
				var chartObject = context.ChartObject;
				var chart = GetChartFromAxis(axis);
				var sp = chartObject.GetChartElementSpPr(ChartElement.CategoryAxis, chart, axis.ShapeProperties);
				sp = sp.ApplyChartStyleColor(context.ChartObject.ColorStyle);

				if (chart != null)
				{
					AxisShape catAxisShape;
					var painted = chart.PaintCategoryAxis(context, drawingContext, catAxis, out catAxisShape);
					if (!painted)
					{
						sp = ShapeProperties.GetLineAdjustedSpPr(sp, zoomScale);

						catAxisShape = CategoryAxisShape.Create(context, catAxis, sp, ChartElement.CategoryAxis);
						if (catAxisShape != null && IsPaintAxisLabels(context, axis, primary))
						{
							catAxis.Paint(context, drawingContext, catAxisShape);
						}
					}

					if (catAxisShape != null)
					{
						if (primary && DataTable != null)
						{
							catAxisShape.MajorTickMarkPosition = TickMark.None;
							catAxisShape.MinorTickMarkPosition = TickMark.None;
						}

						plotAreaShape.Add(catAxisShape);
					}
				}
			}

			if (axis.Title != null)
			{
				var axisTitle = axis.PaintTitle(context.ChartObject, zoomScale);

				if (axisTitle != null)
					plotAreaShape.AddAxisTitle(axisTitle, axis);
			}
		}

		/// <summary>
		/// Same flow as PaintCategoryAxis, except that labels are always drawn and the style lookup
		/// passes no group. useCategoryStyle changes only which style element is read; the shape is
		/// still created as a value axis element.
		/// </summary>
		void PaintValueAxis(ChartPaintingContext context, IDrawingContext drawingContext, Axis axis, PlotAreaShape plotAreaShape, bool useCategoryStyle = false)
		{
			if (axis == null)
				return;

			var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext);
			var valAxis = (IValueAxis)axis;

			if (!axis.Deleted)
			{
				var chartObject = context.ChartObject;
				var chart = GetChartFromAxis(axis);

				var elementType = useCategoryStyle ? ChartElement.CategoryAxis : ChartElement.ValueAxis;
				var sp = chartObject.GetChartElementSpPr(elementType, null, axis.ShapeProperties);
				sp = sp.ApplyChartStyleColor(context.ChartObject.ColorStyle);

				if (chart != null)
				{
					AxisShape valAxisShape;
					var painted = chart.PaintValueAxis(context, drawingContext, valAxis, out valAxisShape);
					if (!painted)
					{
						sp = ShapeProperties.GetLineAdjustedSpPr(sp, zoomScale);

						valAxisShape = ValueAxisShape.Create(context, valAxis, sp, ChartElement.ValueAxis);
						if (valAxisShape != null)
						{
							valAxis.Paint(context, drawingContext, valAxisShape);
						}
					}

					if (valAxisShape != null)
						plotAreaShape.Add(valAxisShape);
				}
			}

			if (axis.Title != null)
			{
				var axisTitle = axis.PaintTitle(context.ChartObject, zoomScale);

				if (axisTitle != null)
					plotAreaShape.AddAxisTitle(axisTitle, axis);
			}
		}

		/// <summary>
		/// Date and series axes always show labels. For other axes, labels are hidden only for a
		/// primary axis when a data table exists, the chart is not a 3D view without right-angle
		/// axes, and the axis sits at the Top or Bottom. Example: a bottom category axis with a
		/// data table on a 2D chart returns false.
		/// </summary>
		internal bool IsPaintAxisLabels(ChartPaintingContext context, Axis axis, bool first)
		{
			if (axis is CategoryAxis catAxis && catAxis.IsDateAxis)
				return true;
			if (axis is SeriesAxis)
				return true;

			var axisPos = context.GetAxisPosition(axis);
			var view3d = context.ChartObject.View3D;

			bool is3DNotRightAngle = view3d != null && !view3d._rAngAx;

			return (!first || _dataTable == null) || is3DNotRightAngle || axisPos == Position.Left || axisPos == Position.Right;
		}

		/// <summary>
		/// The group may supply its own gridline shapes. Otherwise major and minor gridlines are
		/// built here from the axis settings. The group is used without a null check, so the axis
		/// must be drawn by some group.
		/// </summary>
		private protected void PaintGridlines(Axis axis, ChartPaintingContext context, PlotAreaShape plotAreaShape, double zoomScale)
		{
			if (axis == null)
				return;

			var chart = GetChartFromAxis(axis);

			ChartElementShape majorGridlines;
			ChartElementShape minorGridlines;
			var paint = chart.PaintGridlines(context, axis, zoomScale, out majorGridlines, out minorGridlines);
			if (paint)
			{
				plotAreaShape.AddChartElementShape(majorGridlines, false);
				plotAreaShape.AddChartElementShape(minorGridlines, false);
			}
			else
			{
				PaintMajorGridline(context, axis, plotAreaShape, zoomScale);
				PaintMinorGridline(context, axis, plotAreaShape, zoomScale);
			}
		}


		/// <summary>
		/// Draws nothing unless the axis defines minor gridline properties. The properties are
		/// merged with the group's minor gridline style and the chart color style, and their width
		/// is adjusted for zoom. The shape type follows the axis interface, and any axis that is
		/// neither a category nor a value axis is built as a series axis.
		/// </summary>
		private protected void PaintMinorGridline(ChartPaintingContext context, Axis axis, PlotAreaShape plotAreaShape, double zoomScale)
		{
			var catAxis = axis as ICategoryAxis;

			var sp = axis.MinorGridlinesSpPr;

			if (sp != null)
			{
				var chartObject = context.ChartObject;
				var chart = chartObject.PlotArea.GetChartFromAxis(axis);
				var targetSp = chartObject.GetChartElementSpPr(ChartElement.GridlineMinor, chart, sp);
				targetSp = targetSp.ApplyChartStyleColor(context.ChartObject.ColorStyle);
				targetSp = ShapeProperties.GetLineAdjustedSpPr(targetSp, zoomScale);

				var pen = targetSp._lineProperties;

				// A visible pen with zero or negative width is given the default width (ResetWidth) before use.
				if (pen.Visible && pen.Width <= 0)
				{
					pen.SetDefaultWidth();
				}

				AxisShape gridlines;

				if (axis is ICategoryAxis)
				{
					gridlines = CategoryAxisShape.Create(context, (ICategoryAxis)axis, targetSp, ChartElement.GridlineMinor);
				}
				else if (axis is IValueAxis)
				{
					gridlines = ValueAxisShape.Create(context, (IValueAxis)axis, targetSp, ChartElement.GridlineMinor);
				}
				else
				{
					gridlines = SeriesAxisShape.Create(context, axis, targetSp, ChartElement.GridlineMinor);
				}

				if (gridlines != null)
				{
					plotAreaShape.AddGridlines(gridlines);
				}
			}
		}

		/// <summary>
		/// Same steps as PaintMinorGridline, but null axes are rejected and the style lookup passes
		/// no group.
		/// </summary>
		private protected void PaintMajorGridline(ChartPaintingContext context, Axis axis, PlotAreaShape plotAreaShape, double zoomScale)
		{
			if (axis == null)
				return;

			var sp = axis.MajorGridlinesSpPr;

			if (sp != null)
			{
				var chartObject = context.ChartObject;
				var targetSp = chartObject.GetChartElementSpPr(ChartElement.GridlineMajor, null, sp);
				targetSp = targetSp.ApplyChartStyleColor(context.ChartObject.ColorStyle);
				targetSp = ShapeProperties.GetLineAdjustedSpPr(targetSp, zoomScale);
				var pen = targetSp._lineProperties;

				if (pen.Visible && pen.Width <= 0)
				{
					pen.SetDefaultWidth();
				}

				AxisShape gridlines;

				if (axis is ICategoryAxis)
				{
					gridlines = CategoryAxisShape.Create(context, (ICategoryAxis)axis, targetSp, ChartElement.GridlineMajor);
				}
				else if (axis is IValueAxis)
				{
					gridlines = ValueAxisShape.Create(context, (IValueAxis)axis, targetSp, ChartElement.GridlineMajor);
				}
				else
				{
					gridlines = SeriesAxisShape.Create(context, axis, targetSp, ChartElement.GridlineMajor);
				}

				if (gridlines != null)
				{
					plotAreaShape.AddGridlines(gridlines);
				}
			}
		}

		/// <summary>
		/// Returns the first group, in _charts order, that reports drawing the axis, or null when
		/// none does. Several axes can map to the same group.
		/// </summary>
		internal Chart GetChartFromAxis(Axis axis)
		{
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = _charts._innerArray[i];
				if (chart.IsShownInAxis(this, axis))
				{
					return chart;
				}
			}
			return null;
		}

		internal int GetChartIndexFromAxis(Axis axis)
		{
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = _charts._innerArray[i];
				if (chart.IsShownInAxis(this, axis))
				{
					return i;
				}
			}
			return -1;
		}

		internal Chart GetChartFromSeries(Series series)
		{
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = _charts._innerArray[i];
				if (chart.ContainsSeries(series))
				{
					return chart;
				}
			}
			return null;
		}

		/// <summary>
		/// seriesIndex is -1 when no group holds the series.
		/// </summary>
		internal Chart GetChartFromSeries(Series series, out int seriesIndex)
		{
			for (int chartIndex = 0, count = _charts._size; chartIndex < count; ++chartIndex)
			{
				var chart = _charts._innerArray[chartIndex];
				seriesIndex = 0;
				for (int seriesCount = chart.Count; seriesIndex < seriesCount; ++seriesIndex)
				{
					if (chart[seriesIndex] == series)
					{
						return chart;
					}
				}
			}
			seriesIndex = -1;
			return null;
		}

		/// <summary>
		/// Places one measured axis shape against plotRect and grows unionRect, the running box of
		/// the plot plus the axes placed so far. relativeCrossPos is where the axis crosses, as a
		/// 0..1 fraction of the plot size, with NaN read as 0. A left axis whose labels would leave
		/// the chart can shrink plotRect, which is why it is passed by reference.
		/// </summary>
		void LayoutAxisShape(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle autoPlotAreaRect, ref Rectangle unionRect, ref Rectangle plotRect, AxisShape axisShape)
		{
			var bounds = axisShape.BoundsCore;

			var axis = axisShape.Axis;
			var position = context.GetAxisPosition(axis);

			var layout = context.GetAxisLayout(axis.Id);

			var relativeCrossPos = double.IsNaN(layout.CrossPosition) ? 0.0 : layout.CrossPosition;

			switch (axis.TickLabelPosition)
			{
				case TickLabelPosition.None:
				case TickLabelPosition.NextTo:
					switch (axisShape.Position)
					{
						case Position.Bottom:
						case Position.Top:
							var onTopSide = (axisShape.Position == Position.Top);
							// An axis at the outer edge (crossing 0 on top or 1 on bottom) is
							// measured from unionRect, so it stacks outside axes placed earlier.
							// Otherwise it sits inside the plot. Example: plot top 100, height
							// 200, crossing 0.5 on a bottom axis gives y = 200, with labels from
							// 200 to 200 + label height.
							var axisPosIsInside = onTopSide ? (relativeCrossPos != .0) : (relativeCrossPos != 1.0);
							var y = axisPosIsInside ? (plotRect.Top + plotRect.Height * relativeCrossPos) : (unionRect.Top + unionRect.Height * relativeCrossPos);
							var left = plotRect.Left;
							var right = plotRect.Right;

							// When GetCrossBetween reports Midpoint, the label span is shifted by
							// the shape's AlignOffsetBegin and AlignOffsetEnd instead of matching
							// the plot edges exactly.
							if (context.ChartObject.GetCrossBetween(axis) == CrossBetween.Midpoint)
							{
								left += axisShape.AlignOffsetBegin;
								right += axisShape.AlignOffsetEnd;
							}

							double bottom;
							if (onTopSide)
							{
								bottom = y;
								y -= bounds.Height;
							}
							else
							{
								bottom = y + bounds.Height;
							}
							bounds = new Rectangle(left, y, right, bottom);
							// Labels that overlay the plot area do not widen unionRect, so the
							// next axis is placed as if they were absent.
							if (!axisShape.LabelOverlayPlotArea)
							{
								unionRect.Top = Math.Min(unionRect.Top, bounds.Top);
								unionRect.Bottom = Math.Max(unionRect.Bottom, bounds.Bottom);
							}
							axisShape.BoundsCore = bounds;
							break;

						case Position.Right:
						case Position.Left:
							if (double.IsNaN(relativeCrossPos))
							{
								relativeCrossPos = (axisShape.Position == Position.Left) ? 0 : 1;
							}
							var onLeftSide = (axisShape.Position == Position.Left);
							var axisPosIsInside2 = onLeftSide ? (relativeCrossPos != .0) : (relativeCrossPos != 1.0);
							var x = axisPosIsInside2 ? (plotRect.Left + plotRect.Width * relativeCrossPos) : (unionRect.Left + unionRect.Width * relativeCrossPos);

							var top = plotRect.Top;
							var bottom2 = plotRect.Bottom;

							if (context.ChartObject.GetCrossBetween(axis) == CrossBetween.Midpoint)
							{
								top += axisShape.AlignOffsetBegin;
								bottom2 += axisShape.AlignOffsetEnd;
							}

							double right2;
							if (onLeftSide)
							{
								right2 = x;
								x -= bounds.Width;

								// Left labels may not start before minX: the automatic plot area's
								// left under automatic layout, 0 otherwise. On overflow, the axis
								// moves right and the plot shrinks by the same ratio. Example:
								// unionRect left 50, plot right 250, labels 70 wide, minX 10: x =
								// -20, so right2 = 80, rate = 170/200, plot width 170, new plot
								// left 80.
								var minX = IsAutoLayout ? autoPlotAreaRect.Left : 0;

								if (x < minX)
								{
									var beforeRight = right2;

									var diff = minX - x;
									right2 += diff;
									x = minX;

									var rate = (plotRect.Right - right2) / (plotRect.Right - beforeRight);

									var width = plotRect.Width * rate;

									if (width > ZERO_SIZE_THRESHOLD)
									{
										plotRect.Width = width;
										plotRect.X = right2 - width * relativeCrossPos;
									}
									else
									{
										// When the shrunken width would be at or below
										// ZERO_SIZE_THRESHOLD, the plot collapses to zero size
										// instead of taking a near-zero width.
										plotRect.right = plotRect.left;
										plotRect.bottom = plotRect.top;
									}
								}
							}
							else
							{
								right2 = x + bounds.Width;
							}

							bounds = new Rectangle(x, top, right2, bottom2);
							if (!axisShape.LabelOverlayPlotArea)
							{
								unionRect.Left = Math.Min(unionRect.Left, bounds.Left);
								unionRect.Right = Math.Max(unionRect.Right, bounds.Right);
							}
							axisShape.BoundsCore = bounds;
							break;
					}
					break;

				// High and Low labels sit outside everything laid out so far: above unionRect's
				// top for a Top shape, below its bottom for Bottom, and at unionRect's left or
				// right for vertical shapes. They always widen unionRect. Any other shape position
				// leaves the shape untouched.
				case TickLabelPosition.High:
				case TickLabelPosition.Low:
					bool onUpperSide;
					bool onLeftSide2;
					switch (axisShape.Position)
					{
						case Position.Top:
							onUpperSide = true;
							break;

						case Position.Bottom:
							onUpperSide = false;
							break;

						case Position.Left:
							onLeftSide2 = true;
							goto horizontal2;

						case Position.Right:
							onLeftSide2 = false;
							goto horizontal2;

						default:
							return;
					}

					if (double.IsNaN(relativeCrossPos))
					{
						relativeCrossPos = (axisShape.Position == Position.Top) ? 0 : 1;
					}

					// onInside compares the shape's side with the axis position from the context.
					// For example, a Top label shape on an axis placed at the Bottom uses the plot
					// rectangle for its reference line.
					bool onInside = onUpperSide ? (position == Position.Bottom) : (position == Position.Top);

					var y1 = onInside ? plotRect.Top + plotRect.Height * relativeCrossPos : (unionRect.Top + unionRect.Height * relativeCrossPos);

					double bottom1;
					if (onUpperSide)
					{
						bottom1 = y1;
						y1 = unionRect.Top - bounds.Height;
					}
					else
					{
						bottom1 = unionRect.Bottom + bounds.Height;
					}

					var left1 = plotRect.Left;
					var right1 = plotRect.Right;

					if (context.ChartObject.GetCrossBetween(axis) == CrossBetween.Midpoint)
					{
						left1 += axisShape.AlignOffsetBegin;
						right1 += axisShape.AlignOffsetEnd;
					}

					bounds = new Rectangle(left1, y1, right1, bottom1);
					axisShape.BoundsCore = bounds;

					unionRect.Top = Math.Min(unionRect.Top, bounds.Top);
					unionRect.Bottom = Math.Max(unionRect.Bottom, bounds.Bottom);
					break;

				// Vertical counterpart of the High/Low case. Left and Right shapes reach this
				// shared tail through goto, with onLeftSide2 already set.
				horizontal2:
					bool onInside2 = onLeftSide2 ? position == Position.Right : position == Position.Left;
					var x2 = onInside2 ? plotRect.Left + plotRect.Width * relativeCrossPos : (unionRect.Left + unionRect.Width * relativeCrossPos);

					double right3;
					if (onLeftSide2)
					{
						right3 = x2;
						x2 = unionRect.Left - bounds.Width;
					}
					else
					{
						right3 = unionRect.Right + bounds.Width;
					}

					var top2 = plotRect.Top;
					var bottom3 = plotRect.Bottom;

					if (context.ChartObject.GetCrossBetween(axis) == CrossBetween.Midpoint)
					{
						top2 += axisShape.AlignOffsetBegin;
						bottom3 += axisShape.AlignOffsetEnd;
					}

					bounds = new Rectangle(x2, top2, right3, bottom3);
					axisShape.BoundsCore = bounds;

					unionRect.Left = Math.Min(unionRect.Left, bounds.Left);
					unionRect.Right = Math.Max(unionRect.Right, bounds.Right);
					break;
			}
		}

		internal bool SupportDateAxis
		{
			get
			{
				var innerArray = _charts._innerArray;
				for (int i = 0, count = _charts._size; i < count; ++i)
				{
					if (innerArray[i].IsSupportDateAxis)
						return true;
				}
				return false;
			}
		}

		bool SupportAutoDetectPlotAreaRect
		{
			get
			{
				var innerArray = _charts._innerArray;
				for (int i = 0, count = _charts._size; i < count; ++i)
				{
					if (innerArray[i].SupportAutoDetectPlotAreaRect)
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// No layout element, or an empty one, means the plot rectangle is computed automatically
		/// from the space the chart leaves.
		/// </summary>
		internal bool IsAutoLayout
		{
			get
			{
				return _layout == null || _layout.IsEmpty();
			}
		}

		/// <summary>
		/// True for a 3D view without right-angle axes, for any category axis placed at the Left or
		/// Right, and for a horizontal date axis. When true, Layout spans the data table across the
		/// whole automatic plot area with fixed side margins and places it below the horizontal
		/// axes, instead of aligning it under the plot columns.
		/// </summary>
		internal virtual bool HasTableMargin(ChartPaintingContext context)
		{
			var view3d = context.ChartObject.View3D;
			if (view3d != null && !view3d._rAngAx)
			{
				return true;
			}

			var count = _axes._size;
			if (count > 0)
			{
				var axes = _axes._innerArray;

				for (int i = 0; i < count; ++i)
				{
					var axis = axes[i] as ICategoryAxis;
					if (axis != null)
					{
						switch (context.GetAxisPosition(axis as Axis))
						{
							case Position.Right:
							case Position.Left:
								return true;
							case Position.Bottom:
							case Position.Top:
								if (axis.IsDateAxis)
									return true;
								break;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Shrinks the given rectangle by the space that titles, axis units and axis labels need on
		/// each side, reserves room for a data table, applies 3D scaling or group-specific
		/// detection, stores the result in the context, then places axes, the table and the plot
		/// shape. Under manual layout the rectangle is absolute and is only clamped to the chart.
		/// </summary>
		internal void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAreaRect)
		{
			// An empty rectangle is stored as it is and nothing is measured, so no axis or table
			// bounds are set.
			if (plotAreaRect.IsEmpty)
			{
				context.PlotAreaRect = plotAreaRect;
				return;
			}

			var autoSize = IsAutoLayout;
			var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext); // Layout時はDPi反映
			var chartPadding = context.ChartObject.Padding;
			var padding = chartPadding * zoomScale;

			// Each side has separate totals for titles, axis unit shapes and axis label boxes,
			// primary and secondary. All start at 0, so an element that is absent adds nothing to
			// CalculateTotalSize.
			double tableHeight = 0;
			double tableHeaderWidth = 0;

			double leftSecondaryTitleSize = 0;
			double leftPrimaryTitleSize = 0;
			double rightPrimaryTitleSize = 0;
			double rightSecondaryTitleSize = 0;
			double topSecondaryTitleSize = 0;
			double topPrimaryTitleSize = 0;
			double bottomPrimaryTitleSize = 0;
			double bottomSecondaryTitleSize = 0;

			double leftSecondaryAxisSize = 0;
			double leftPrimaryAxisSize = 0;
			double rightPrimaryAxisSize = 0;
			double rightSecondaryAxisSize = 0;
			double topSecondaryAxisSize = 0;
			double topPrimaryAxisSize = 0;
			double bottomPrimaryAxisSize = 0;
			double bottomSecondaryAxisSize = 0;

			double leftSecondaryUnitSize = 0;
			double leftPrimaryUnitSize = 0;
			double rightPrimaryUnitSize = 0;
			double rightSecondaryUnitSize = 0;
			double topSecondaryUnitSize = 0;
			double topPrimaryUnitSize = 0;
			double bottomPrimaryUnitSize = 0;
			double bottomSecondaryUnitSize = 0;

			var plotAreaShape = context.ChartShape.PlotAreaShape;
			var dataTableShape = plotAreaShape.DataTableShape;

			bool hasTableMargin = false;

			// The table header width is measured early because it sets the minimum plot left used
			// further down.
			if (dataTableShape != null)
			{
				hasTableMargin = HasTableMargin(context);

				var dataTable = this._dataTable;
				tableHeaderWidth = dataTableShape.MeasureHeader(context, drawingContext, plotAreaRect);
			}

			var verticalAxisShapes = plotAreaShape.VerticalAxisShapes;
			var horizontalAxisShapes = plotAreaShape.HorizontalAxisShapes;

			var titles = plotAreaShape.AxisTitleShapes;
			var titleCount = titles._size;
			if (titleCount > 0)
			{
				var titleArray = titles._innerArray;
				var worksheetDrawing = context.Worksheet.Drawing;

				// Overlaying titles take no space. On a side, primary title sizes keep the largest
				// value, while a secondary title simply overwrites, so the last one wins.
				for (int i = 0; i < titleCount; ++i)
				{
					var title = titleArray[i];

					var axis = title.Axis;
					var limitSize = axis.GetTitleLimitSize(context);

					var chart = GetChartFromAxis(axis);

					var titleSize = AxisShape.MeasureElement(title, drawingContext, worksheetDrawing, limitSize);

					if (!axis.Title.Overlay)
					{
						var axisShape = plotAreaShape.GetAxisShape(axis);

						var position = axis.GetAxisTitlePosition(context);

						bool primary = IsPrimaryAxis(axis);

						switch (position)
						{
							case Position.Left:
								if (primary)
									leftPrimaryTitleSize = Math.Max(titleSize.Width, leftPrimaryTitleSize);
								else
									leftSecondaryTitleSize = titleSize.Width;
								break;
							case Position.Right:
								if (primary)
									rightPrimaryTitleSize = Math.Max(titleSize.Width, rightPrimaryTitleSize);
								else
									rightSecondaryTitleSize = titleSize.Width;
								break;
							case Position.Top:
								if (primary)
									topPrimaryTitleSize = Math.Max(titleSize.Height, topPrimaryTitleSize);
								else
									topSecondaryTitleSize = titleSize.Height;
								break;
							default: // Bottom
								if (primary)
									bottomPrimaryTitleSize = Math.Max(titleSize.Height, bottomPrimaryTitleSize);
								else
									bottomSecondaryTitleSize = titleSize.Height;
								break;
						}
					}
				}
			}

			if (verticalAxisShapes != null)
			{
				// The unit shapes of the vertical axes are measured with the width reduced by 30 *
				// zoomScale. The secondary unit sizes subtracted here are still 0, because they
				// are measured only below.
				var limitSize = new Size(plotAreaRect.Width - 30 * zoomScale
					- leftSecondaryUnitSize - rightSecondaryUnitSize, plotAreaRect.Height);

				MeasureAxisUnitShape(verticalAxisShapes[0], context, drawingContext, limitSize, out leftPrimaryUnitSize, out rightPrimaryUnitSize);
				if (verticalAxisShapes.Length == 2)
				{
					MeasureAxisUnitShape(verticalAxisShapes[1], context, drawingContext, limitSize, out leftSecondaryUnitSize, out rightSecondaryUnitSize);
				}
			}

			if (horizontalAxisShapes != null)
			{
				// Horizontal unit shapes get the width left after every left and right title and
				// unit, but never less than 1, so measuring always receives a positive limit.
				double w = plotAreaRect.Width
					- leftPrimaryUnitSize
					- rightPrimaryUnitSize
					- leftSecondaryUnitSize
					- rightSecondaryUnitSize
					- leftPrimaryTitleSize
					- rightPrimaryTitleSize
					- leftSecondaryTitleSize
					- rightSecondaryTitleSize;

				var limitSize = new Size(Math.Max(1.0, w), plotAreaRect.Height - 30 * zoomScale
					- topSecondaryUnitSize - bottomSecondaryUnitSize);
				MeasureAxisUnitShape(horizontalAxisShapes[0], context, drawingContext, limitSize, out topPrimaryUnitSize, out bottomPrimaryUnitSize);
				if (horizontalAxisShapes.Length == 2)
				{
					MeasureAxisUnitShape(horizontalAxisShapes[1], context, drawingContext, limitSize, out topSecondaryUnitSize, out bottomSecondaryUnitSize);
				}
			}

			// Vertical axes are measured first, within a rectangle trimmed by the top primary and
			// bottom axis sizes plus padding. Horizontal axis sizes are still 0 at this point,
			// because they are measured after this block.
			if (verticalAxisShapes != null)
			{
				var remainder = new Rectangle(plotAreaRect.Left,
											  plotAreaRect.Top + topPrimaryAxisSize + padding,
											  plotAreaRect.Right,
											  plotAreaRect.Bottom - bottomPrimaryAxisSize - bottomSecondaryAxisSize - padding);
				if (!IsAutoLayout)
				{
					remainder.top = Math.Max(plotAreaRect.top, topPrimaryAxisSize + padding);
					remainder.bottom = Math.Min(plotAreaRect.bottom, context.ChartSize.Height - bottomPrimaryAxisSize + bottomSecondaryAxisSize + padding);
				}

				// A second vertical shape is measured before the primary one. A series axis shape
				// reports its size on the side where its labels are anchored, which may be top or
				// bottom.
				var length = verticalAxisShapes.Length;
				if (length > 1)
				{
					var ser = verticalAxisShapes[1] as SeriesAxisShape;
					if (ser != null)
					{
						var position = ser.GetAxesLabelAnchorPosition(context.ChartObject);
						if (position == Position.Bottom || position == Position.Top)
						{
							MeasureAxis(verticalAxisShapes[1], context, drawingContext, remainder, out topSecondaryAxisSize, out bottomSecondaryAxisSize);
						}
						else
						{
							MeasureAxis(verticalAxisShapes[1], context, drawingContext, remainder, out leftSecondaryAxisSize, out rightSecondaryAxisSize);
						}
					}
					else
					{
						MeasureAxis(verticalAxisShapes[1], context, drawingContext, remainder, out leftSecondaryAxisSize, out rightSecondaryAxisSize);
					}
				}
				MeasureAxis(verticalAxisShapes[0], context, drawingContext, remainder, out leftPrimaryAxisSize, out rightPrimaryAxisSize);

				// When the second vertical shape is a series axis, its left size is merged into
				// the primary left size by taking the larger value, so the two are not added side
				// by side.
				if (length > 1 && verticalAxisShapes[1] is SeriesAxisShape)
				{
					leftPrimaryAxisSize = Math.Max(leftSecondaryAxisSize, leftPrimaryAxisSize);
					leftSecondaryAxisSize = 0;
				}
			}

			// Horizontal axes are measured within the width left after the vertical axis sizes
			// found above and the padding, and within the height left after the top and bottom
			// titles.
			if (horizontalAxisShapes != null)
			{
				var remainder = new Rectangle(plotAreaRect.Left + leftPrimaryAxisSize + leftSecondaryAxisSize + padding,
											  plotAreaRect.Top + topPrimaryTitleSize + topSecondaryTitleSize,
											  plotAreaRect.Right - rightPrimaryAxisSize - rightSecondaryAxisSize - padding,
											  plotAreaRect.Bottom - bottomPrimaryTitleSize - bottomSecondaryTitleSize);
				if (!IsAutoLayout)
				{
					remainder.left = Math.Max(plotAreaRect.left, leftPrimaryAxisSize + leftSecondaryAxisSize + padding);
					remainder.right = Math.Min(plotAreaRect.right, context.ChartSize.Width - rightPrimaryAxisSize + rightSecondaryAxisSize + padding);
				}

				var length = horizontalAxisShapes.Length;
				if (length > 1)
				{
					var ser = horizontalAxisShapes[1] as SeriesAxisShape;
					if (ser != null)
					{
						var position = ser.GetAxesLabelAnchorPosition(context.ChartObject);
						if (position == Position.Bottom || position == Position.Top)
						{
							MeasureAxis(horizontalAxisShapes[1], context, drawingContext, remainder, out topSecondaryAxisSize, out bottomSecondaryAxisSize);
						}
						else
						{
							MeasureAxis(horizontalAxisShapes[1], context, drawingContext, remainder, out leftSecondaryAxisSize, out rightSecondaryAxisSize);
						}
					}
					else
					{
						MeasureAxis(horizontalAxisShapes[1], context, drawingContext, remainder, out topSecondaryAxisSize, out bottomSecondaryAxisSize);
					}
				}
				MeasureAxis(horizontalAxisShapes[0], context, drawingContext, remainder, out topPrimaryAxisSize, out bottomPrimaryAxisSize);
			}

			var chartObject = context.ChartObject;
			var view3D = chartObject.View3D;

			var plotAreaLeft = plotAreaRect.Left;
			var plotAreaRight = plotAreaRect.Right;

			// Only a data table aligned with the axes by the first group, outside a 3D view
			// without right-angle axes, reserves left room. Example: header 60 and margin 25 at
			// zoom 1 give a minimum plot left of 85.
			var canPaintDataTable = tableHeaderWidth > 0 && this._charts._innerArray[0].IsAxisAlignedDataTable(horizontalAxisShapes != null) && (view3D == null || view3D._rAngAx);

			var minPlotAreaLeft = canPaintDataTable ? tableHeaderWidth + ((hasTableMargin ? DATE_TABLE_MARGIN_LEFT_RIGHT : TABLE_MARGIN_LEFT) * zoomScale) : 0;

			var plotMinLeft = CalculateTotalSize(zoomScale, leftSecondaryTitleSize, leftSecondaryUnitSize, leftSecondaryAxisSize,
												 leftPrimaryTitleSize, leftPrimaryUnitSize, leftPrimaryAxisSize, chartPadding);

			// Automatic layout offsets the left edge by the larger of the side total and the table
			// minimum. Manual layout treats the left edge as absolute and only raises it. Example:
			// rectangle left 10, side total 40, table minimum 85 gives 95 when automatic and 85
			// when manual.
			plotAreaLeft = autoSize ? plotAreaLeft + Math.Max(plotMinLeft, minPlotAreaLeft) : Math.Max(Math.Max(plotAreaLeft, plotMinLeft), minPlotAreaLeft);

			var chartSize = context.ChartSize;
			var paddingWidth = CalculateTotalSize(zoomScale, rightSecondaryTitleSize, rightSecondaryUnitSize, rightSecondaryAxisSize,
			   rightPrimaryTitleSize, rightPrimaryUnitSize, rightPrimaryAxisSize, chartPadding);
			plotAreaRight = autoSize ? plotAreaRight - paddingWidth : Math.Min(chartSize.Width - paddingWidth, plotAreaRight);
			// When the edges cross, the right edge moves outward by up to the overlap. It can move
			// no farther than the room up to maxWidth (the chart width less the legend plus 7.5 *
			// zoomScale for a right legend, or 8 * zoomScale otherwise) plus the right title and
			// axis sizes.
			if (plotAreaLeft > plotAreaRight)
			{
				var maxWidth = chartSize.Width;
				if (!context.LegendRect.IsEmpty)
				{
					switch (context.ChartObject.Legend.LegendPosition)
					{
						case LegendPosition.Right:
						case LegendPosition.TopRight:
							maxWidth -= context.LegendRect.Width + 7.5 * zoomScale;
							break;
						default:
							maxWidth -= 8 * zoomScale;
							break;
					}
				}
				else
				{
					maxWidth -= 8 * zoomScale;
				}

				plotAreaRight = plotAreaRight + Math.Min(plotAreaLeft - plotAreaRight, maxWidth - plotAreaRect.Right + rightPrimaryTitleSize + rightPrimaryAxisSize + rightSecondaryTitleSize + rightSecondaryAxisSize);

				// If the edges still cross, the left edge gives back room, never more than the
				// primary unit width and, with a table, never more than the part of the side total
				// above the table minimum. Any overlap that remains collapses the plot to zero
				// width at the left edge.
				if (plotAreaLeft > plotAreaRight)
				{
					if (tableHeaderWidth > 0)
					{
						if (plotMinLeft > minPlotAreaLeft)
						{
							plotAreaLeft -= Math.Min(Math.Min(plotAreaLeft - plotAreaRight, plotMinLeft - minPlotAreaLeft), leftPrimaryUnitSize);
							if (plotAreaLeft > plotAreaRight)
							{
								plotAreaRight = plotAreaLeft;
							}
						}
						else
						{
							plotAreaRight = plotAreaLeft;
						}
					}
					else
					{
						if (leftPrimaryUnitSize > 0)
						{
							plotAreaLeft -= Math.Min(plotAreaLeft - plotAreaRight, leftPrimaryUnitSize);
							if (plotAreaLeft > plotAreaRight)
							{
								plotAreaRight = plotAreaLeft;
							}
						}
					}
				}
			}
			else if (horizontalAxisShapes != null)
			{
				// Horizontal axes whose labels sit on tick marks can extend past the plot ends by
				// their align offsets. Both edges are kept that far inside the rectangle, plus the
				// date table margin. Example: AlignOffsetEnd 8 at zoom 1 keeps the right edge 23
				// inside.
				var marginLeft = 0.0;
				var marginRight = 0.0;

				foreach (var axis in horizontalAxisShapes)
				{
					if (axis.OnTickMark)
					{
						marginLeft = Math.Max(marginLeft, -axis.AlignOffsetBegin + DATE_TABLE_MARGIN_LEFT_RIGHT * zoomScale);
						marginRight = Math.Max(marginRight, axis.AlignOffsetEnd + DATE_TABLE_MARGIN_LEFT_RIGHT * zoomScale);
					}
				}

				marginRight = plotAreaRect.Right - marginRight;

				if (plotAreaLeft < marginLeft)
				{
					plotAreaLeft = marginLeft;
				}

				if (plotAreaRight > marginRight)
				{
					plotAreaRight = marginRight;
				}
			}

			// Under manual layout, the automatic rectangle is still computed. It bounds the data
			// table width and how far left a left axis may move.
			var autoPlotAreaRect = autoSize ? plotAreaRect : chartObject.CalculatePlotAreaRect(context, context.TitleRect.Size, context.LegendRect.Size, zoomScale);

			if (dataTableShape != null)
			{
				// A table with a table margin spans the automatic width less its header and 30 *
				// zoomScale. Otherwise it matches the plot width found above.
				dataTableShape.Measure(context, drawingContext, hasTableMargin ? autoPlotAreaRect.Width - tableHeaderWidth - 30 * zoomScale : plotAreaRight - plotAreaLeft);
				tableHeight = dataTableShape.TableHeight;
			}

			var plotAreaTop = plotAreaRect.Top;
			var plotAreaBottom = plotAreaRect.Bottom;
			var paddingHeight = CalculateTotalSize(zoomScale, topSecondaryTitleSize, topSecondaryUnitSize, topSecondaryAxisSize, topPrimaryTitleSize, topPrimaryUnitSize, topPrimaryAxisSize, 0.0);
			if (verticalAxisShapes != null)
			{
				// Rotated vertical labels can rise above the plot top by -AlignOffsetBegin. The
				// largest such overhang is added to the top total, and the total is never smaller
				// than the scaled chart padding.
				double rotationMargin = 0.0;

				foreach (var axis in verticalAxisShapes)
				{
					rotationMargin = Math.Max(rotationMargin, -axis.AlignOffsetBegin);
				}

				paddingHeight += rotationMargin;
			}

			var chartPaddingTopBottom = chartPadding * zoomScale;

			if (paddingHeight < chartPaddingTopBottom)
				paddingHeight = chartPaddingTopBottom;

			plotAreaTop = autoSize ? plotAreaTop + paddingHeight : Math.Max(paddingHeight, plotAreaTop);

			var paddingBottom = CalculateTotalSize(zoomScale, bottomSecondaryTitleSize, bottomSecondaryUnitSize, bottomSecondaryAxisSize,
				bottomPrimaryTitleSize, bottomPrimaryUnitSize, bottomPrimaryAxisSize, chartPadding);
			plotAreaBottom = autoSize ? plotAreaBottom - paddingBottom : Math.Min(chartSize.Height - paddingBottom, plotAreaBottom);
			// The table height, plus 12 * zoomScale with a table margin, comes off the bottom.
			// Under manual layout, the bottom moves up only when the table would otherwise pass
			// the chart bottom.
			if (tableHeight > 0)
			{
				var tableAddHeight = tableHeight;

				if (hasTableMargin)
				{
					tableAddHeight += 12 * zoomScale;
				}

				if (autoSize)
				{
					plotAreaBottom -= tableAddHeight;
				}
				else
				{
					if (plotAreaBottom + tableAddHeight + paddingBottom > chartSize.Height)
					{
						plotAreaBottom = chartSize.Height - tableAddHeight - paddingBottom;
					}
				}
			}
			// A bottom above the top collapses the plot to zero height at the top edge.
			if (plotAreaTop > plotAreaBottom)
			{
				plotAreaBottom = plotAreaTop;
			}

			plotAreaRect.left = plotAreaLeft;
			plotAreaRect.right = plotAreaRight;
			plotAreaRect.top = plotAreaTop;
			plotAreaRect.bottom = plotAreaBottom;

			var autoDetect = SupportAutoDetectPlotAreaRect;
			// A plot thinner than ZERO_SIZE_THRESHOLD in either direction is widened to the
			// threshold, and group-specific detection is turned off for it.
			if (plotAreaRect.Width < ZERO_SIZE_THRESHOLD)
			{
				plotAreaRect.Width = ZERO_SIZE_THRESHOLD;
				autoDetect = false;
			}
			if (plotAreaRect.Height < ZERO_SIZE_THRESHOLD)
			{
				plotAreaRect.Height = ZERO_SIZE_THRESHOLD;
				autoDetect = false;
			}

			var detectedPlotAreaRect = plotAreaRect;

			// Each group may propose its own rectangle, and the plot becomes the intersection of
			// all proposals, so it satisfies every group.
			if (autoDetect)
			{
				var innerArray = _charts._innerArray;

				for (int i = 0, count = _charts._size; i < count; ++i)
				{
					var chart = innerArray[i];
					var rect = chart.DetectPlotAreaRect(context, drawingContext, plotAreaRect);
					detectedPlotAreaRect = Rectangle.Intersect(detectedPlotAreaRect, rect);
				}

				plotAreaRect = detectedPlotAreaRect;
			}
			else if (view3D != null)
			{
				// 3D views with fixed scaling keep the hPercent ratio of height to width inside
				// the plot and center the result. Example: 400 x 300 with hPercent 50 and no
				// width-scaling group gives 400 x 200, moved down 50. Auto scaling keeps the full
				// size.
				double scalingW, scalingH;

				if (view3D._autoScaling)
				{
					scalingH = 1;
					scalingW = 1;
				}
				else
				{
					var ratio = view3D._hPercent / 100.0;
					var innerArray = _charts._innerArray;
					var widthScaling = false;
					for (int i = 0, count = _charts._size; i < count; ++i)
					{
						if (innerArray[i].IsWidthScaling())
						{
							widthScaling = true;
							break;
						}
					}

					double scaledWidth, scaledHeight;
					if (widthScaling)
					{
						scaledHeight = plotAreaRect.Height;
						scaledWidth = scaledHeight * ratio;
						if (scaledWidth > plotAreaRect.Width)
						{
							scaledWidth = plotAreaRect.Width;
							scaledHeight = scaledWidth / ratio;
						}
					}
					else
					{
						scaledWidth = plotAreaRect.Width;
						scaledHeight = scaledWidth * ratio;
						if (scaledHeight > plotAreaRect.Height)
						{
							scaledHeight = plotAreaRect.Height;
							scaledWidth = scaledHeight / ratio;
						}
					}
					scalingH = scaledHeight / plotAreaRect.Height;
					scalingW = scaledWidth / plotAreaRect.Width;
				}

				var newWidth = plotAreaRect.Width * scalingW;
				var newHeight = plotAreaRect.Height * scalingH;
				var newX = plotAreaRect.left + (plotAreaRect.Width - newWidth) / 2;
				var newY = plotAreaRect.top + (plotAreaRect.Height - newHeight) / 2;
				plotAreaRect = new Rectangle(newX, newY, newX + newWidth, newY + newHeight);
			}

			// Stored before the axes are laid out. The later steps can shrink the local copy,
			// which goes to the table and the shape layout but not back into the context.
			context.PlotAreaRect = plotAreaRect;

			if (verticalAxisShapes != null || horizontalAxisShapes != null)
			{
				if (IsVisible(ref plotAreaRect))
				{
					// Axis placement here is 2D only. In a 3D view, axis bounds are set by
					// CorrectingTheAxesBounds. A plot too small to show has its axis shapes
					// removed from their parents.
					if (chartObject.View3D == null)
					{
						LayoutAxes(context, drawingContext, tableHeaderWidth, tableHeight, autoPlotAreaRect, ref plotAreaRect);
					}
				}
				else
				{
					foreach (var axisShape in plotAreaShape.AxisShapes)
					{
						axisShape._parent.Remove(axisShape);
					}
				}
			}

			if (dataTableShape != null)
			{
				// With a table margin, the table starts 6 * zoomScale below the lowest horizontal
				// axis and spans the automatic area less the side margins. Otherwise it sits right
				// under the plot with its header to the left.
				double tableTop = plotAreaRect.Bottom;
				double tableLeft, tableRight;

				if (hasTableMargin)
				{
					if (horizontalAxisShapes != null)
					{
						for (int i = 0; i < horizontalAxisShapes.Length; ++i)
						{
							tableTop = Math.Max(tableTop, horizontalAxisShapes[i].BoundsCore.Bottom);
						}
					}

					tableTop += 6 * zoomScale;

					tableLeft = autoPlotAreaRect.Left + DATE_TABLE_MARGIN_LEFT_RIGHT * zoomScale;
					tableRight = autoPlotAreaRect.Right - DATE_TABLE_MARGIN_LEFT_RIGHT * zoomScale;
				}
				else
				{
					tableLeft = plotAreaRect.X - tableHeaderWidth;
					tableRight = plotAreaRect.Right;
				}
				dataTableShape.BoundsCore = new Rectangle(tableLeft, tableTop, tableRight, tableTop + tableHeight);
			}

			if (IsVisible(ref plotAreaRect))
			{
				CorrectingTheAxesBounds(context, drawingContext, detectedPlotAreaRect, plotAreaRect);


				// Coordinates are rounded only outside retained graphics mode, before the shape
				// lays out its children.
				if (!drawingContext.RetainedGraphicsMode)
				{
					plotAreaShape.Round(ref plotAreaRect);
				}

				plotAreaShape.Layout(context, drawingContext, plotAreaRect);
			}
		}

		/// <summary>
		/// Anything under half a unit in either direction counts as not visible, so axis layout and
		/// shape layout are skipped.
		/// </summary>
		internal static bool IsVisible(ref Rectangle plotAreaRect)
		{
			return plotAreaRect.Width >= 0.5 && plotAreaRect.Height >= 0.5;
		}

		/// <summary>
		/// With fewer than four axes, every axis counts as primary. Beyond that, only the primary
		/// value axis and its crossing category axis count.
		/// </summary>
		internal virtual bool IsPrimaryAxis(Axis axis)
		{
			if (_axes._size < 4)
				return true;

			return axis == PrimaryValueAxis || axis == PrimaryCategoryAxis;
		}

		/// <summary>
		/// Total space on one side. The secondary axis, a 2 * scale gap when both axes exist, and
		/// the primary axis are always counted, and that sum alone is returned under manual layout.
		/// Automatic layout adds titles and units with 7 or 2 * scale gaps, plus one padding: the
		/// largest of 7.5 * scale for axes, 15 * scale for titles or units, and chartPadding *
		/// scale.
		/// </summary>
		double CalculateTotalSize(
			double scale,
			double secondAxisTitleSize, double secondAxisUnitSize, double secondAxisSize,
			double primaryAxisTitleSize, double primaryAxisUnitSize, double primaryAxisSize,
			double chartPadding)
		{
			var axisPadding = 0.0;
			double spaceTotalSize = 0;
			bool autoSize = IsAutoLayout;
			if (secondAxisSize > 0)// Axisに当たる部分の大きさ
			{
				if (autoSize)
					axisPadding = Math.Max(7.5 * scale, axisPadding);
				spaceTotalSize += secondAxisSize;
				if (primaryAxisSize > 0)
				{
					spaceTotalSize += 2 * scale;
				}
			}
			if (primaryAxisSize > 0)
			{
				if (autoSize)
					axisPadding = Math.Max(7.5 * scale, axisPadding);
				spaceTotalSize += primaryAxisSize;
			}

			if (!autoSize)
			{
				return spaceTotalSize;
			}

			// Example at scale 1: primary axis 40, primary title 20, no units, chart padding 5.
			// The axis gives 40 with padding 7.5. The title adds 20 + 2 and raises the padding to
			// 15. The total is 40 + 22 + 15 = 77.
			if (secondAxisTitleSize > 0)// Titleに当たる部分の大きさ
			{
				axisPadding = Math.Max(DATE_TABLE_MARGIN_LEFT_RIGHT * scale, axisPadding);
				spaceTotalSize += secondAxisTitleSize;
				if (secondAxisUnitSize > 0)
				{
					spaceTotalSize += 7 * scale; // Distance_Unit_and_Titleぶんの間隔を計上
				}
				else if (secondAxisSize > 0)
				{
					spaceTotalSize += 2 * scale; // Distance_Unit_and_Axisぶんの間隔を計上
				}
				if (primaryAxisTitleSize > 0)
				{
					spaceTotalSize += 7 * scale;
				}
			}
			if (secondAxisUnitSize > 0) // Unitに当たる部分の大きさ
			{
				axisPadding = Math.Max(DATE_TABLE_MARGIN_LEFT_RIGHT * scale, axisPadding);
				spaceTotalSize += secondAxisUnitSize;
				if (secondAxisSize > 0)
				{
					spaceTotalSize += 2 * scale; // Distance_Unit_and_Axisぶんの間隔を計上
				}
			}
			if (primaryAxisTitleSize > 0) // Titleに当たる部分の大きさ
			{
				axisPadding = Math.Max(DATE_TABLE_MARGIN_LEFT_RIGHT * scale, axisPadding);
				spaceTotalSize += primaryAxisTitleSize;
				if (primaryAxisUnitSize > 0)
				{
					spaceTotalSize += 7 * scale; // Distance_Unit_and_Titleぶんの間隔を計上
				}
				else if (primaryAxisSize > 0)
				{
					spaceTotalSize += 2 * scale; // Distance_Unit_and_Axisぶんの間隔を計上
				}
			}
			if (primaryAxisUnitSize > 0)// Unitに当たる部分の大きさ
			{
				axisPadding = Math.Max(DATE_TABLE_MARGIN_LEFT_RIGHT * scale, axisPadding);
				spaceTotalSize += primaryAxisUnitSize;
				if (primaryAxisSize > 0)
				{
					spaceTotalSize += 2 * scale; // Distance_Unit_and_Axisぶんの間隔を計上
				}
			}

			axisPadding = Math.Max(chartPadding * scale, axisPadding);
			spaceTotalSize += axisPadding;

			return spaceTotalSize;
		}

		/// <summary>
		/// Only 3D views are handled. Each axis shape gets the chart depth and a ZScale of 0 or 1
		/// that selects the front or back edge of the depth. Bounds come from the shape's painting
		/// boundary, and the tick mark shape follows the same ZScale. All axis shapes here must
		/// implement IAxis3D, because they are cast without a check.
		/// </summary>
		void CorrectingTheAxesBounds(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAndAxesRect, Rectangle plotAreaRect)
		{
			var chartObject = context.ChartObject;
			var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext);
			var view3d = chartObject.View3D;
			if (view3d != null)
			{
				var plotAreaShape = context.ChartShape.PlotAreaShape;
				var valueAxisShapeArray = plotAreaShape.VerticalAxisShapes;
				var catAxisShapeArray = plotAreaShape.HorizontalAxisShapes;
				var depth = chartObject.GetDepthValue(context, plotAreaRect);

				if (valueAxisShapeArray != null)
				{

					bool leftPaint = false;

					// With right-angle axes, the wall helper decides the side. Otherwise rotY from
					// 90 to below 180, or 270 and above, selects the left variant. Example: rotY
					// 100 gives leftPaint true.
					if (view3d._rAngAx)
					{
						leftPaint = Chart3DHelper.ShouldPaintRightSideWall(view3d, true);
					}
					else
					{
						var rotY = view3d._rotY;
						leftPaint = (rotY >= 90 && rotY < 180) || rotY >= 270;
					}

					for (int i = 0; i < valueAxisShapeArray.Length; ++i)
					{
						var tick = valueAxisShapeArray[i];
						var crosses = tick.Axis.Crosses == Crosses.Maximum;
						var axis3d = (IAxis3D)tick;
						axis3d.Depth = depth;

						if (leftPaint)
						{
							// Reversing the crossing axis and crossing at the maximum each flip
							// the depth edge, so applying both restores it. That is why the two
							// flags are combined with XOR.
							axis3d.ZScale = (tick.CrossAxReverse ^ crosses) ? 0 : 1;
						}
						else
						{
							axis3d.ZScale = (tick.CrossAxReverse ^ crosses) ? 1 : 0;
						}

						var bounds = tick.BoundsCore;

						bounds = tick.GetPaintingBoundary(context, bounds, plotAreaRect);

						if (!bounds.IsInvalid)
						{
							CorrectingBoundsWidthScale(ref bounds, zoomScale);

							tick.BoundsCore = bounds;
						}

						if (tick.PickUpChartElementShape(ChartElement.TickMarks, false) is IAxis3D axisLined)
						{
							axisLined.ZScale = axis3d.ZScale;
						}
					}
				}

				if (catAxisShapeArray != null)
				{
					var frontPaint = Chart3DHelper.ShouldPaintFrontWall(view3d);
					for (int i = 0; i < catAxisShapeArray.Length; ++i)
					{
						var tick = catAxisShapeArray[i];
						var crosses = tick.Axis.Crosses;
						var crossesMax = crosses == Crosses.Maximum;
						var axis3d = (IAxis3D)tick;
						axis3d.Depth = depth;

						double zScale;

						// On a reversed crossing axis, a category axis moves to the far edge when
						// the value axis minimum is at or above where it crosses (an explicit
						// CrossesAt, or zero for AutoZero). Crossing at the maximum keeps it at 0.
						// The front wall test then inverts the result.
						if (tick.CrossAxReverse && valueAxisShapeArray != null)
						{
							var valAxis = valueAxisShapeArray[0];
							var valAxisBase = valAxis.AxisLayout.Min;

							if (crossesMax)
							{
								zScale = 0;
							}
							else
							{
								var xCrossesAtExist = !Double.IsNaN(tick.Axis.CrossesAt);

								if (xCrossesAtExist && valAxisBase >= tick.Axis.CrossesAt
									|| !xCrossesAtExist && crosses == Crosses.AutoZero && valAxisBase >= 0)
								{
									zScale = 1;
								}
								else
								{
									zScale = 0;
								}
							}
						}
						else
						{
							zScale = crossesMax ? 1 : 0;
						}

						if (frontPaint)
						{
							zScale = 1 - zScale;
						}

						axis3d.ZScale = zScale;

						var chart = GetChartFromAxis(tick.Axis);

						var bounds = tick.BoundsCore;

						bounds = tick.GetPaintingBoundary(context, bounds, plotAreaRect);

						if (!bounds.IsInvalid)
						{
							CorrectingBoundsWidthScale(ref bounds, zoomScale);

							tick.BoundsCore = bounds;
						}

						var axisLined = tick.PickUpChartElementShape(ChartElement.TickMarks, false) as IAxis3D;
						if (axisLined != null)
						{
							axisLined.ZScale = axis3d.ZScale;
						}
					}
				}

				// Gridline shapes take the same depth, so they span the full 3D box.
				var gridlines = plotAreaShape.GridlinesShapes;
				if (gridlines != null)
				{
					foreach (IAxis3D item in gridlines)
					{
						item.Depth = depth;
					}
				}
			}
		}

		/// <summary>
		/// Example: at scale 2, a width of 0.3 draws as 0.6 pixels, so it is set to 0.5 and draws
		/// as exactly one pixel. A zero or negative size is left unchanged.
		/// </summary>
		private void CorrectingBoundsWidthScale(ref Rectangle bounds, double scaleFactor)
		{
			//スケールを乗算して、1ピクセル以下の場合、１を設定
			if (bounds.Width * scaleFactor > 0 && bounds.Width * scaleFactor < 1)
			{
				bounds.Width = 1.0 / scaleFactor;
			}
			if (bounds.Height * scaleFactor > 0 && bounds.Height * scaleFactor < 1)
			{
				bounds.Height = 1.0 / scaleFactor;
			}
		}

		/// <summary>
		/// Every other group is deleted or, without clearChartData, only detached. The list is then
		/// rebuilt with exceptChart alone, even if it was not in it before. With updateAxes, and
		/// only for a 2D group, every axis except that group's category and value axes is dropped.
		/// </summary>
		internal void RemoveAllExcept(Chart exceptChart, bool clearChartData = true, bool updateAxes = false)
		{
			var count = _charts._size;
			for (int i = 0; i < count; ++i)
			{
				var chart = _charts._innerArray[i];
				if (chart != exceptChart)
				{
					if (clearChartData)
					{
						chart.Delete();
					}
					else
					{
						chart.DetachFromCalcEngine();
					}
				}
			}
			_charts.Clear();
			_charts.Add(exceptChart);

			if (updateAxes)
			{
				GetUsedAxisByChart(exceptChart, out var catAxis, out var valAxis1, out var valAxis2);

				if (!exceptChart.Is3D)
				{
					_axes.Clear();

					if (catAxis != null)
					{
						_axes.Add(catAxis);
					}
					if (valAxis1 != null)
					{
						_axes.Add(valAxis1);
					}
					if (valAxis2 != null)
					{
						_axes.Add(valAxis2);
					}
				}
			}
		}

		/// <summary>
		/// The base version reports no second value axis. Derived plot areas can override it to
		/// keep one in RemoveAllExcept.
		/// </summary>
		private protected virtual void GetUsedAxisByChart(Chart chart, out Axis catAxis, out Axis valAxis1, out Axis valAxis2)
		{
			catAxis = GetAxis(chart.CategoryAxisId);
			valAxis1 = GetAxis(chart.ValueAxisId);
			valAxis2 = null;
		}

		internal void RemoveAllChart(bool clearChartData = true)
		{
			RemoveChart(0, _charts._size, clearChartData);
		}

		/// <summary>
		/// Groups are deleted or detached first and removed from the list afterwards. start and
		/// count must stay within ChartCount.
		/// </summary>
		internal void RemoveChart(int start, int count, bool clearChartData = true)
		{
			for (int i = start; i < start + count; ++i)
			{
				var chart = _charts._innerArray[i];

				if (clearChartData)
				{
					chart.Delete();
				}
				else
				{
					chart.DetachFromCalcEngine();
				}
			}
			_charts.RemoveRange(start, count);
		}

		/// <summary>
		/// Deletes each group's data but keeps the groups in the list.
		/// </summary>
		internal void Delete()
		{
			var count = _charts._size;
			for (int i = 0; i < count; ++i)
			{
				_charts._innerArray[i].Delete();
			}
		}

		internal const double ZERO_SIZE_THRESHOLD = 1E-05;

		/// <summary>
		/// Auto-sizes the shape within a limit and places its bounds at the origin. It then reports
		/// the space needed on the label side. A category axis gets half the plot in the stacking
		/// direction; a vertical value axis gets 10000 of width. Only the side where the labels sit
		/// receives a value.
		/// </summary>
		void MeasureAxis(AxisShape axisShape, ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAreaRect, out double leftOrTopSize, out double rightOrBottomSize)
		{
			leftOrTopSize = rightOrBottomSize = 0;

			var drawing = context.Worksheet.Drawing;
			var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext); // Measure時はDPi反映

			var isRightOrBottom = axisShape.Position == Position.Left || axisShape.Position == Position.Right;
			var axis = axisShape.Axis;

			Size limitSize;
			var catAxis = axis as ICategoryAxis;
			if (catAxis != null)
			{
				limitSize = isRightOrBottom ? new Size(plotAreaRect.Width / 2, plotAreaRect.Height) : new Size(plotAreaRect.Width, plotAreaRect.Height / 2);
			}
			else
			{
				limitSize = isRightOrBottom ? new Size(10000, plotAreaRect.Height) : new Size(plotAreaRect.Width, plotAreaRect.Height);
			}

			Rectangle bounds = new Rectangle(new Point(0, 0), axisShape.GetAutoSize(drawingContext, drawing, limitSize));
			axisShape.BoundsCore = bounds;

			var position = axisShape.GetAxesLabelAnchorPosition(context.ChartObject);

			// Overlaying labels need room only when they are wider than the plot part beyond the
			// crossing. Example: a Left shape, plot width 200, crossing 0.25, labels 80: 50 < 80,
			// so the size is 200 - (200 - 80) / 0.75 = 40.
			if (axisShape.LabelOverlayPlotArea)
			{
				var relativeCrossPosition = axisShape.AxisLayout.CrossPosition;

				switch (position)
				{
					case Position.Left:
						var newPlotWidth = plotAreaRect.Width * (relativeCrossPosition);
						if (newPlotWidth < bounds.Width)
						{
							leftOrTopSize = plotAreaRect.Width - (plotAreaRect.Width - bounds.Width) / (1 - relativeCrossPosition);
						}
						break;
					case Position.Right:
						newPlotWidth = plotAreaRect.Width * (1 - relativeCrossPosition);
						if (newPlotWidth < bounds.Width)
						{
							rightOrBottomSize = plotAreaRect.Width - (plotAreaRect.Width - bounds.Width) / relativeCrossPosition;
						}
						break;
					case Position.Top:
						var newPlotHeight = plotAreaRect.Height * (relativeCrossPosition);
						if (newPlotHeight < bounds.Height)
						{
							leftOrTopSize = plotAreaRect.Height - (plotAreaRect.Height - bounds.Height) / (1 - relativeCrossPosition);
						}
						break;
					default: // Bottom
						newPlotHeight = plotAreaRect.Height * (1 - relativeCrossPosition);
						if (newPlotHeight < bounds.Height)
						{
							rightOrBottomSize = plotAreaRect.Height - (plotAreaRect.Height - bounds.Height) / relativeCrossPosition;
						}
						break;
				}
			}
			else
			{
				switch (position)
				{
					case Position.Left:
						leftOrTopSize = bounds.Width;
						break;
					case Position.Right:
						rightOrBottomSize = bounds.Width;
						break;
					case Position.Top:
						leftOrTopSize = bounds.Height;
						break;
					default: // Bottom
						rightOrBottomSize = bounds.Height;
						break;
				}
			}
		}

		/// <summary>
		/// Unit shapes report on the shape's own side when the axis is placed on that side, and on
		/// the opposite side otherwise. Example: a Left unit shape on an axis placed at the Right
		/// fills rightOrBottomSize.
		/// </summary>
		void MeasureAxisUnitShape(AxisShape axisShape, ChartPaintingContext context, IDrawingContext drawingContext, Size limitSize, out double leftOrTopSize, out double rightOrBottomSize)
		{
			leftOrTopSize = rightOrBottomSize = 0;
			if (axisShape.HasExtraShape)
			{
				var axisUnitSize = axisShape.MeasureExtraShape(context, drawingContext, limitSize);

				var position = context.GetAxisPosition(axisShape.Axis);
				switch (axisShape.Position)
				{
					case Position.Left:
						if (position == axisShape.Position)
						{
							leftOrTopSize = axisUnitSize.Width;
						}
						else
						{
							rightOrBottomSize = axisUnitSize.Width;
						}
						break;
					case Position.Right:
						if (position == axisShape.Position)
						{
							rightOrBottomSize = axisUnitSize.Width;
						}
						else
						{
							leftOrTopSize = axisUnitSize.Width;
						}
						break;
					case Position.Top:
						if (position == axisShape.Position)
						{
							leftOrTopSize = axisUnitSize.Height;
						}
						else
						{
							rightOrBottomSize = axisUnitSize.Height;
						}
						break;
					default:
						if (position == axisShape.Position)
						{
							rightOrBottomSize = axisUnitSize.Height;
						}
						else
						{
							leftOrTopSize = axisUnitSize.Height;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Each orientation restarts unionRect from the plot rectangle. The first shape is placed,
		/// then the second. Each is offered to its group's LayoutAxis first, with LayoutAxisShape
		/// as the fallback. Axes with no group always use the fallback.
		/// </summary>
		private protected virtual void LayoutAxes(ChartPaintingContext context, IDrawingContext drawingContext, double rowHeaderWidth, double tableHeight, Rectangle autoPlotAreaRect, ref Rectangle plotAreaRect)
		{
			var plotAreaShape = context.ChartShape.PlotAreaShape;

			Rectangle unionRect;

			var verticalAxisShapeArray = plotAreaShape.VerticalAxisShapes;
			var horizontalAxisShapeArray = plotAreaShape.HorizontalAxisShapes;

			var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext);

			if (verticalAxisShapeArray != null)
			{
				unionRect = plotAreaRect;

				AxisShape currentAxis = verticalAxisShapeArray[0];
				var chart = GetChartFromAxis(currentAxis.Axis);

				if (chart == null || !chart.LayoutAxis(context, drawingContext, ref unionRect, plotAreaRect, currentAxis))
				{
					LayoutAxisShape(context, drawingContext, autoPlotAreaRect, ref unionRect, ref plotAreaRect, currentAxis);
				}

				if (verticalAxisShapeArray.Length > 1)
				{
					// Two vertical shapes on the same side are separated by 2 * zoomScale, so the
					// second does not touch the first.
					if (verticalAxisShapeArray[0].Position == verticalAxisShapeArray[1].Position)
					{
						if (verticalAxisShapeArray[0].Position == Position.Left)
						{
							unionRect.Left -= 2 * zoomScale;
						}
						else
						{
							unionRect.Right += 2 * zoomScale;
						}
					}

					currentAxis = verticalAxisShapeArray[1];
					chart = GetChartFromAxis(currentAxis.Axis);

					if (chart == null || !chart.LayoutAxis(context, drawingContext, ref unionRect, plotAreaRect, currentAxis))
					{
						LayoutAxisShape(context, drawingContext, autoPlotAreaRect, ref unionRect, ref plotAreaRect, currentAxis);
					}
				}
			}

			if (horizontalAxisShapeArray != null)
			{
				bool hasTableMargin = HasTableMargin(context);

				unionRect = plotAreaRect;

				AxisShape currentAxis = horizontalAxisShapeArray[0];
				var chart = GetChartFromAxis(currentAxis.Axis);

				if (chart == null || !chart.LayoutAxis(context, drawingContext, ref unionRect, plotAreaRect, currentAxis))
				{
					LayoutAxisShape(context, drawingContext, autoPlotAreaRect, ref unionRect, ref plotAreaRect, currentAxis);
				}


				if (horizontalAxisShapeArray.Length > 1)
				{

					// With two horizontal shapes at the Bottom, or a second one at the Bottom
					// under a data table, the gap is the table height unless HasTableMargin holds,
					// and never less than 2 * zoomScale. The table then lies between the two axes.
					if (horizontalAxisShapeArray[0].Position == horizontalAxisShapeArray[1].Position)
					{
						if (horizontalAxisShapeArray[0].Position == Position.Top)
						{
							unionRect.Top -= 2 * zoomScale;
						}
						else
						{
							unionRect.Bottom += Math.Max(hasTableMargin ? 0 : tableHeight, 2 * zoomScale);
						}
					}
					else if (tableHeight > 0 && horizontalAxisShapeArray[1].Position == Position.Bottom)
					{
						unionRect.Bottom += Math.Max(hasTableMargin ? 0 : tableHeight, 2 * zoomScale);
					}

					currentAxis = horizontalAxisShapeArray[1];
					chart = GetChartFromAxis(currentAxis.Axis);

					if (chart == null || !chart.LayoutAxis(context, drawingContext, ref unionRect, plotAreaRect, currentAxis))
					{
						LayoutAxisShape(context, drawingContext, autoPlotAreaRect, ref unionRect, ref plotAreaRect, currentAxis);
					}
				}
			}
		}

		/// <summary>
		/// For a volume-open-high-low-close chart, the larger point count of its two groups is
		/// used. A series axis uses the first group's visible series count. Otherwise the largest
		/// category point count among the groups on the axis is used, and 0 when none matches.
		/// </summary>
		internal int GetDataPointCount(PlotArea plotArea, Axis axis)
		{
			if (IsVolumeOpenHighLowClose())
			{
				return Math.Max(GetChart(0).GetDataPointCount(), GetChart(1).GetDataPointCount());
			}
			else if (axis is SeriesAxis)
			{
				return GetChart(0).VisibleCount;
			}
			else
			{
				var pointCount = 0;
				var innerArray = _charts._innerArray;
				for (int i = 0, count = _charts._size; i != count; ++i)
				{
					var chart = innerArray[i];
					if (chart.IsShownInCategoryAxis(plotArea, axis))
					{
						pointCount = Math.Max(pointCount, chart.GetCategoryPointCount());
					}
				}
				return pointCount;
			}
		}

		/// <summary>
		/// Returns the largest pair of values reported by the groups on the axis, each field
		/// maximised on its own. The volume-open-high-low-close pair always reads both groups,
		/// whatever the axis.
		/// </summary>
		private protected (int primary,int secondary) GetTrendLineForecastMax(ChartPaintingContext context, Axis axis)
		{
			if (IsVolumeOpenHighLowClose())
			{
				int primaryPrimary, primarySecondary;
				(primaryPrimary, primarySecondary) = GetChart(0).GetTrendLineForecastMax();
				int secondaryPrimary, secondarySecondary;
				(secondaryPrimary, secondarySecondary) = GetChart(1).GetTrendLineForecastMax();
				return (Math.Max(primaryPrimary, secondaryPrimary), Math.Max(primarySecondary, secondarySecondary));
			}
			int primary = 0;
			int secondary = 0;
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i != count; ++i)
			{
				var chart = innerArray[i];
				if (chart.IsShownInCategoryAxis(context.ChartObject.PlotArea, axis))
				{
					int chartPrimary, chartSecondary;
					(chartPrimary, chartSecondary) = chart.GetTrendLineForecastMax();
					primary = Math.Max(chartPrimary, primary);
					secondary = Math.Max(chartSecondary, secondary);
				}
			}
			return (primary: primary, secondary: secondary);
		}

		/// <summary>
		/// Exactly two groups, one bar and one stock, in either order. IsStockVolumeChart further
		/// requires at least three stock series. The next two checks require exactly four and
		/// exactly three.
		/// </summary>
		internal bool IsStockChart()
		{
			if (ChartCount == 2)
			{
				var chart0 = GetChart(0);
				var chart1 = GetChart(1);

				if (chart0 is BarChart)
				{
					return chart1 is StockChart;
				}
				else
				{
					return chart0 is StockChart && chart1 is BarChart;
				}
			}
			return false;
		}

		internal bool IsStockVolumeChart()
		{
			if (ChartCount == 2)
			{
				var chart0 = GetChart(0);
				var chart1 = GetChart(1);

				if (chart0 is BarChart)
				{
					StockChart chart = chart1 as StockChart;
					return chart != null && chart.Count >= 3;
				}
				else
				{
					StockChart chart = chart0 as StockChart;
					if (chart != null && chart.Count >= 3)
					{
						return chart1 is BarChart;
					}
				}
			}
			return false;
		}

		internal bool IsVolumeOpenHighLowClose()
		{
			if (ChartCount == 2)
			{
				var chart0 = GetChart(0);
				var chart1 = GetChart(1);

				if (chart0 is BarChart)
				{
					StockChart chart = chart1 as StockChart;
					return chart != null && chart.Count == 4;
				}
				else
				{
					StockChart chart = chart0 as StockChart;
					if (chart != null && chart.Count == 4)
					{
						return chart1 is BarChart;
					}
				}
			}
			return false;
		}

		internal bool IsVolumeHighLowClose()
		{
			if (ChartCount == 2)
			{
				var chart0 = GetChart(0);
				var chart1 = GetChart(1);

				if (chart0 is BarChart)
				{
					StockChart chart = chart1 as StockChart;
					return chart != null && chart.Count == 3;
				}
				else
				{
					StockChart chart = chart0 as StockChart;
					if (chart != null && chart.Count == 3)
					{
						return chart1 is BarChart;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Delegates to the first group with a visible series. With none, the owner is null, so
		/// callers must check visibility first.
		/// </summary>
		internal Series GetSeriesOwnerOfLegend(int legendEntryIndex)
		{
			return GetChartOwnerOfLegend().GetSeriesOwnerOfLegend(legendEntryIndex);
		}

		internal Chart GetChartOwnerOfLegend()
		{
			// Returns the first group with at least one visible series, or null.
			for (int chartIndex = 0, count = ChartCount; chartIndex < ChartCount; ++chartIndex)
			{
				var chart = _charts._innerArray[chartIndex];
				if (chart.VisibleCount > 0)
					return chart;
			}

			return null;
		}

		/// <summary>
		/// Category legend entries are possible only with a single group, and then that group
		/// decides.
		/// </summary>
		internal bool ShowCategoryInLegend(ChartObject chartObject)
		{
			var innerArray = _charts._innerArray;
			return _charts._size == 1 && innerArray[0].ShowCategoryInLegend(chartObject);
		}

		/// <summary>
		/// With categories in the legend, the count is the owner series' point count. Otherwise it
		/// is every visible series plus the trendlines of visible series. Example: a group with two
		/// visible series, one of them with two trendlines, and a group with one visible series
		/// gives 3 + 2 = 5.
		/// </summary>
		internal virtual int GetLegendItemCount(ChartObject chartObject)
		{
			int seriesCount;
			if (ShowCategoryInLegend(chartObject))
			{
				var series = GetSeriesOwnerOfLegend(0);
				seriesCount = series.GetDataPointCount();
			}
			else
			{
				seriesCount = 0;
				var innerArray = _charts._innerArray;
				var count = _charts._size;
				if (count > 0)
				{
					for (int chartIndex = 0; chartIndex != count; ++chartIndex)
					{
						var chart = innerArray[chartIndex];
						var visibleCount = chart.VisibleCount;
						seriesCount += visibleCount;
						for (int i = 0, chartCount = chart.Count; i < chartCount; ++i)
						{
							var seriesObject = chart[i];
							if (seriesObject.Visible)
							{
								var markCount = seriesObject.TrendlineCount;
								seriesCount += markCount;
							}
						}
					}
				}
			}
			return seriesCount;
		}

		/// <summary>
		/// In category mode, the group's own label wins. A date axis formats the date-sorted
		/// category. A category axis formats the source value, with numbers unwrapped first. With
		/// no axis layout, the series labels' number format is used, or the 1-based number. In
		/// series mode, entries below the visible series count are series names and later ones are
		/// trendlines.
		/// </summary>
		internal virtual string GetLegendEntryText(ChartPaintingContext context, IDrawingContext drawingContext, int legendEntryIndex, int sourceValueIndex, int startSeriesIndex, out int trendLineIndex)
		{
			trendLineIndex = -1;
			var chartObject = context.ChartObject;

			bool showCategoryInLegend = ShowCategoryInLegend(chartObject);
			if (showCategoryInLegend)
			{
				var series = chartObject.PlotArea.GetVisibleSeriesFromFlattenIndex(chartObject, startSeriesIndex + legendEntryIndex, out var chart, out var index, isLegendIndex: true);

				if (chart == null)
				{
					chart = GetChart(0);
				}

				var label = chart.GetLegendEntryText(context, drawingContext, legendEntryIndex);
				if (!string.IsNullOrEmpty(label))
				{
					return label;
				}

				var axis = context.GetAxisLayout(chart.CategoryAxisId);
				FormatResult formatResult;
				if (axis != null)
				{
					if (axis.IsDateAxis)
					{
						var catAxis = axis.Axis;
						legendEntryIndex = catAxis.GetDateSortedIndex(chart, legendEntryIndex);
						formatResult = axis.Axis.GetLabelFormat(context.Worksheet.Workbook, context, drawingContext, chartObject, this.GetChartOwnerOfLegend(), 0, legendEntryIndex, legendEntryIndex, double.NaN, true);
					}
					else
					{
						var axisSource = series.GetCategoryAxisSource(chart, false, false, true);
						var v = axisSource == null ? null : axisSource.GetValue(sourceValueIndex, 0);
						if (v is NumberValue numV)
						{
							v = numV._value;
						}

						formatResult = axis.Axis.GetLabelFormat(context.Worksheet.Workbook, context, drawingContext, chartObject, this.GetChartOwnerOfLegend(), -1, legendEntryIndex, legendEntryIndex, v, true);
					}
				}
				else
				{
					var categoryAxisSource = series.GetCategoryAxisSource(chart, false, false, true);
					if (categoryAxisSource != null)
					{
						var dataLabels = series.DataLabels ?? chart.DataLabels;

						var numberFormat = dataLabels == null ? LinkedNumberFormat.Default : dataLabels._numFmt;
						formatResult = CategoryAxis.GetCategoryText(chartObject, categoryAxisSource, -1, legendEntryIndex, ref numberFormat);
					}
					else
					{
						// index is reused here as the 1-based fallback text. Example: legend entry
						// 2 with no category source shows "3".
						index = legendEntryIndex + 1;
						formatResult = FormatResult.Create(index.ToString(), DisplayValueStyle.Text);
					}
				}
				if (formatResult.Success)
				{
					return formatResult.Text;
				}
			}
			else
			{
				var innerArray = _charts._innerArray;

				var seriesCount = GetSeriesVisibleCount();

				if (legendEntryIndex < seriesCount)
				{
					return GetSeriesNameFromLegendEntryIndex(chartObject, legendEntryIndex, startSeriesIndex, appendPrefix: true);
				}
				else
				{
					// トレンドライン部分
					var series = GetSeriesOfTrendlineFromLegendEntryIndex(legendEntryIndex, out trendLineIndex, out var flattenVisibleSeriesIndex);
					if (series != null)
					{
						var trendline = series.GetTrendline(trendLineIndex);
						var name = trendline.Name;
						if (name == null)
						{
							// Trendlines without a name get one generated from their series' name
							// or automatic number, counted among visible series only.
							var legendSeriesIndex = GetAutoSeriesName(series, flattenVisibleSeriesIndex, startSeriesIndex, appendPrefix: true);
							name = trendline.GenerateName(legendSeriesIndex);
						}
						return name;
					}
				}
			}
			// An empty string is returned when formatting fails or no trendline matches the entry.
			return "";
		}

		/// <summary>
		/// Trendline entries follow all visible series entries, in series order and then trendline
		/// order. Example: visible series with 1, 0 and 2 trendlines, legend entry 5: 5 - 3 = 2,
		/// then 2 - 1 = 1, then 1 - 0 = 1, so trendline 1 of the third series, with a flatten
		/// visible index of 2.
		/// </summary>
		internal Series GetSeriesOfTrendlineFromLegendEntryIndex(int legendEntryIndex, out int trendLineIndex, out int flattenVisibleSeriesIndex)
		{
			var innerArray = _charts._innerArray;

			legendEntryIndex -= GetSeriesVisibleCount();

			flattenVisibleSeriesIndex = 0;
			for (int i = 0, chartCount = _charts._size, seriesCount = 0; i != chartCount; ++i)
			{
				var chartObject = innerArray[i];
				var innerSeriesCount = chartObject.Count;
				for (int j = 0; j < innerSeriesCount; ++j)
				{
					var series = chartObject[j];
					if (series.Visible)
					{
						var markCount = series.TrendlineCount;
						if (legendEntryIndex < markCount)
						{
							trendLineIndex = legendEntryIndex;
							return series;
						}
						else
						{
							legendEntryIndex -= markCount;
						}
						flattenVisibleSeriesIndex++;
					}
				}
				seriesCount += innerSeriesCount;
			}

			trendLineIndex = -1;
			return null;
		}

		/// <summary>
		/// The name is used as is unless it is null, or empty while the series requires a non-empty
		/// name. Then a 1-based number is built from DisplayIndex or from the legend index plus the
		/// offset, and prefixed with the localized series text. Example: legend index 1 with an
		/// offset of 2 gives the prefix followed by 3.
		/// </summary>
		private string GetAutoSeriesName(Series series, int legendSeriesIndex, int startSeriesIndex, bool appendPrefix = true)
		{
			var name = series.Name;
			if ((name == null) || (name.Length == 0 && series.RequireNonEmptySeriesName))
			{
				int seriesIndex;
				if (series.DisplayIndex >= 0)
				{
					seriesIndex = series.DisplayIndex;
				}
				else
				{
					seriesIndex = legendSeriesIndex + startSeriesIndex;
				}
				seriesIndex++;

				if (!appendPrefix)
				{
					return seriesIndex.ToString();
				}

				return Localizer.Chart.GetLocalizedText("Chart.Series") + seriesIndex;
			}
			return name;
		}

		/// <summary>
		/// Walks the groups by visible count. A miss, or a group that returns a negative index,
		/// falls back to the entry number passed in, plus 1.
		/// </summary>
		internal string GetSeriesNameFromLegendEntryIndex(ChartObject chartObject, int legendEntryIndex, int startSeriesIndex, bool appendPrefix = true)
		{
			var index = legendEntryIndex;
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i != count; ++i)
			{
				var chart = innerArray[i];
				var visibleCount = chart.VisibleCount;

				if (legendEntryIndex < visibleCount)
				{
					var tuple = chart.GetSeriesFromLegendEntryIndex(chartObject, legendEntryIndex);

					var series = tuple.Item1;
					var legendSeriesIndex = tuple.Item2;

					if (legendSeriesIndex >= 0)
					{
						return GetAutoSeriesName(series, legendSeriesIndex, startSeriesIndex, appendPrefix);
					}
				}
				else
				{
					legendEntryIndex -= visibleCount;
				}
			}

			index++;

			if (!appendPrefix)
			{
				return index.ToString();
			}

			return Localizer.Chart.GetLocalizedText("Chart.Series") + index;
		}

		/// <summary>
		/// min starts at double.MaxValue and max at double.MinValue. Each group on the axis, or
		/// every group when combineAxis is set, widens them. Stock-volume charts also fold in the
		/// range of the stock group's value axis when this axis is deleted, or of a deleted value
		/// axis belonging to another group.
		/// </summary>
		internal TupleCore<double, double> GetAxisDataMinMax(ChartObject chartObject, IValueAxis axis, Size chartSize, bool combineAxis = false)
		{
			double min = double.MaxValue;
			double max = double.MinValue;

			var innerArray = _charts._innerArray;
			var count = _charts._size;
			for (int i = 0; i != count; ++i)
			{
				var chart = innerArray[i];
				if (combineAxis || chart.IsShownInAxis(chartObject.PlotArea, (Axis)axis))
				{
					chart.UpdateAxisMinMaxValues(chartObject, ref min, ref max, axis, chartSize);
				}
			}

			if (IsStockVolumeChart())
			{
				if (axis.Deleted)
				{
					var chart1 = GetChart(1) as StockChart ?? (StockChart)GetChart(0);
					var secondaryValueAxis = chartObject.GetAxis(chart1.ValueAxisId);

					chart1.UpdateAxisMinMaxValues(chartObject, ref min, ref max, (IValueAxis)secondaryValueAxis, chartSize);
				}
				else
				{
					for (int i = 0; i != count; ++i)
					{
						var chart = innerArray[i];
						if (!chart.IsShownInValueAxis(axis))
						{
							var valueAxisId = chart.ValueAxisId;
							axis = (IValueAxis)chartObject.GetAxis(valueAxisId);
							if (!axis.Deleted)
								break;
							chart.UpdateAxisMinMaxValues(chartObject, ref min, ref max, axis, chartSize);
							break;
						}
					}
				}
			}

			// The negated test also catches NaN, and the case where no group widened the range
			// (MaxValue is above MinValue). Both yield the fallback range 0 to 1.
			if (!(min <= max))
				return new TupleCore<double, double>(0.0, 1.0);

			return new TupleCore<double, double>(min, max);
		}

		/// <summary>
		/// In a stock-volume chart, a deleted value axis takes its unit and tick settings from the
		/// first group that is not shown on it, so the visible scale follows that group's axis.
		/// </summary>
		IValueAxis GetLayoutAxis(ChartObject chartObject, IValueAxis axis)
		{
			if (axis.Deleted && IsStockVolumeChart())
			{
				var innerArray = _charts._innerArray;
				var count = _charts._size;

				for (int i = 0; i != count; ++i)
				{
					var chart = innerArray[i];

					if (!chart.IsShownInValueAxis(axis))
					{
						var valueAxisId = chart.ValueAxisId;
						return (IValueAxis)chartObject.GetAxis(valueAxisId);
					}
				}
			}

			return axis;
		}

		/// <summary>
		/// NaN Min or Max and zero units mean automatic. Missing bounds come from dataMinMax and
		/// are refined for the group's zero and 100 percent rules. The group then adjusts them, and
		/// they are rounded to the larger fraction digit count of the refined bounds, at most 15.
		/// Example: 0.25 and 10 give 2 digits.
		/// </summary>
		internal ChartAxisLayout CalculateAutomaticAxis(ChartPaintingContext context, IDrawingContext drawingContext, ChartObject chartObject, Rectangle availablePlotAreaRect, Chart chart, IValueAxis valAxis, Func<ChartObject, IValueAxis, Size, bool, TupleCore<double, double>> dataMinMax, bool combineValueRange = false)
		{
			double min = valAxis.Min;
			double max = valAxis.Max;

			bool minNeedsCalculation = double.IsNaN(min);
			bool maxNeedsCalculation = double.IsNaN(max);

			var preferCompactAxis = chart.PreferCompactAxis;

			var axis = (Axis)valAxis;
			var chartSize = context != null ? context.ChartSize : Size.Empty;

			double anchorMin = double.NaN;
			double anchorMax = double.NaN;

			if (minNeedsCalculation || maxNeedsCalculation)
			{
				var minMax = dataMinMax(chartObject, valAxis, chartSize, combineValueRange);

				if (minNeedsCalculation)
				{
					min = minMax.Item1;
				}
				if (maxNeedsCalculation)
				{
					max = minMax.Item2;
				}

				axis.RefineMinMax(ref min, ref max, ref minNeedsCalculation, ref maxNeedsCalculation, chart.ShowFromZero, chart.Is100PercentChart);

				var decimalDigits = Math.Min(15, Math.Max(Grisu.GetFractionDigits(min, false, out var badDonotCareSignificantsDigits), Grisu.GetFractionDigits(max, false, out badDonotCareSignificantsDigits)));

				anchorMin = min;
				anchorMax = max;

				chart.UpdateAxisMinMaxExtra(context, drawingContext, valAxis, ref anchorMin, ref anchorMax, anchorMin, anchorMax);

				if (minNeedsCalculation)
				{
					min = Math.Round(anchorMin, decimalDigits, MidpointRounding.AwayFromZero);
				}

				if (maxNeedsCalculation)
				{
					max = Math.Round(anchorMax, decimalDigits, MidpointRounding.AwayFromZero);
				}
			}

			valAxis = GetLayoutAxis(chartObject, valAxis);

			var autoMajor = valAxis.MajorUnit == 0;
			var autoMinor = valAxis.MinorUnit == 0;

			ChartAxisLayout axisLayout;
			if (minNeedsCalculation || maxNeedsCalculation || autoMajor || autoMinor)
			{
				int preferredMajorUnitCount = -1;

				// A preferred tick count is estimated only for automatic major units, with a
				// drawing context and visible labels. Vertical axes divide the plot height by one
				// label height; horizontal axes divide the width by the formatted label of the
				// bound with more characters. One is added, and at least two are kept when the
				// range crosses zero. Example: height 200, label 15 gives 13 + 1 = 14.
				if (autoMajor && drawingContext != null && valAxis.TickLabelPosition != TickLabelPosition.None)
				{
					var plotAreaRect = chart.GetPlotAreaAnchorRect(availablePlotAreaRect, axis);

					int availableCount;
					var format = valAxis.GetTextFormat(context);
					var defaultFont = ShapeProperties.GetDefaultFont(context.Worksheet.Workbook, axis.ShapeProperties);
					if (axis.Position == Position.Left || axis.Position == Position.Right)
					{
						var bounds = drawingContext.MeasureText(format, defaultFont, new Size(10000, -10000), true);
						availableCount = (int)(plotAreaRect.Height / bounds.Height);
					}
					else
					{
						var maxLength = max.ToString().Length;
						var minLength = min.ToString().Length;
						var str = axis.GetLabelFormat(context.Worksheet.Workbook, context, drawingContext, chartObject, chart, 0, 0, 0, (maxLength > minLength) ? max : min, false).Text;
						format = format.CloneDocument(true, true);
						format.Text = str;
						// The default label rotation is cleared before measuring, so the width
						// estimate uses unrotated text.
						if (format.BodyProperties != null && format.BodyProperties.IsRotationDefault)
						{
							format.BodyProperties.Rotation = 0;
						}
						var bounds = drawingContext.MeasureText(format, defaultFont, new Size(-10000, 10000), true);

						availableCount = (int)(plotAreaRect.Width / bounds.Width);
					}

					int maxMinZingelCount = (min < 0 && max > 0) ? 2 : 1;
					preferredMajorUnitCount = Math.Max(availableCount, maxMinZingelCount) + 1;
				}

				axisLayout = axis.CalculateAutomaticLimits(axis, min, max, valAxis.MajorUnit, valAxis.MinorUnit, minNeedsCalculation, maxNeedsCalculation, preferredMajorUnitCount, preferCompactAxis);
				axisLayout.ReverseOrder = valAxis.ReverseOrder;
			}
			else
			{
				// With both bounds and both units set by the user, no calculation is done and the
				// values are used as given.
				axisLayout = new ChartAxisLayout(axis, false)
				{
					Min = min,
					Max = max,
					MajorUnit = valAxis.MajorUnit,
					MinorUnit = valAxis.MinorUnit,
					ReverseOrder = valAxis.ReverseOrder
				};
			}
			return axisLayout;
		}

		/// <summary>
		/// Every group must support a data table, and a plot area with no groups returns true.
		/// CanPaintAxisTitle follows the same all-groups rule.
		/// </summary>
		internal bool CanPaintDataTable()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				if (!innerArray[i].IsSupportedDataTable())
					return false;
			}
			return true;
		}

		internal bool CanPaintAxisTitle()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				if (!innerArray[i].IsSupportedAxisTitle())
					return false;
			}
			return true;
		}

		internal DataTable DataTable
		{
			get
			{
				if (_dataTable != null)
				{
					if (!CanPaintDataTable())
						return null;
					return _dataTable;
				}
				return null;
			}
			set
			{
				_dataTable = value;
			}
		}

		/// <summary>
		/// Axis shapes are built first and become the cached chart's plot area shape, and gridlines
		/// are added after them. The data table shape is attached last, only when the table exists
		/// and every group supports it.
		/// </summary>
		internal virtual PlotAreaShape Paint(ChartPaintingContext context, IDrawingContext drawingContext, ChartShape cachedChartShape)
		{
			var newPlotAreaShape = PaintAxes(context, drawingContext);

			cachedChartShape.PlotAreaShape = newPlotAreaShape;

			if (newPlotAreaShape != null)
			{
				var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext);
				// グリッドラインは軸の次
				PaintGridlines(context, zoomScale);

				cachedChartShape.AddChild(newPlotAreaShape, -1);

				if (_dataTable != null && CanPaintDataTable())
				{
					newPlotAreaShape.DataTableShape = _dataTable.Paint(context, drawingContext);
				}
			}

			return newPlotAreaShape;
		}

		/// <summary>
		/// A zero-size plot paints nothing. Each group is painted and added before or after the
		/// axes as the group requests. Trendlines, their labels, data labels, leader lines and
		/// error bars are taken from the group shape and added again after the axes, so they draw
		/// on top. The result is true if any group produced a shape.
		/// </summary>
		internal bool PaintCharts(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			var plotAreaShape = context.ChartShape.PlotAreaShape;
			var plotAreaRect = plotAreaShape.BoundsCore;

			if (plotAreaRect.Width == 0 || plotAreaRect.Height == 0)
			{
				return false;
			}

			var chartCount = _charts._size;
			if (chartCount > 0)
			{
				bool painted = false;

				for (int i = 0; i != chartCount; ++i)
				{
					var chart = GetChart(i);
					var paintBeforeAxis = chart.PaintBeforeAxis;
					var chartPart = chart.Paint(context, drawingContext);

					if (chartPart != null)
					{
						plotAreaShape.AddChartElementShape(chartPart, paintBeforeAxis);

						var trendlineShapes = chartPart.PickUpChartElementShape(new[] { ChartElement.Trendline, ChartElement.TrendlineLabel, ChartElement.DataLabel, ChartElement.LeaderLine });

						if (trendlineShapes != null)
						{
							foreach (var trendline in trendlineShapes)
							{
								plotAreaShape.AddChartElementShape(trendline, false);
							}
						}

						var errorBarShapes = chartPart.PickUpChartElementShapes(ChartElement.ErrorBar, false);

						if (errorBarShapes != null)
						{
							foreach (var errorBox in errorBarShapes)
							{
								plotAreaShape.AddChartElementShape(errorBox, false);
							}
						}

						painted = true;
					}
				}
				return painted;
			}

			return false;
		}

		/// <summary>
		/// The first group in _charts is treated as the primary group. Sorting or inserting groups
		/// changes which one that is.
		/// </summary>
		internal bool IsPrimary(Chart chart)
		{
			return chart == this._charts._innerArray[0];
		}

		internal void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
		{
			var innerArray = _charts._innerArray;
			var chartCount = ChartCount;
			for (int i = 0; i < chartCount; ++i)
			{
				innerArray[i].LoadFormulaBindings(workbook, chartObj);
			}

			// chartCount is reused here as the axis count.
			chartCount = _axes._size;
			if (chartCount > 0)
			{
				var axes = _axes._innerArray;
				for (int i = 0; i < chartCount; ++i)
				{
					var axis = axes[i];
					axis.LoadFormulaBindings(workbook, chartObj);
				}
			}
		}

		/// <summary>
		/// A chart title defaults to the group's own suggestion only when there is exactly one
		/// group with exactly one visible series. Otherwise, and for axis titles, the localized
		/// default text is used.
		/// </summary>
		internal string GetDefaultTitle(bool axisTitle)
		{
			if (!axisTitle)
			{
				if (_charts._size == 1)
				{
					var chart = _charts._innerArray[0];
					if (chart.VisibleCount == 1 && chart.TryGetDefaultChartTitle(out var chartTitle))
						return chartTitle;
				}
			}
			return Localizer.Chart.GetLocalizedText(axisTitle ? "Chart.AxisTitle" : "Chart.Title");
		}

		/// <summary>
		/// Indices past the visible series count are trendline entries, counted per group by
		/// visible trendlines. On a miss, trendLineIndex holds the remainder and null is returned.
		/// </summary>
		internal Chart GetChartFromTrendlineLegendEntry(int index, out int trendLineIndex)
		{
			index -= GetSeriesVisibleCount();
			for (int i = 0, count = ChartCount; i < count; ++i)
			{
				var chart = GetChart(i);
				var markCount = chart.TrendlineVisibleCount;
				if (index < markCount)
				{
					trendLineIndex = index;
					return chart;
				}
				index -= markCount;
			}
			trendLineIndex = index;
			return null;
		}

		internal int GetSeriesCount()
		{
			int seriesCount = 0;
			for (int i = 0, count = ChartCount; i < count; ++i)
			{
				seriesCount += GetChart(i).Count;
			}
			return seriesCount;
		}

		internal int GetSeriesVisibleCount()
		{
			int seriesCount = 0;
			for (int i = 0, count = ChartCount; i < count; ++i)
			{
				seriesCount += GetChart(i).VisibleCount;
			}
			return seriesCount;
		}

		/// <summary>
		/// Attaches each series of each group. Groups and axes themselves are not attached here.
		/// </summary>
		internal void AttachToCalcEngine()
		{
			for (int i = 0; i < ChartCount; ++i)
			{
				var chart = _charts._innerArray[i];

				for (int j = 0; j < chart.Count; j++)
				{
					chart[j].AttachToCalcEngine();
				}
			}
		}

		/// <summary>
		/// Replaces _layout with a new ManualLayout. Without catAxisType nothing else happens.
		/// Otherwise a primary value axis with a category axis (or a second value axis) is built,
		/// plus an optional series axis, then an optional deleted secondary pair, and finally the
		/// plot area style when initSpPr is set.
		/// </summary>
		internal virtual void Initialize(Workbook workbook, ChartObject chartObject, bool addValAxis, bool addValAxis2, AxisType? catAxisType, bool addSeriesAxis, bool addSecondAxes = false, ChartType chartType = ChartType.ColumnClustered, bool initSpPr = true)
		{
			_layout = new ManualLayout();
			if (catAxisType != null)
			{
				Initialize(workbook, chartObject, new ValueAxis(), catAxisType.Value == AxisType.Category ? (Axis)new CategoryAxis() { MultiLevelLabel = true } : (Axis)new ValueAxis(), addSeriesAxis ? new SeriesAxis() : null, catAxisType.Value, true, initSpPr);
				if (addSecondAxes)
				{
					Initialize(workbook, chartObject, new ValueAxis(), catAxisType.Value == AxisType.Category ? (Axis)new CategoryAxis() { MultiLevelLabel = true } : (Axis)new ValueAxis(), null, catAxisType.Value, false, initSpPr);
				}
				if (initSpPr)
				{
					_spPr = chartObject.GetChartElementSpPr(ChartElement.PlotArea, null, _spPr);
				}
			}

		}

		internal void ClearAxes()
		{
			_axes.Clear();
		}

		internal virtual void AddAxis(Axis axis)
		{
			_axes.Add(axis);
		}

		/// <summary>
		/// Resets the plot area style to the 2D or 3D default for chartType. Each axis role from
		/// GetAxes then gets its default style, looked up with the group that draws it.
		/// </summary>
		internal void InitializeSpPr(ChartObject chartObject, ChartType chartType)
		{
			_spPr = chartObject.GetChartElementSpPr(ChartHelper.Is3D(chartType) ? ChartElement.PlotArea3D : ChartElement.PlotArea, null, null);

			Axis primaryCat, primaryVal, secondaryCat, secondaryVal;
			SeriesAxis seriesAx;
			GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);

			AxisType? seriesAxAxTypeValue;
			bool valAxValAx, catAxValAxisUsed;
			ChartHelper.GetAxesSettings(chartType, out valAxValAx, out seriesAxAxTypeValue, out catAxValAxisUsed);

			if (primaryCat != null)
			{
				primaryCat.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.CategoryAxis, GetChartFromAxis(primaryCat), null);
			}
			if (primaryVal != null)
			{
				primaryVal.ShapeProperties = chartObject.GetChartElementSpPr(primaryVal.GetDefaultStyleAxisElement(), GetChartFromAxis(primaryVal), null);
			}
			if (secondaryVal != null)
			{
				secondaryVal.ShapeProperties = chartObject.GetChartElementSpPr(secondaryVal.GetDefaultStyleAxisElement(), GetChartFromAxis(secondaryVal), null);
			}
			if (secondaryCat != null)
			{
				secondaryCat.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.CategoryAxis, GetChartFromAxis(secondaryCat), null);
			}
			if (seriesAx != null)
			{
				seriesAx.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.SeriesAxis, GetChartFromAxis(seriesAx), null);
			}
		}

		/// <summary>
		/// A secondary pair starts with a deleted category axis and a value axis on the Right that
		/// crosses at the maximum. A primary pair has the value axis on the Left, crossing at zero,
		/// with cross tick marks. Category axes always start at the Bottom.
		/// </summary>
		internal void Initialize(Workbook workbook, ChartObject chartObject, Axis valAxis, Axis catAxis, Axis seriesAxis, AxisType catAxisType, bool primary, bool initSpPr = true)
		{
			if (catAxis != null)
			{
				catAxis.Deleted = !primary;

				catAxis.Position = Position.Bottom;

				if (primary)
				{
					catAxis.MinorTickMark = catAxis.MajorTickMark = TickMark.Cross;
				}
				else
				{
					catAxis.MajorTickMark = TickMark.Outside;
					catAxis.MinorTickMark = TickMark.None;
				}

				catAxis.Crosses = Crosses.AutoZero;

				if (initSpPr)
				{
					if (catAxis is IValueAxis)
					{
						catAxis.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.ValueAxis, GetChartFromAxis(catAxis), null);
					}
					else
					{
						catAxis.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.CategoryAxis, GetChartFromAxis(catAxis), null);
					}
				}

				catAxis.TextFormat = chartObject.GetChartElementTextDocument(ChartElement.CategoryAxis, workbook);
			}

			if (valAxis != null)
			{
				valAxis.Deleted = false;
				valAxis.Position = primary ? Position.Left : Position.Right;

				if (primary)
				{
					valAxis.MinorTickMark = valAxis.MajorTickMark = TickMark.Cross;
				}
				else
				{
					valAxis.MajorTickMark = TickMark.Outside;
					valAxis.MinorTickMark = TickMark.None;
				}

				valAxis.LinkedNumberFormat = new LinkedNumberFormat("General", true);

				if (initSpPr)
				{
					valAxis.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.ValueAxis, GetChartFromAxis(valAxis), null);
				}
				valAxis.TextFormat = chartObject.GetChartElementTextDocument(ChartElement.ValueAxis, workbook);

				valAxis.Crosses = primary ? Crosses.AutoZero : Crosses.Maximum;
			}

			if (catAxis != null)
			{
				if (valAxis != null)
				{
					int catAxisIndex, valAxisIndex;
					if (primary)
					{
						catAxisIndex = GetAutoGeneratePrimaryCategoryIndex();
						valAxisIndex = GetAutoGeneratePrimaryValueIndex();
					}
					else
					{
						catAxisIndex = GetAutoGenerateSecondaryCategoryIndex();
						valAxisIndex = GetAutoGenerateSecondaryValueIndex();
					}

					if (catAxisIndex < valAxisIndex)
					{
						// Each axis is added before the next id is generated, because
						// GenerateAxisId only avoids ids already present in _axes. The virtual
						// index keys decide the append order, and the two axes then point at each
						// other through CrossAx.
						catAxis.Id = GenerateAxisId();
						_axes.Add(catAxis);
						valAxis.Id = GenerateAxisId();
						_axes.Add(valAxis);
					}
					else
					{
						valAxis.Id = GenerateAxisId();
						_axes.Add(valAxis);
						catAxis.Id = GenerateAxisId();
						_axes.Add(catAxis);
					}

					catAxis.CrossAx = valAxis.Id;
					valAxis.CrossAx = catAxis.Id;
				}
				else
				{
					catAxis.Id = GenerateAxisId();
					_axes.Add(catAxis);
				}
			}
			else if (valAxis != null)
			{
				valAxis.Id = GenerateAxisId();
				_axes.Add(valAxis);
			}

			// The series axis crosses the value axis, but the value axis keeps the category axis
			// as its partner. The series axis is appended last.
			if (seriesAxis != null)
			{
				seriesAxis.Id = GenerateAxisId();

				if (valAxis != null)
				{
					seriesAxis.CrossAx = valAxis.Id;
				}

				seriesAxis.Deleted = false;

				seriesAxis.Position = Position.Bottom;
				seriesAxis.MinorTickMark = seriesAxis.MajorTickMark = TickMark.Cross;

				var value = chartObject.GetChartElementTextDocument(ChartElement.SeriesAxis, workbook);
				seriesAxis.TextFormat = value;

				if (initSpPr)
				{
					seriesAxis.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.SeriesAxis, GetChartFromAxis(seriesAxis), null);
				}
				_axes.Add(seriesAxis);
			}
		}

		/// <summary>
		/// Default gridline properties: a pen of width 1 with round joins, colored with the theme
		/// Text1 color and the two transforms given.
		/// </summary>
		internal ShapeProperties GetDefaultGridlinesSpPr()
		{
			var schemeColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1);
			schemeColor.Transforms = new[] { new ColorTransform(ColorTransformType.LuminanceModulation, 15000), new ColorTransform(ColorTransformType.LuminanceOffset, 85000) };

			var pen = new Pen(schemeColor, 1.0);
			pen.LineJoin = LineJoin.Round;

			ShapeProperties p = new ShapeProperties(false);
			p._lineProperties = pen;
			return p;
		}

		/// <summary>
		/// Draws random ids in [100000000, int.MaxValue) until one differs from every existing axis
		/// Id. A new Random is created on every call.
		/// </summary>
		private protected virtual int GenerateAxisId()
		{
			var random = new Random();
			var axisCount = _axes._size;
			if (axisCount > 0)
			{
				var axes = _axes._innerArray;
				int id;

				while (true)
				{
					id = random.Next(100000000, int.MaxValue);
					int innerCount;
					for (innerCount = 0; innerCount < axisCount && axes[innerCount].Id != id; ++innerCount) ;
					if (innerCount == axisCount)
						break;
				}

				return id;
			}
			return random.Next(100000000, int.MaxValue);
		}

		/// <summary>
		/// Finds the first legend entry and the first trendline entry that belong to the group at
		/// chartIndex by summing the visible series and visible-series trendlines of earlier
		/// groups. It removes that group's entries, then shifts later series entries down by its
		/// visible count and later trendline entries by its trendline count. The group is still in
		/// _charts while this runs.
		/// </summary>
		internal void UpdateLegendEntryBeforeRemoveChart(ChartObject chartObject, int chartIndex)
		{
			var legend = chartObject.Legend;

			if (legend != null)
			{
				var legendEntryCount = legend.EntryCount;
				if (legendEntryCount > 0)
				{
					int entryIndex = 0;
					int trendlineIndex = 0;
					var innerArray = _charts._innerArray;
					var chartCount = _charts._size;
					if (chartCount > 0)
					{
						for (int cIdx = 0; cIdx < chartIndex; ++cIdx)
						{
							var chart = innerArray[cIdx];
							var visibleCount = chart.VisibleCount;
							entryIndex += visibleCount;

							var c = chart.Count;
							for (int sIdx = 0; sIdx < c; ++sIdx)
							{
								var series = chart[sIdx];
								if (series.Visible)
								{
									trendlineIndex += series.TrendlineCount;
								}
							}
						}

						var deletedChart = _charts._innerArray[chartIndex];

						var visibleCount2 = deletedChart.VisibleCount;
						for (int i = entryIndex; i < entryIndex + visibleCount2; ++i)
						{
							legend.RemoveLegendEntry(i, false);
						}

						var trendlineCount = deletedChart.TrendlineCount;
						if (trendlineCount > 0)
						{
							for (int i = trendlineIndex; i < trendlineIndex + trendlineCount; ++i)
							{
								legend.RemoveLegendEntry(i, false);
							}
						}

						var seriesCount = GetSeriesCount();

						for (int i = 0, count = legend.EntryCount; i < count; ++i)
						{
							var entry = legend[i];
							var index = entry.Index;
							// Entries below the total series count are treated as series entries
							// and the rest as trendline entries. Example: the removed group's
							// series occupy entries 2 and 3, so entry 5 becomes 3.
							if (index < seriesCount)
							{
								if (index >= (entryIndex + visibleCount2))
								{
									entry.Index -= visibleCount2;
								}
							}
							else if (index >= (trendlineIndex + trendlineCount))
							{
								entry.Index -= trendlineCount;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// With updateAxes, the group's axes are removed only when no remaining group draws its
		/// category axis. If that category axis was primary, each remaining axis copies the removed
		/// axis of its role, and is moved to the Left (from the Right) or otherwise to the Top,
		/// then made visible.
		/// </summary>
		internal void RemoveChartAt(int index, bool updateAxes = false)
		{
			var chart = _charts._innerArray[index];
			Axis catAxis = null;
			Axis valAxis = null;
			var primaryCategoryAxis = false;

			if (updateAxes)
			{
				catAxis = GetAxis(chart.CategoryAxisId);
				valAxis = GetAxis(chart.ValueAxisId);

				primaryCategoryAxis = catAxis == PrimaryCategoryAxis;
			}

			_charts.RemoveAt(index);

			if (catAxis != null && GetChartFromAxis(catAxis) == null)
			{
				_axes.Remove(catAxis);

				if (valAxis != null)
				{
					_axes.Remove(valAxis);
				}

				if (primaryCategoryAxis)
				{
					for (int i = 0, axisCount = _axes._size; i < axisCount; ++i)
					{
						var firstAxis = _axes._innerArray[i];
						var firstAxisChart = GetChartFromAxis(firstAxis);

						if (firstAxisChart.IsShownInCategoryAxis(this, firstAxis))
						{
							if (catAxis != null)
								firstAxis.CopyFrom(catAxis);
						}
						else
						{
							if (valAxis != null)
								firstAxis.CopyFrom(valAxis);
						}

						firstAxis.Position = firstAxis.Position == Position.Right ? Position.Left : Position.Top;
						firstAxis.Deleted = false;
					}
				}
			}
		}

		/// <summary>
		/// A primary axis crosses the first CategoryAxis and links it back. A secondary axis looks
		/// for the first ValueAxis and pairs with the first CategoryAxis that this ValueAxis does
		/// not cross. If none exists, CrossAx becomes int.MinValue so AddNewValueAxis can create a
		/// category axis. The new axis has no Id yet when it is linked.
		/// </summary>
		private protected virtual Axis CreateNewValueAxis(bool secondary)
		{
			var axis = new ValueAxis();

			axis.Initialize(secondary);

			if (secondary)
			{
				for (int index = 0, axisCount = _axes._size; index < axisCount; ++index)
				{
					var valA = _axes._innerArray[index];

					if (valA is ValueAxis primaryAxis)
					{
						var crossAxis = primaryAxis.CrossAx;

						for (index = 0; index < axisCount; ++index)
						{
							var catB = _axes._innerArray[index];
							var catAxis = catB as CategoryAxis;
							if (catAxis != null && catAxis.Id != crossAxis)
							{
								axis.CrossAx = catAxis.Id;
								catAxis.CrossAx = axis.Id;
								goto found;
							}
						}
						axis.CrossAx = int.MinValue;
						break;
					}
				}
			}
			else
			{
				for (int index = 0, axisCount = _axes._size; index < axisCount; ++index)
				{
					var catB = _axes._innerArray[index];
					var catAxis = catB as CategoryAxis;
					if (catAxis != null)
					{
						axis.CrossAx = catAxis.Id;
						catAxis.CrossAx = axis.Id;
						break;
					}
				}
			}
		found:
			;
			return axis;
		}

		/// <summary>
		/// The new axis is secondary whenever any value axis already exists.
		/// </summary>
		internal IValueAxis AddNewValueAxis()
		{
			var secondary = false;
			for (int index = 0, axisCount = _axes._size; index < axisCount; ++index)
			{
				var valA = _axes._innerArray[index];
				if (valA is IValueAxis)
				{
					secondary = true;
					break;
				}
			}
			var axis = CreateNewValueAxis(secondary);
			axis.Id = GenerateAxisId();
			// The partner was linked before this Id existed, so its CrossAx is rewritten with the
			// real Id.
			var crossAxis = GetAxis(axis.CrossAx);
			if (crossAxis != null)
				crossAxis.CrossAx = axis.Id;
			_axes.Add(axis);

			// When no free category axis was found, a new one is created, given an Id after the
			// value axis is added, and cross-linked with it.
			if (secondary && axis.CrossAx == int.MinValue)
			{
				var caxis = new CategoryAxis();
				caxis.Initialize(true);
				caxis.Id = GenerateAxisId();
				_axes.Add(caxis);

				axis.CrossAx = caxis.Id;
				caxis.CrossAx = axis.Id;
			}

			return (IValueAxis)axis;
		}

		/// <summary>
		/// Each member is a distinct power of two, so members can be combined with | and tested
		/// with &amp;. There is no member with the value 1.
		/// </summary>
		[Flags]
		internal enum GridLinesVisibility
		{
			None = 0,
			PrimaryValMajor = 2,
			PrimaryCatMajor = 4,
			PrimaryValMinor = 8,
			PrimaryCatMinor = 16,
			SecondaryValMajor = 32,
			SecondaryCatMajor = 64,
			SecondaryValMinor = 128,
			SecondaryCatMinor = 256,
		}


		/// <summary>
		/// The show mask is applied before the hide mask, so a flag present in both ends up hidden.
		/// </summary>
		internal void ShowHideGridlines(ChartObject chartObject, GridLinesVisibility showVisibility, GridLinesVisibility hideVisibility)
		{
			Axis primaryCat, primaryVal, secondaryCat, secondaryVal;
			SeriesAxis seriesAx;
			GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);

			ShowHideGridlines(chartObject, primaryCat, primaryVal, secondaryCat, secondaryVal, showVisibility, true);
			ShowHideGridlines(chartObject, primaryCat, primaryVal, secondaryCat, secondaryVal, hideVisibility, false);
		}

		void ShowHideGridlines(ChartObject chartObject, Axis primaryCat, Axis primaryVal, Axis secondaryCat, Axis secondaryVal, GridLinesVisibility gridLinesVisibility, bool visible)
		{
			if (primaryVal != null)
			{
				if ((gridLinesVisibility & GridLinesVisibility.PrimaryValMajor) != 0)
				{
					primaryVal.ShowMajorGridlines(chartObject, visible);
				}
				if ((gridLinesVisibility & GridLinesVisibility.PrimaryValMinor) != 0)
				{
					primaryVal.ShowMinorGridlines(chartObject, visible);
				}
			}
			if (primaryCat != null)
			{
				if ((gridLinesVisibility & GridLinesVisibility.PrimaryCatMajor) != 0)
				{
					primaryCat.ShowMajorGridlines(chartObject, visible);
				}
				if ((gridLinesVisibility & GridLinesVisibility.PrimaryCatMinor) != 0)
				{
					primaryCat.ShowMinorGridlines(chartObject, visible);
				}
			}
			if (secondaryVal != null)
			{
				if ((gridLinesVisibility & GridLinesVisibility.SecondaryValMajor) != 0)
				{
					secondaryVal.ShowMajorGridlines(chartObject, visible);
				}
				if ((gridLinesVisibility & GridLinesVisibility.SecondaryValMinor) != 0)
				{
					secondaryVal.ShowMinorGridlines(chartObject, visible);
				}
			}
			if (secondaryCat != null)
			{
				if ((gridLinesVisibility & GridLinesVisibility.SecondaryCatMajor) != 0)
				{
					secondaryCat.ShowMajorGridlines(chartObject, visible);
				}
				if ((gridLinesVisibility & GridLinesVisibility.SecondaryCatMinor) != 0)
				{
					secondaryCat.ShowMinorGridlines(chartObject, visible);
				}
			}
		}
		/// <summary>
		/// Axes placed at the Left or Right follow verticalAxis, and all others follow
		/// horizontalAxis, whatever their type.
		/// </summary>
		internal void ApplyAxisLayout(ChartObject chartObject, ChartElement chartElement, bool verticalAxis, bool horizontalAxis)
		{
			for (int i = 0, count = _axes._size; i < count; ++i)
			{
				var axis = _axes._innerArray[i];
				var position = GetAxisPosition(axis);
				var isValueAxis = position == Position.Left || position == Position.Right;

				var visible = isValueAxis ? verticalAxis : horizontalAxis;

				ApplyAxisLayout(chartObject, axis, chartElement, visible);
			}
		}

		/// <summary>
		/// A null argument leaves that tick mark kind unchanged on every axis. The defaults hide
		/// both kinds.
		/// </summary>
		internal void ShowTickMarks(TickMark? majorTickMark = TickMark.None, TickMark? minorTickMark = TickMark.None)
		{
			for (int i = 0, count = _axes._size; i < count; ++i)
			{
				var axis = _axes._innerArray[i];
				if (majorTickMark != null)
				{
					axis.MajorTickMark = majorTickMark.Value;
				}
				if (minorTickMark != null)
				{
					axis.MinorTickMark = minorTickMark.Value;
				}
			}
		}

		/// <summary>
		/// The primary category axis is written only inside the primaryVal check, so a primary
		/// value axis must come with a primary category axis.
		/// </summary>
		internal void ShowPrimaryAxisTickMarks(TickMark primaryCatMajor, TickMark primaryValueMajor = TickMark.None, TickMark seriesMajor = TickMark.None, TickMark primaryCatMinor = TickMark.None, TickMark primaryValueMinor = TickMark.None, TickMark seriesMinor = TickMark.None)
		{
			Axis primaryCat, primaryVal;
			SeriesAxis seriesAx;
			Axis secondaryCat, secondaryVal;
			GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);
			if (primaryVal != null)
			{
				primaryCat.MajorTickMark = primaryCatMajor;
				primaryCat.MinorTickMark = primaryCatMinor;
				primaryVal.MajorTickMark = primaryValueMajor;
				primaryVal.MinorTickMark = primaryValueMinor;
			}
			if (seriesAx != null)
			{
				seriesAx.MajorTickMark = seriesMajor;
				seriesAx.MinorTickMark = seriesMinor;
			}
		}

		internal void ShowSecondaryCatAxisTickMarks(TickMark secondaryCatMajor, TickMark secondaryValueMajor, TickMark secondaryCatMinor = TickMark.None, TickMark secondaryValueMinor = TickMark.None)
		{
			Axis primaryCat, primaryVal, secondaryCat, secondaryVal;
			SeriesAxis seriesAx;
			GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);
			if (secondaryVal != null)
			{
				secondaryVal.MajorTickMark = secondaryValueMajor;
				secondaryVal.MinorTickMark = secondaryValueMinor;
			}
			if (secondaryCat != null)
			{
				secondaryCat.MajorTickMark = secondaryCatMajor;
				secondaryCat.MinorTickMark = secondaryCatMinor;
			}
		}

		/// <summary>
		/// A null list makes every role visible. Otherwise a role is visible when its AxisType
		/// appears in the list. Secondary axes are touched only when the matching flag is set.
		/// </summary>
		internal void ApplyAxisLayout(ChartObject chartObject, ChartElement chartElement, params AxisType[] axisVisibilities)
		{
			ApplyAxisLayout(chartObject, chartElement, axisVisibilities, false);
		}

		internal void ApplyAxisLayout(ChartObject chartObject, ChartElement chartElement, AxisType[] axisVisibilities, bool applyForSecondaryAxis)
		{
			ApplyAxisLayout(chartObject, chartElement, axisVisibilities, applyForSecondaryAxis, applyForSecondaryAxis);
		}

		internal void ApplyAxisLayout(ChartObject chartObject, ChartElement chartElement, AxisType[] axisVisibilities, bool applyForSecondaryValueAxis, bool applyForSecondaryCatAxis)
		{
			Axis primaryCat, primaryVal, secondaryCat, secondaryVal;
			SeriesAxis seriesAx;
			GetAxes(out primaryCat, out primaryVal, out secondaryCat, out secondaryVal, out seriesAx);

			if (primaryCat != null)
			{
				ApplyAxisLayout(chartObject, primaryCat, chartElement, axisVisibilities == null || Array.IndexOf(axisVisibilities, AxisType.Category) >= 0);
			}
			if (primaryVal != null)
			{
				ApplyAxisLayout(chartObject, primaryVal, chartElement, axisVisibilities == null || Array.IndexOf(axisVisibilities, AxisType.Value) >= 0);
			}
			if (seriesAx != null)
			{
				ApplyAxisLayout(chartObject, seriesAx, chartElement, axisVisibilities == null || Array.IndexOf(axisVisibilities, AxisType.Series) >= 0);
			}
			if (applyForSecondaryValueAxis && secondaryVal != null)
			{
				ApplyAxisLayout(chartObject, secondaryVal, chartElement, axisVisibilities == null || Array.IndexOf(axisVisibilities, AxisType.Value) >= 0);
			}
			if (applyForSecondaryCatAxis && secondaryCat != null)
			{
				ApplyAxisLayout(chartObject, secondaryCat, chartElement, axisVisibilities == null || Array.IndexOf(axisVisibilities, AxisType.Category) >= 0);
			}
		}

		/// <summary>
		/// Showing or hiding an axis title also clears its manual layout. For the axis element, a
		/// non-primary axis that its group draws in the category role is left unchanged, and its
		/// group must exist.
		/// </summary>
		void ApplyAxisLayout(ChartObject chartObject, Axis axis, ChartElement chartElement, bool visible)
		{
			switch (chartElement)
			{
				case ChartElement.AxisTitle:
					axis.ShowTitle(chartObject, visible);

					if (axis.Title != null)
					{
						axis.Title.Layout = null;
					}
					break;
				case ChartElement.GridlineMajor:
					axis.ShowMajorGridlines(chartObject, visible);
					break;
				case ChartElement.GridlineMinor:
					axis.ShowMinorGridlines(chartObject, visible);
					break;
				case ChartElement.Axis:
					if (!IsPrimaryAxis(axis))
					{
						var chart = GetChartFromAxis(axis);
						if (chart.IsShownInCategoryAxis(this, axis))
						{
							return;
						}
					}
					axis.Deleted = !visible;
					break;
			}
		}

		internal void HideDataLabels()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				innerArray[i].HideDataLabels();
			}
		}

		/// <summary>
		/// Clears the listed visibility flags on the group labels and on every series' labels, but
		/// keeps the label objects and their other settings.
		/// </summary>
		internal void ResetDataLabels()
		{
			var innerArray = _charts._innerArray;
			var flags = DataLabelVisibilities.BubbleSize
						| DataLabelVisibilities.CategoryName
						| DataLabelVisibilities.LeaderLines
						| DataLabelVisibilities.LegendKey
						| DataLabelVisibilities.Percentage
						| DataLabelVisibilities.SeriesName
						| DataLabelVisibilities.Value;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = innerArray[i];
				var dataLabels = chart.DataLabels;
				if (dataLabels != null)
				{
					dataLabels.Set(flags, false);
				}
				for (int j = 0, seriesCount = chart.Count; j < seriesCount; ++j)
				{
					var series = chart[j];
					dataLabels = series.DataLabels;
					if (dataLabels != null)
					{
						dataLabels.Set(flags, false);
					}
				}
			}
		}

		/// <summary>
		/// Only SeriesEx series laid out as box-and-whisker are changed.
		/// </summary>
		internal void SetBoxWhiskerOptions(SeriesElementVisibilities showVisibility, SeriesElementVisibilities hideVisibility, bool? exclusiveQuartileMethod = null)
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = innerArray[i];

				for (int j = 0, seriesCount = chart.Count; j < seriesCount; ++j)
				{
					var series = chart[j] as SeriesEx;
					if (series != null)
					{
						if (series.SeriesLayout == SeriesLayout.BoxWhisker)
						{
							series.SetBoxWhiskerOptions(showVisibility, hideVisibility, exclusiveQuartileMethod);
						}
					}
				}
			}
		}

		/// <summary>
		/// DataLabelVisibilities.None - 1 is the "no value given" marker. With neither
		/// last-category nor last-series mode, labels are applied to the chart object and each
		/// group shows values unless visible is None. A position is set only where supported and
		/// exportable, and groups that vary colors by category get their series labels initialised
		/// again.
		/// </summary>
		internal void ShowDataLabels(ChartObject chartObject, DataLabelPosition dataLabelPosition, bool onLastCategory = false, bool onLastSeries = false, DataLabelVisibilities visible = DataLabelVisibilities.None - 1, bool notifyUI = false, string separator = null, bool resetLabelLayout = true, ChartStyle oldStyle = null)
		{
			if (onLastCategory == false && onLastSeries == false)
			{
				if (visible != DataLabelVisibilities.None - 1)
				{
					chartObject.ApplyDataLabelsInternal(visible, separator, notifyUI, oldStyle);
				}

				var innerArray = _charts._innerArray;
				for (int i = 0, count = _charts._size; i < count; ++i)
				{
					var charts = innerArray[i];
					if (visible != DataLabelVisibilities.None)
					{
						charts.ShowDataLabels(chartObject, chartObject.Worksheet.Workbook, DataLabelVisibilities.Value, null);
					}
					var count2 = charts.Count;
					if (resetLabelLayout)
						charts.ResetDataLabelsLayout();

					var supportDataLabelPosition = charts.SupportDataLabelPosition(dataLabelPosition);
					if (supportDataLabelPosition && charts.SupportExportDataLabelPosition())
					{
						var chartDataLabels = charts.DataLabels;
						if (chartDataLabels != null)
							chartDataLabels.DataLabelPosition = dataLabelPosition;

						for (int j = 0; j < count2; ++j)
						{
							var series = charts[j];
							var seriesDataLabels = series.GetOrCreateDataLabels(charts, chartObject);
							seriesDataLabels.DataLabelPosition = dataLabelPosition;
						}
					}

					if (charts.VaryByCategories(chartObject))
					{
						for (int j = 0; j < count2; ++j)
						{
							var series = charts[j];
							if (series.DataLabels != null)
								series.InitializeVaryColorDataLabels(chartObject, true);
						}
					}
				}
				return;
			}

			var chartArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chartObj = chartArray[i];
				// Last-category mode rebuilds each series' labels with everything off, then shows
				// only the label of the last point. Pie types show category and value; bubble,
				// scatter and stock types show the value; all other types show series name and
				// value.
				if (onLastCategory)
				{
					for (int j = 0; j < chartObj.Count; ++j)
					{
						var series = chartObj[j];

						var chartType = chartObj.GetChartType(chartObject, series);
						var valueCount = series.GetDataPointCount();
						series.DataLabels = null;
						var labels = series.GetOrCreateDataLabels(chartObj, chartObject);
						labels.ApplyDataLabels(chartObject, DataLabelVisibilities.None);
						var label = labels.GetOrCreate(valueCount - 1);

						switch (chartType)
						{
							case ChartType.Pie:
							case ChartType.Doughnut:
							case ChartType.Pie3D:
							case ChartType.PieOfPie:
							case ChartType.BarOfPie:
								label.ApplyDataLabels(chartObject, DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value);
								break;
							case ChartType.Bubble:
							case ChartType.XYScatter:
							case ChartType.StockHLC:
							case ChartType.StockOHLC:
							case ChartType.StockVHLC:
							case ChartType.StockVOHLC:
								label.ApplyDataLabels(chartObject, DataLabelVisibilities.Value);
								break;
							default:
								label.ApplyDataLabels(chartObject, DataLabelVisibilities.SeriesName | DataLabelVisibilities.Value);
								break;
						}

						if (chartObj.SupportDataLabelPosition(dataLabelPosition))
						{
							label.DataLabelPosition = dataLabelPosition;
						}
						labels.Deleted = false;
					}
				}
				else if (onLastSeries && i == (count - 1))
				{
					var seriesCount = chartObj.Count;
					if (seriesCount > 0)
					{
						var index = seriesCount - 1;
						var series = chartObj[index];
						if (resetLabelLayout)
							series.ResetDataLabelsLayout();

						var labels = series.GetOrCreateDataLabels(chartObj, chartObject);
						var visibility = labels.Visibility;
						visibility |= DataLabelVisibilities.Value;
						visibility &= ~(DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName | DataLabelVisibilities.BubbleSize);
						series.ApplyDataLabels(chartObject, labels, visibility);

						if (chartObj.SupportDataLabelPosition(dataLabelPosition))
						{
							labels.DataLabelPosition = dataLabelPosition;
						}

						if (index > 0)
						{
							for (int k = 0; k < index; ++k)
							{
								chartObj[k].ClearDataLabels();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// エラーバーを全て表示します
		/// </summary>
		internal void ShowErrorBars()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				innerArray[i].ShowErrorBars();
			}
		}

		internal void HideErrorBars()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				innerArray[i].HideErrorBars();
			}
		}

		internal void HideDropLines()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				innerArray[i].DropLines = null;
			}
		}

		/// <summary>
		/// One style is fetched from the theme, and each group without drop lines gets its own
		/// clone, so groups never share one instance. Groups that already have drop lines keep
		/// them. ShowSeriesLines follows the same pattern.
		/// </summary>
		internal void ShowDropLines(ChartObject chartObject)
		{
			var innerArray = _charts._innerArray;
			var themeProp = chartObject.Style.GetChartElementSpPr(ChartElement.DropLine, chartObject.Worksheet.Workbook.Theme, true);
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = innerArray[i];
				if (chart.DropLines == null)
				{
					chart.DropLines = themeProp.Clone(false);
				}
			}
		}

		internal void ShowSeriesLines(ChartObject chartObject)
		{
			var innerArray = _charts._innerArray;
			var themeProp = chartObject.Style.GetChartElementSpPr(ChartElement.SeriesLine, chartObject.Worksheet.Workbook.Theme, true);
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = innerArray[i];
				if (chart.SeriesLine == null)
				{
					chart.SeriesLine = themeProp.Clone(false);
				}
			}
		}

		internal void HideSeriesLines()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				innerArray[i].SeriesLine = null;
			}
		}

		/// <summary>
		/// Each group's trendlines are updated with the equation and R-squared flags. With
		/// showTrendLineLabel, every trendline also gets a label, created if missing, with both
		/// equation and R-squared switched on.
		/// </summary>
		internal void ShowTrendlines(ChartObject chartObject, bool showTrendLineLabel, bool displayEquation, bool displayRSqure)
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = innerArray[i];
				chart.ShowTrendline(chartObject, displayEquation, displayRSqure);

				if (showTrendLineLabel)
				{
					for (int j = 0; j < chart.Count; j++)
					{
						var series = chart[j];
						for (int k = 0, markCount = series.TrendlineCount; k < markCount; ++k)
						{
							var trendline = series.GetTrendline(k);
							if (trendline.TrendlineLbl == null)
							{
								trendline.TrendlineLbl = new TrendlineLabel();
							}
							trendline.SetDisplayEquation(chartObject, true);
							trendline.SetDisplayRSquare(chartObject, true);
						}
					}
				}
			}
		}

		internal void HideTrendlines()
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				innerArray[i].HideTrendline();
			}
		}

		/// <summary>
		/// Only line groups, radar groups that are not filled, scatter groups and stock groups are
		/// changed. Each series gets the style marker for its position in its group, or NoMarker.
		/// </summary>
		internal void ShowMarker(ChartObject chartObject, bool visible)
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				Chart chart;
				switch (innerArray[i])
				{
					case LineChart lineChart:
						chart = lineChart;
						break;
					case RadarChart radarChart:
						if (radarChart.RadarStyle == RadarStyle.Filled)
						{
							continue;
						}
						chart = radarChart;
						break;
					case ScatterChart scatterChart:
						chart = scatterChart;
						break;
					case StockChart stockChart:
						chart = stockChart;
						break;
					default:
						// Groups of other types have no markers and are skipped.
						continue;
				}

				var count2 = chart.Count;
				for (int j = 0; j < count2; ++j)
				{
					var series = chart[j];
					series.Marker = visible ? chart.GetChartStyleMarker(chartObject, j) : Marker.NoMarker;
				}
			}
		}

		/// <summary>
		/// Reading is true if any group has the lines. Setting writes the value to every group.
		/// </summary>
		internal bool HasHiLoLines
		{
			get
			{
				var innerArray = _charts._innerArray;
				for (int i = 0, count = _charts._size; i < count; ++i)
				{
					if (innerArray[i].HasHiLowLines)
						return true;
				}
				return false;
			}
			set
			{
				var innerArray = _charts._innerArray;
				for (int i = 0, count = _charts._size; i < count; ++i)
				{
					innerArray[i].HasHiLowLines = value;
				}
			}
		}

		internal DataTable DataTableField
		{
			get
			{
				return this._dataTable;
			}
			set
			{
				_dataTable = value;
			}
		}

		internal bool PreferSquarePlotArea
		{
			get
			{
				for (int i = 0, count = ChartCount; i < count; ++i)
				{
					if (GetChart(i).PreferSquarePlotArea)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// An existing table is kept unchanged. A new one is initialised from the chart object only
		/// when none exists.
		/// </summary>
		internal void ShowDataTable(ChartObject chartObject)
		{
			if (_dataTable == null)
			{
				var dataTable = new DataTable();
				dataTable.Initialize(chartObject);
				_dataTable = dataTable;
			}
		}

		internal void HideDataTable()
		{
			_dataTable = null;
		}

		/// <summary>
		/// Changes only the first group whose class handles newChartType. Non-matching groups are
		/// skipped with continue. After the change, unsupported trendlines are hidden and label
		/// positions are checked. The result is true only when the plot area holds a single group,
		/// and false if no group matched.
		/// </summary>
		internal bool ChangeChartType(ChartObject chartObject, ChartType newChartType, ChartType oldChartType)
		{
			var count = _charts._size;
			for (int i = 0; i < count; ++i)
			{
				var chart = _charts._innerArray[i];
				switch (chart)
				{
					case BarChart barChart:
						switch (newChartType)
						{
							case ChartType.BarStacked:
								barChart.Grouping = BarGrouping.Stacked;
								barChart.Direction = BarDirection.Bar;
								barChart.UpdateOverlap();
								break;
							case ChartType.BarStacked100:
								barChart.Grouping = BarGrouping.Stacked100;
								barChart.Direction = BarDirection.Bar;
								barChart.UpdateOverlap();
								break;
							case ChartType.BarClustered:
								barChart.Grouping = BarGrouping.Clustered;
								barChart.Direction = BarDirection.Bar;
								barChart.UpdateOverlap();
								break;
							case ChartType.ColumnStacked:
								barChart.Grouping = BarGrouping.Stacked;
								barChart.Direction = BarDirection.Column;
								barChart.UpdateOverlap();
								break;
							case ChartType.ColumnStacked100:
								barChart.Grouping = BarGrouping.Stacked100;
								barChart.Direction = BarDirection.Column;
								barChart.UpdateOverlap();
								break;
							case ChartType.ColumnClustered:
								barChart.Grouping = BarGrouping.Clustered;
								barChart.Direction = BarDirection.Column;
								barChart.UpdateOverlap();
								break;
							default:
								continue;
						}
						break;
					case Bar3DChart bar3DChart:
						switch (newChartType)
						{
							case ChartType.ConeCol:
								bar3DChart.BarShape = BarShape.ConeToPoint;
								bar3DChart.Grouping = BarGrouping.Standard;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.ConeColClustered:
								bar3DChart.BarShape = BarShape.ConeToPoint;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.ConeBarClustered:
								bar3DChart.BarShape = BarShape.ConeToPoint;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.ConeColStacked:
								bar3DChart.BarShape = BarShape.ConeToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.ConeBarStacked:
								bar3DChart.BarShape = BarShape.ConeToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.ConeColStacked100:
								bar3DChart.BarShape = BarShape.ConeToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.ConeBarStacked100:
								bar3DChart.BarShape = BarShape.ConeToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.CylinderCol:
								bar3DChart.BarShape = BarShape.Cylinder;
								bar3DChart.Grouping = BarGrouping.Standard;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.CylinderColClustered:
								bar3DChart.BarShape = BarShape.Cylinder;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.CylinderBarClustered:
								bar3DChart.BarShape = BarShape.Cylinder;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.CylinderColStacked:
								bar3DChart.BarShape = BarShape.Cylinder;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.CylinderBarStacked:
								bar3DChart.BarShape = BarShape.Cylinder;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.CylinderColStacked100:
								bar3DChart.BarShape = BarShape.Cylinder;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.CylinderBarStacked100:
								bar3DChart.BarShape = BarShape.Cylinder;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.PyramidCol:
								bar3DChart.BarShape = BarShape.PyramidToPoint;
								bar3DChart.Grouping = BarGrouping.Standard;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.PyramidColClustered:
								bar3DChart.BarShape = BarShape.PyramidToPoint;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.PyramidBarClustered:
								bar3DChart.BarShape = BarShape.PyramidToPoint;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.PyramidColStacked:
								bar3DChart.BarShape = BarShape.PyramidToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.PyramidBarStacked:
								bar3DChart.BarShape = BarShape.PyramidToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.PyramidColStacked100:
								bar3DChart.BarShape = BarShape.PyramidToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.PyramidBarStacked100:
								bar3DChart.BarShape = BarShape.PyramidToPoint;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Bar;
								break;

							case ChartType.Column3D:
								bar3DChart.BarShape = BarShape.Box;
								bar3DChart.Grouping = BarGrouping.Standard;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.Column3DClustered:
								bar3DChart.BarShape = BarShape.Box;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.Bar3DClustered:
								bar3DChart.BarShape = BarShape.Box;
								bar3DChart.Grouping = BarGrouping.Clustered;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.Column3DStacked:
								bar3DChart.BarShape = BarShape.Box;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.Bar3DStacked:
								bar3DChart.BarShape = BarShape.Box;
								bar3DChart.Grouping = BarGrouping.Stacked;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							case ChartType.Column3DStacked100:
								bar3DChart.BarShape = BarShape.Box;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Column;
								break;
							case ChartType.Bar3DStacked100:
								bar3DChart.BarShape = BarShape.Box;
								bar3DChart.Grouping = BarGrouping.Stacked100;
								bar3DChart.Direction = BarDirection.Bar;
								break;
							default:
								continue;
						}

						// 3D bar groups are bound again to the series axis when one exists.
						var seriesAxis = GetSeriesAxis();
						if (seriesAxis != null)
						{
							bar3DChart.SetSeriesAxis(seriesAxis);
						}

						break;
					case LineChart lineChart:
						switch (newChartType)
						{
							case ChartType.Line:
								lineChart.Grouping = Grouping.Standard;
								lineChart.ShowMarker = false;
								break;
							case ChartType.LineStacked:
								lineChart.Grouping = Grouping.Stacked;
								lineChart.ShowMarker = false;
								break;
							case ChartType.LineStacked100:
								lineChart.Grouping = Grouping.Stacked100;
								lineChart.ShowMarker = false;
								break;
							case ChartType.LineMarkers:
								lineChart.Grouping = Grouping.Standard;
								lineChart.ShowMarker = true;
								break;
							case ChartType.LineMarkersStacked:
								lineChart.Grouping = Grouping.Stacked;
								lineChart.ShowMarker = true;
								break;
							case ChartType.LineMarkersStacked100:
								lineChart.Grouping = Grouping.Stacked100;
								lineChart.ShowMarker = true;
								break;
							default:
								continue;
						}

						// Line, scatter and radar changes clear the series formats first and then
						// initialise the series for the new type. A filled radar also drops
						// markers and custom data points.
						ClearChartFormat(chartObject, chart);
						ReinitializeChartSeries(chartObject, lineChart, newChartType);
						break;
					case BubbleChart bubbleChart:
						bool bubble3DEffect;
						switch (newChartType)
						{
							case ChartType.Bubble:
								bubble3DEffect = false;
								break;
							case ChartType.Bubble3DEffect:
								bubble3DEffect = true;
								break;
							default:
								continue;
						}
						bubbleChart.UpdateStyle(bubble3DEffect);
						break;
					case AreaChart areaChart:
						switch (newChartType)
						{
							case ChartType.Area:
								areaChart.Grouping = Grouping.Standard;
								break;
							case ChartType.AreaStacked:
								areaChart.Grouping = Grouping.Stacked;
								break;
							case ChartType.AreaStacked100:
								areaChart.Grouping = Grouping.Stacked100;
								break;
							default:
								continue;
						}
						break;
					case OfPieChart ofpie:
						switch (newChartType)
						{
							case ChartType.BarOfPie:
								ofpie.OfPieType = OfPieType.Bar;
								break;
							case ChartType.PieOfPie:
								ofpie.OfPieType = OfPieType.Pie;
								break;
							default:
								continue;
						}
						break;
					case ScatterChart scatter:
						switch (newChartType)
						{
							case ChartType.XYScatter:
								scatter.ScatterStyle = ScatterStyle.Marker;
								break;
							case ChartType.XYScatterLines:
								scatter.ScatterStyle = ScatterStyle.LineWithMarkers;
								break;
							case ChartType.XYScatterLinesNoMarkers:
								scatter.ScatterStyle = ScatterStyle.Line;
								break;
							case ChartType.XYScatterSmooth:
								scatter.ScatterStyle = ScatterStyle.SmoothWithMarkers;
								break;
							case ChartType.XYScatterSmoothNoMarkers:
								scatter.ScatterStyle = ScatterStyle.Smooth;
								break;
							default:
								continue;
						}

						ClearChartFormat(chartObject, chart);
						ReinitializeChartSeries(chartObject, scatter, newChartType);
						break;
					case RadarChart radar:
						bool removeMarker;
						bool removeDataPoint;
						RadarStyle style;
						switch (newChartType)
						{
							case ChartType.Radar:
								removeMarker = false;
								removeDataPoint = false;
								style = RadarStyle.Standard;
								break;
							case ChartType.RadarFilled:
								removeMarker = true;
								removeDataPoint = true;
								style = RadarStyle.Filled;
								break;
							case ChartType.RadarMarkers:
								removeMarker = false;
								removeDataPoint = false;
								style = RadarStyle.Marker;
								break;
							default:
								continue;
						}

						ClearChartFormat(chartObject, chart, removeMarker: removeMarker, removeDataPoint: removeDataPoint);
						radar.RadarStyle = style;
						ReinitializeChartSeries(chartObject, radar, newChartType);
						break;
					case SurfaceChart surface:
						bool wireframe;
						bool useOldFormat;
						switch (newChartType)
						{
							case ChartType.Surface:
								wireframe = false;
								useOldFormat = oldChartType == ChartType.SurfaceWireframe;
								break;
							case ChartType.SurfaceTopView:
								wireframe = false;
								useOldFormat = oldChartType == ChartType.SurfaceTopViewWireframe;
								break;
							case ChartType.SurfaceWireframe:
								wireframe = true;
								useOldFormat = oldChartType == ChartType.Surface;
								break;
							case ChartType.SurfaceTopViewWireframe:
								wireframe = true;
								useOldFormat = oldChartType == ChartType.SurfaceTopView;
								break;
							default:
								continue;
						}
						// Surface series are reformatted only when the wireframe flag changes. The
						// 3D view is initialised again unless the change only toggles wireframe
						// within the same view, which keeps the old view settings.
						if (surface.Wireframe != wireframe)
						{
							ClearChartFormat(chartObject, chart);
							surface.Wireframe = wireframe;
							surface.Initialize(chartObject, newChartType);
							ReinitializeChartSeries(chartObject, surface, newChartType);
						}
						if (!useOldFormat)
						{
							surface.InitializeView3D(chartObject, oldChartType, newChartType);
						}
						break;
					case Pie3DChart pie3d:
						switch (newChartType)
						{
							case ChartType.Pie3D:
								// Explosion 0 gives the plain variant and 0.25 the exploded one,
								// for pie, 3D pie and doughnut alike.
								pie3d.SetExplosion(0);
								break;
							case ChartType.Pie3DExploded:
								pie3d.SetExplosion(0.25);
								break;
							default:
								continue;
						}
						break;
					case DoughnutChart doughnut:
						switch (newChartType)
						{
							case ChartType.Doughnut:
								doughnut.SetExplosion(0);
								break;
							case ChartType.DoughnutExploded:
								doughnut.SetExplosion(0.25);
								break;
							default:
								continue;
						}
						break;
					case PieChart pie:
						switch (newChartType)
						{
							case ChartType.Pie:
								pie.SetExplosion(0);
								break;
							case ChartType.PieExploded:
								pie.SetExplosion(0.25);
								break;
							default:
								continue;
						}
						break;
					default:
						continue;
				}

				if (!chart.SupportTrendline())
				{
					chart.HideTrendline();
				}

				ResetDataLabelPositionIfNeeded(chart, newChartType);

				return (count == 1);
			}
			return false;
		}

		/// <summary>
		/// A label position the group cannot use, or any position when the group cannot export
		/// positions, is reset to Unspecified, on the group labels and on each series' labels.
		/// </summary>
		private void ResetDataLabelPositionIfNeeded(Chart chart, ChartType chartType)
		{
			var labels = chart.DataLabels;
			var isSupportExportDataLabelPosition = chart.SupportExportDataLabelPosition();
			if (labels != null)
			{
				if (!chart.SupportDataLabelPosition(labels.DataLabelPosition) || !isSupportExportDataLabelPosition)
				{
					labels.DataLabelPosition = DataLabelPosition.Unspecified;
				}
			}
			var chartCount = chart.Count;
			for (int j = 0; j < chartCount; j++)
			{
				var series = chart[j];
				labels = series.DataLabels;
				if (labels != null)
				{
					if (!chart.SupportDataLabelPosition(labels.DataLabelPosition) || !isSupportExportDataLabelPosition)
					{
						labels.DataLabelPosition = DataLabelPosition.Unspecified;
					}
				}
			}
		}

		private void ClearChartFormat(ChartObject chartObject, Chart chart, bool removeMarker = false, bool removeNoPen = true, bool removeDataPoint = false)
		{
			// The theme is null when the chart object has no worksheet. removeNoPen defaults to
			// true.
			var theme = chartObject.Worksheet?.Workbook.Theme;
			var count = chart.Count;
			for (int j = 0; j < count; j++)
			{
				var series = chart[j];
				series.ClearInitFormat(theme, chartObject, removeNoPen, ChartType.Unspecified);
				if (removeMarker)
				{
					series.Marker = null;
				}
				if (removeDataPoint)
				{
					series.ClearCustomDataPoints();
				}
			}
		}

		internal void ReinitializeChartSeries(ChartObject chartObject, Chart chart, ChartType chartType)
		{
			var count = chart.Count;
			for (int j = 0; j < count; j++)
			{
				var series = chart[j];
				series.Initialize(chartObject, chart, chartType);
			}
		}

		/// <summary>
		/// Layout, table, axes and style are copied first. AddChart then binds each copied group
		/// against the target's new axes, so the axes must be in place before the groups are added.
		/// duplicate selects Duplicate instead of Clone for the groups.
		/// </summary>
		internal void CopyTo(PlotArea plotArea, ChartObject chartObject, bool duplicate)
		{
			plotArea._layout = _layout != null ? _layout.Clone() : null;
			plotArea._dataTable = _dataTable != null ? _dataTable.Clone() : null;
			plotArea._axes = _axes.Clone();
			plotArea._spPr = _spPr != null ? (ShapeProperties)_spPr.Clone(_spPr.Mutable) : null;

			var innerArray = _charts._innerArray;
			var chartCount = _charts._size;
			if (duplicate)
			{
				for (int index = 0; index < chartCount; ++index)
				{
					plotArea.AddChart(innerArray[index].Duplicate(chartObject));
				}
			}
			else
			{
				for (int index = 0; index < chartCount; ++index)
				{
					plotArea.AddChart(innerArray[index].Clone(chartObject, true));
				}
			}
		}

		/// <summary>
		/// A value axis gets category styling when it is the primary category axis or a
		/// ValueAxisEx. Any axis that is neither a value nor a category axis gets series axis
		/// styling.
		/// </summary>
		ChartElement GetAxisChartElement(Axis axis)
		{
			if (axis is IValueAxis)
			{
				if (axis == PrimaryCategoryAxis || axis is ValueAxisEx)
					return ChartElement.CategoryAxis;
				return ChartElement.ValueAxis;
			}
			if (axis is ICategoryAxis)
				return ChartElement.CategoryAxis;
			return ChartElement.SeriesAxis;
		}

		internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
		{
			int chartCount = ChartCount;
			for (int i = 0; i < chartCount; ++i)
			{
				var chart = GetChart(i);
				chart.ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
			}

			chartCount = _axes._size;
			var axes = _axes._innerArray;
			if (chartCount > 0)
			{
				for (int i = 0; i < chartCount; ++i)
				{
					var axis = axes[i];
					axis.ClearToMatchStyle(chartObject, GetAxisChartElement(axis), keepCustomSettingsOnly);
				}
			}


			if (_dataTable != null)
			{
				_dataTable.ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
			}

			// The 2D or 3D plot area style is chosen from the chart object, not from the groups.
			this._spPr = chartObject.ClearToMatchStyle(this._spPr, chartObject.Is3D ? ChartElement.PlotArea3D : ChartElement.PlotArea, keepCustomSettingsOnly, true);
		}

		internal void ReplaceChartStyleColor(ChartObject chartObject)
		{
			int chartCount = ChartCount;
			for (int i = 0; i < chartCount; ++i)
			{
				var chart = GetChart(i);
				chart.ReplaceChartStyleColor(chartObject);
			}
			chartCount = _axes._size;
			var axes = _axes._innerArray;
			if (chartCount > 0)
			{
				for (int i = 0; i < chartCount; ++i)
				{
					var axis = axes[i];
					axis.ReplaceChartStyleColor(chartObject);
				}
			}
			_dataTable?.ReplaceChartStyleColor(chartObject);
		}

		private protected virtual ShapeProperties GetDefaultSpPr(ChartObject chartObject)
		{
			return chartObject.GetChartElementSpPr(chartObject.Is3D ? ChartElement.PlotArea3D : ChartElement.PlotArea, null, _spPr);
		}

		/// <summary>
		/// A running series index is passed to each group, so styled colors continue across groups
		/// instead of restarting. Example: groups of 3 and 2 series start at 0 and 3, out of 5.
		/// </summary>
		internal void ApplyChartStyle(ChartObject chartObject)
		{
			var seriesIndex = 0;
			var seriesCount = GetSeriesCount();

			var chartCount = ChartCount;
			for (int i = 0; i < chartCount; ++i)
			{
				var chart = GetChart(i);
				chart.ApplyChartStyle(chartObject, seriesIndex, seriesCount);
				seriesIndex += chart.Count;
			}


			chartCount = _axes._size;
			var axes = _axes._innerArray;
			if (chartCount > 0)
			{
				for (int i = 0; i < chartCount; ++i)
				{
					var axis = axes[i];
					axis.ApplyChartStyle(chartObject, GetAxisChartElement(axis));
				}
			}

			if (_dataTable != null)
			{
				_dataTable.ApplyChartStyle(chartObject);
			}

			this._spPr = GetDefaultSpPr(chartObject);
		}

		/// <summary>
		/// Sorts only the used part of the array with the groups' default comparison. This
		/// renumbers series flatten indices and changes which group counts as primary.
		/// </summary>
		internal void RearrangeCharts()
		{
			Array.Sort(this._charts._innerArray, 0, this._charts._size);
		}

		internal void DetachFromCalcEngine()
		{
			for (int i = 0, count = this._charts._size; i < count; ++i)
			{
				_charts._innerArray[i].DetachFromCalcEngine();
			}

			var axisCount = this._axes._size;
			if (axisCount > 0)
			{
				var axes = this._axes._innerArray;
				for (int i = 0; i < axisCount; ++i)
				{
					var axis = axes[i];
					axis.DetachFromCalcEngine();
				}
			}
		}

		internal bool ContainStack100Chart(Axis axis)
		{
			var innerArray = _charts._innerArray;
			for (int i = 0, count = _charts._size; i < count; ++i)
			{
				var chart = innerArray[i];
				if (chart.IsShownInAxis(this, axis))
				{
					if (chart.Is100PercentChart)
						return true;
				}
			}
			return false;
		}

		internal virtual int GetLegendVaryColorCount()
		{
			return GetSeriesCount();
		}

		internal virtual int GetLegendVaryColorIndex(Chart chart, int legendSeriesIndex, int legendEntryIndex)
		{
			return GetSeriesDisplayIndex(chart, null, legendSeriesIndex);
		}

		/// <summary>
		/// The direction is taken from the first series of the first group: a single-row range
		/// gives Row and anything else Column. It is then applied to every group. An empty range
		/// changes nothing.
		/// </summary>
		internal void UpdateCategoryDataDirection(ChartObject chartObject)
		{
			var count = _charts._size;
			if (count > 0)
			{
				var chart = _charts._innerArray[0];
				var count2 = chart.Count;
				if (count2 > 0)
				{
					var direction = default(Direction);
					var dataRange = chart[0].GetDataRange(ref direction).Item2;
					if (!dataRange.IsEmpty)
					{
						var value = dataRange.Range.RowCount == 1 ? FormulaDirection.Row : FormulaDirection.Column;
						for (int i = 0; i < count; ++i)
						{
							GetChart(i).UpdateCategoryDataDirection(value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Pairs axes by index with the other plot area, so it must have at least as many axes.
		/// </summary>
		internal void DumpData(PlotArea plotArea)
		{
			for (int i = 0, count = _axes._size; i < count; ++i)
			{
				_axes._innerArray[i].DumpData(plotArea._axes._innerArray[i]);
			}
		}

		internal void ClearToMatchColorStyle(ChartObject chartObject)
		{
			var count = ChartCount;
			for (int i = 0; i < count; ++i)
			{
				var chart = GetChart(i);
				chart.ClearToMatchColorStyle(chartObject);
			}
		}
	}
}
