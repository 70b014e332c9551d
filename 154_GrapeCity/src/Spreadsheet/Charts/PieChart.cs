/*
 * Paints pie charts as shape trees and reads and writes the firstSliceAng setting. Paint squares
 * the plot area, then draws one visible series as a full pie, or several series as nested rings,
 * each with its own bounds and arc size. PaintCore walks one series' values: it turns running
 * absolute sums into slice angles, and for flat charts into integer adjustment values. It creates
 * slices through the virtual CreateDataPointShape and SetBoundsDataPointShape hooks, which
 * Pie3DChart overrides, and adds data labels and leader lines to a separate layer. The first-slice
 * angle in _firstSliceAng is copied on clone and on chart-type pick-up, and is written only when
 * nonzero.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal class PieChart : PieChartBase
	{
		/// <summary>
		/// Angle in degrees, read from the firstSliceAng node.
		/// </summary>
		private protected int _firstSliceAng;

		/// <summary>
		/// Virtual so that Pie3DChart can pin the painting angle to 0 while still storing the
		/// rotation.
		/// </summary>
		protected virtual int PaintingFirstSliceAngle
		{
			get { return this._firstSliceAng; }
		}

		internal virtual int GetFirstSliceAngle(ChartObject chartObject)
		{
			return this._firstSliceAng;
		}

		internal override DataLabelVisibilities SupportedDataLabelVisibilities => DataLabelVisibilities.SeriesName |
																				  DataLabelVisibilities.CategoryName |
																				  DataLabelVisibilities.Value |
																				  DataLabelVisibilities.LegendKey |
																				  DataLabelVisibilities.Percentage |
																				  DataLabelVisibilities.LeaderLines |
																				  DataLabelVisibilities.ValueFromCells;

		/// <summary>
		/// Virtual because the 3D override also stores the value in View3D.
		/// </summary>
		internal virtual void SetFirstSliceAngle(ChartObject chartObject, int value)
		{
			SetFirstSliceAngleCore(value);
		}

		internal void SetFirstSliceAngleCore(int value)
		{
			this._firstSliceAng = value;
		}

		internal override bool IsPreferredCenterLabelConnector()
		{
			return false;
		}

		internal override void PickUpFrom(ChartObject oldChartObject, ChartObject chartObject, Worksheet worksheet, Chart chart, bool pickUpDataPoint, ChartType chartType, ChartType oldType = ChartType.Unspecified)
		{
			base.PickUpFrom(oldChartObject, chartObject, worksheet, chart, pickUpDataPoint, chartType, oldType);
			// The angle is read through the source chart with the old chart object, after the base
			// copy has run.
			if (chart is PieChart pieChart)
			{
				var firstSliceAng = pieChart.GetFirstSliceAngle(oldChartObject);
				SetFirstSliceAngleCore(firstSliceAng);
			}
		}

		/// <summary>
		/// arcSize is 1 with no hole, which makes PaintCore draw plain pies; any hole makes it draw
		/// block arcs. With several series, series i gets inner ratio (last - i) * arcSize / count,
		/// so the last series is outermost and fills the square. For example, 2 series with hole
		/// 0.5: series 0 is placed at 0.125 to 0.875 with arc 0.25 / 0.75 ≈ 0.333, and series 1 at
		/// 0 to 1 with arc 0.25.
		/// </summary>
		internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			var holeSize = this.HoleSize;
			var arcSize = 1 - holeSize; // 0-1
			var plotAreaRect = context.PlotAreaRect;
			var squarePlotAreaRect = GetSquarePlotArea(ref plotAreaRect);
			var radius = plotAreaRect.Height / 2;
			var count = this.PaintSeriesCount;
			var charts = new ChartElementShape(ChartElement.Chart);
			// Child bounds are relative, so the square is stored as a fraction of the full plot
			// area.
			charts.BoundsCore = squarePlotAreaRect.RelativeTo(plotAreaRect);
			// The single-series path uses the first visible series and returns null when it yields
			// no slices.
			if (count == 1)
			{
				var series = GetGenericVisibleSeries(0); // 可視系列しか渡さない
				var valueSource = series.GetNumberValues();
				var t = PaintCore(context, drawingContext, squarePlotAreaRect, this, series, 0, valueSource, this.PaintingFirstSliceAngle - 90, arcSize, double.NaN);
				var s = t.Item1;
				var dls = t.Item2;
				if (s == null)
				{
					return null;
				}
				charts.AddChild(s, -1);
				if (dls != null)
				{
					charts.AddChild(dls, -1);
				}
			}
			else
			{
				for (int i = 0, to = count - 1; i <= to; i++)
				{
					var innerRadiusRatio = (to - i) * arcSize / count;
					var innerMargin = innerRadiusRatio / 2;
					var r = new Rectangle(innerMargin, innerMargin, 1 - innerMargin, 1 - innerMargin);
					var newArcSize = arcSize / count;
					newArcSize /= (1 - innerRadiusRatio);
					var series = GetGenericSeries(i);
					var valueSource = series.GetNumberValues();
					var t = PaintCore(context, drawingContext, squarePlotAreaRect, this, series, i, valueSource, this.PaintingFirstSliceAngle - 90, newArcSize, double.NaN);
					var s = t.Item1;
					var dls = t.Item2;
					if (s != null)
					{
						s.BoundsCore = r;
						charts.AddChild(s, -1);
					}
					if (dls != null)
					{
						charts.AddChild(dls, -1);
					}
				}

				// Returns null only if no ring and no label layer was produced.
				if (charts.ChildCount == 0)
				{
					return null;
				}
			}

			return charts;
		}

		internal static SeriesShape Paint(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle pieChartRect, PieChartBase chart, PieSeries series, int seriesIndex, INumericValues valueSource, double startAngle, double arcSize = 1, double labelSum = double.NaN)
		{
			// Same painting as PaintCore, but only the series shape is returned.
			var result = PaintCore(context, drawingContext, pieChartRect, chart, series, seriesIndex, valueSource, startAngle, arcSize, labelSum);
			var retVal = result.Item1;
			var dataLabelLayer = result.Item2;
			return retVal;
		}

		internal static (SeriesShape, DataLabelLayerShape) PaintCore(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle pieChartRect, PieChartBase chart, PieSeries series, int seriesIndex, INumericValues valueSource, double startAngle, double arcSize, double labelSum, int varyColorCount = -1)
		{
			// A missing or empty value source yields no series shape and no label layer.
			if (valueSource == null)
			{
				return (null, null);
			}
			var dataSource = (NumberData)valueSource;
			var count = dataSource.Count; // InvalidValueは含まれない
			if (count == 0)
			{
				return (null, null);
			}
			if (varyColorCount == -1)
			{
				// By default, colour variation counts the source's values.
				varyColorCount = dataSource.GetSourceValueCount();
			}
			var chartObject = context.ChartObject;
			int chartIndex = chartObject.PlotArea.GetChartIndex(chart);
			SeriesShape seriesShape;
			if (chart is Pie3DChart)
			{
				seriesShape = new Pie3DSeriesShape(chartIndex, seriesIndex, chart[seriesIndex].ShapeProperties, AutoShapeType.Unspecified);
			}
			else
			{
				seriesShape = new PieSeriesShape(chartIndex, seriesIndex);
			}
			seriesShape.BoundsCore = Rectangle.UnitSquare;
			seriesShape.CanRotate = false;

			// Series labels take precedence over chart labels; labels that are not displayable are
			// treated as absent, so no layer is made.
			DataLabels baseDataLabels = series.DataLabels ?? chart.DataLabels;
			if (baseDataLabels != null && !baseDataLabels.Displayable)
			{
				baseDataLabels = null;
			}
			bool isLabelAvailable = baseDataLabels != null;
			var layer = isLabelAvailable ? new DataLabelLayerShape(chartIndex, seriesIndex) : null;
			var leaderLineLayerChildZOrder = 0;

			// Only one wrap is done, for example -90 becomes 270.
			if (startAngle < 0)
			{
				startAngle += 360d;
			}
			var prevAngle = startAngle;
			// avoid precision-loss
			var prevVal = Math.Round(startAngle / 360.0 * 21599999, MidpointRounding.AwayFromZero);
			var curSum = 0.0;
			var sum = dataSource.CalculateAbsSum();
			// sum == 0.0の場合、常に最初に処理されるポイントで処理するので、counter = 1で良い。
			if (sum == 0.0)
			{
				count = 1;
			}
			// By default, percentages are shares of the absolute total.
			if (double.IsNaN(labelSum))
			{
				labelSum = sum;
			}

			var hasExplosion = arcSize != 1.0;
			double resultingExplosion;
			double seriesInternalRatio;
			double innerMargin;
			var lastSeriesExplosion = ((PieSeries)chart[chart.Count - 1]).Explosion;
			// With a hole or ring slicing, only the last series keeps its explosion, and every
			// ring is sized from the last series' explosion so that rings match. For example,
			// explosion 0.25 gives a ratio of 0.5 / 1.25 = 0.4 and an inner margin of 0.1.
			if (hasExplosion)
			{
				if (seriesIndex != chart.Count - 1)
				{
					resultingExplosion = 0;
				}
				else
				{
					resultingExplosion = series.Explosion;
				}
				seriesInternalRatio = GetExplosionPieRadius(.5/*ベースラインを中心に0.5パーセントにする*/, lastSeriesExplosion);
				innerMargin = .5 - seriesInternalRatio;
			}
			else
			{
				resultingExplosion = series.Explosion;
				if (resultingExplosion == 0)
				{
					seriesInternalRatio = .5;
					innerMargin = 0;
				}
				else
				{
					seriesInternalRatio = GetExplosionPieRadius(.5/*ベースラインを中心に0.5パーセントにする*/, resultingExplosion);
					innerMargin = .5 - seriesInternalRatio;
				}
			}
			// The square's side, taken from its height; the offsets below express its position in
			// units of that side.
			var plotAreaWidth = pieChartRect.Height;
			var maxRadius = plotAreaWidth * seriesInternalRatio;
			var x_offset = pieChartRect.X / plotAreaWidth;
			var y_offset = pieChartRect.Y / plotAreaWidth;

			// initialize attributes
			var shapeType = hasExplosion ? AutoShapeType.BlockArc : AutoShapeType.Pie;
			var isBlockArc = shapeType == AutoShapeType.BlockArc;
			var innerRadius = isBlockArc ? seriesInternalRatio * DOUGHNUT_HOLE_RADIUS * plotAreaWidth : 0;
			// Block arcs get 1.75 / 2 of the maximum radius and an inner radius scaled by
			// DOUGHNUT_HOLE_RADIUS.
			var radius = isBlockArc ? maxRadius * 1.75 / 2 : maxRadius;

			// 欠損値の表示方法がゼロの場合かどうか
			bool isDisplayZero = chartObject.DisplayBlanksAs == DisplayBlanksAs.Zero;

			var holeSize = chart.HoleSize;
			var seriesRadius = chart.GetSeriesRadius(seriesInternalRatio/*ホール計算のない0-1*/, holeSize, seriesIndex, chart.Count, lastSeriesExplosion);
			for (int i = 0; i != count; i++)
			{
				var val = dataSource.GetValue(i);
				var value = val._value;
				// NaN or infinite values are skipped unless blanks are shown as zero, in which
				// case they become zero-sized slices.
				if (CoreRT.IsInfinityOrNaN(value))
				{
					if (isDisplayZero == false) // 非表示
					{
						continue;
					}
					// 表示するとしても0
					value = 0;
				}

				bool isZero = (value == 0.0);

				double nextAngle;
				double nextVal;
				if (isZero)
				{
					// A zero value gets no width: its end angle and adjustment value equal the
					// previous slice's.
					nextAngle = startAngle;
					nextVal = prevVal;
				}
				else
				{
					curSum += Math.Abs(value);
					// prevAngle never changes, so each end angle is the running fraction of the
					// total added to the first start angle. For example, start 270 with values 1
					// and 3 gives 360, then 630, which wraps to 270 for the adjustment value.
					nextAngle = Math.Min((curSum / sum), 1) * 360 + prevAngle;
					var rNextAngle = nextAngle % 360;
					// avoid precision-loss
					nextVal = Math.Round(rNextAngle / 360.0 * 21599999, MidpointRounding.AwayFromZero);
					if (prevVal == nextVal)
					{
						//; DOMの刻みは1/60000座標なので、小数点まで回転させると、生成されたアンカーの座標で違いが現れないため。
						//; さらに1/60°単位は小数点第3位が精度上の保証がされていないので。
						prevVal += 60;
					}
				}

				var dpIndex = dataSource.GetSourceDataPointIndex(i);
				var spPr_ = chart.GetDataPointSpPr(context, series, null, dpIndex, varyColorCount, -1, true);
				var spPr = ShapeProperties.GetLineAdjustedSpPr(spPr_, drawingContext.ZoomScale);
				var shape = chart.CreateDataPointShape(context, spPr, isZero, shapeType, chartIndex, seriesIndex, dpIndex, startAngle, nextAngle);
				shape.Value = value;
				// Dividing by labelSum makes the percentage relative to the given total, which is
				// the series' absolute sum unless a caller passes one.
				shape.PercentageValue = Math.Abs(value / labelSum);

				// ExplosionPercentageと弧度の余りを計算し設定する。
				var dataPoint = series.GetDataPoint(dpIndex, false);
				// A data point's own explosion overrides the series value unless it is missing or
				// NaN.
				var dataPointExplosion = (dataPoint == null || double.IsNaN(dataPoint.ExplosionPercentage)) ? resultingExplosion : dataPoint.ExplosionPercentage;
				// Uses the unwrapped angles; for example, 360 and 630 give 495, which wraps to
				// 135.
				double centerDegree = (startAngle + nextAngle) / 2.0;
				if (centerDegree >= 360)
				{
					centerDegree %= 360;
				}
				double centerRadians = GeometryHelper.ToRadians(centerDegree);
				chart.SetBoundsDataPointShape(shape, isBlockArc, seriesInternalRatio, centerRadians, dataPointExplosion, arcSize, out var center);

				// 分割位置と半径に基づいて、個々のシェイプの境界と中心を計算し設定する。
				center = new Point(center.X + x_offset, center.Y + y_offset);
				shape.CanRotate = false;
				shape.CanSize = Sizing.None;
				shape._shapeProperties._connectionSites.Clear();

				// Only flat charts get adjustment values. When start and end values coincide (a
				// full circle or a collapsed slice), the end is nudged by ±1 so the arc is not
				// empty. Block arcs also get their thickness as arcSize * 50000.
				if (!isZero && !chart.Is3D)
				{
					double rotDegree;
					if (nextVal == prevVal)
					{
						if (nextAngle - startAngle > 359)
						{
							double rNextAngle = nextAngle % 360;
							// Past a full turn, the nudge is -1 exactly when the start angle is
							// either both above the wrapped end and below 180, or neither.
							if ((startAngle > rNextAngle) ^ (startAngle < 180))
							{
								rotDegree = -1;
							}
							else
							{
								rotDegree = 1;
							}
						}
						else
						{
							rotDegree = 1;
						}
					}
					else
					{
						rotDegree = 0;
					}
					shape.SetAdjustmentValue(0, prevVal);
					shape.SetAdjustmentValue(1, nextVal + rotDegree);
					if (isBlockArc)
					{
						shape.SetAdjustmentValue(2, arcSize * 50000);
					}
				}

				seriesShape.AddChild(shape, -1);

				if (isLabelAvailable)
				{
					PaintableDataLabel mergedDataLabels;

					string categoryName = chart.GetCategoryName(context, drawingContext, seriesIndex, dpIndex, i, true);
					// Get the value to be displayed on the data label from data source.
					if (baseDataLabels.TryGet(dpIndex, out var currentDataLabel))
					{
						// Get the mergedDataLabels by merging dLbls from the series Tag and the dLbls from the series.
						mergedDataLabels = currentDataLabel.MergePaintingData(context, drawingContext, chart, series, null, null, valueSource, value, labelSum, null, categoryName, i, baseDataLabels);
					}
					else
					{
						mergedDataLabels = baseDataLabels.GetDefaultPaintableDataLabel();
					}

					if (mergedDataLabels != null)
					{
						// Labels marked as deleted are skipped, even when a merged label exists.
						if (currentDataLabel == null || !currentDataLabel.Deleted)
						{
							if (chart.ShowLabels(mergedDataLabels))
							{
								// Get the category string to be displayed on the data label from data source.
								if (!mergedDataLabels.ShowCategoryName && !mergedDataLabels.HasCategoryName())
								{
									categoryName = null;
								}

								// Paint a label-shape.
								var labelShape = mergedDataLabels.Paint(context, drawingContext, chart, series, null, null, valueSource, seriesIndex, null, categoryName, i, value, labelSum, spPr);
								if (labelShape != null)
								{
									// The label centre is converted from side units to drawing
									// units, and seriesRadius scaled the same way gives
									// LayoutPie's overlap distance.
									var overlapping = seriesRadius;
									var centerX = center.X * plotAreaWidth;
									var centerY = center.Y * plotAreaWidth;

									var dataLabelPosition = currentDataLabel == null ? DataLabelPosition.Unspecified : currentDataLabel.DataLabelPosition;
									var shapeType2 = mergedDataLabels.ShapeProperties is ShapeProperties shape2 ? shape2._autoShapeType : AutoShapeType.Unspecified;
									// The label's own position is used unless it is unspecified,
									// in which case the base labels' position applies; the chart
									// then maps it according to the label's shape type.
									dataLabelPosition = chart.GetDataLabelPosition(dataLabelPosition == DataLabelPosition.Unspecified ? baseDataLabels.DataLabelPosition : dataLabelPosition, shapeType2);
									labelShape.LayoutPie(context, drawingContext, dataLabelPosition, pieChartRect, centerX, centerY, startAngle, nextAngle, holeSize, plotAreaWidth * overlapping, currentDataLabel?.Layout, !chart.Is3D);

									layer.AddChild(labelShape, -1);

									// Leader lines are considered only for labels with a manual
									// layout.
									if (baseDataLabels.ShowLeaderLines && currentDataLabel != null && currentDataLabel.Layout != null)
									{
										Point pt1 = new Point(centerX, centerY);
										Rectangle textRect = pieChartRect.ApplyRelative(labelShape.BoundsCore);
										TextBodyProperties prop = labelShape.TextShape != null ? labelShape.TextShape._txBody.BodyProperties : labelShape._txBody.BodyProperties;
										textRect.Shrink(prop.InsetLeft, prop.InsetTop, prop.InsetRight, prop.InsetBottom);
										// The test circle is slightly larger than the pie radius,
										// and the text box is reduced by its insets first.
										double rad = radius + 5 + 0.1;
										bool needsLeaderLine;
										// A line is drawn when the text lies entirely outside the
										// circle. When it touches the circle, a line is drawn only
										// for block arcs whose text also reaches the inner hole.
										if (GeometryHelper.IntersectsEllipse(textRect, pt1, rad, rad))
										{
											needsLeaderLine = isBlockArc && GeometryHelper.IntersectsEllipse(textRect, pt1, innerRadius, innerRadius);
										}
										else
										{
											needsLeaderLine = !GeometryHelper.IsInsideEllipse(textRect, pt1, rad, rad);
										}
										if (needsLeaderLine)
										{
											var centerAngle = GeometryHelper.ToRadians((startAngle + nextAngle) / 2d);
											// The line starts on the rim at the slice's middle
											// angle, found by rotating the point one radius to the
											// right of the centre.
											var pt2 = GeometryHelper.Rotate(pt1, new Point(centerX + radius, centerY), centerAngle);
											var lineShape = baseDataLabels.PaintLeaderLine(context, pt2, textRect, chartIndex, seriesIndex, i);
											if (lineShape != null)
											{
												lineShape.BoundsCore = lineShape.BoundsCore.RelativeTo(pieChartRect);
												// Leader lines are inserted at the front of the
												// layer in creation order, ahead of labels, which
												// are appended at the end.
												layer.AddChild(lineShape, leaderLineLayerChildZOrder++);
												labelShape.LeaderLineShape = lineShape;
											}
										}
									}
								}
							}
						}
					}
				}
				// The next slice starts where this one ended; zero-sized and skipped values leave
				// both unchanged.
				startAngle = nextAngle;
				prevVal = nextVal;
			}

			return (seriesShape, layer);
		}

		internal static double GetExplosionPieRadius(double radius, double explosion)
		{
			// For example, radius 0.5 with explosion 0.25 gives 0.4, so the exploded pie still
			// fits the square.
			var gps = radius / (1d + explosion);
			return gps;
		}

		internal override string GetCategoryName(ChartPaintingContext context, IDrawingContext drawingContext, int seriesIndex, int axisIndex, int dataPointIndex, bool isCategoryName)
		{
			var currentSeries = GetGenericSeries(seriesIndex);
			var dataSource = currentSeries.GetCategoryAxisSource(this, false, false, true);
			if (dataSource != null)
			{
				// Falls back to the base name when there is no category source or the text lookup
				// fails.
				var result = CategoryAxis.GetCategoryText(context.ChartObject, dataSource, -1, axisIndex, ref LinkedNumberFormat.Default);
				if (result.Success)
				{
					return result.Text;
				}
			}

			return base.GetCategoryName(context, drawingContext, seriesIndex, axisIndex, dataPointIndex, isCategoryName);
		}

		internal override bool PreferSquarePlotArea => true;

		/// <summary>
		/// The square the pie is drawn in: side the shorter side of the plot area, centred in it
		/// (the radar chart's radius is half the shorter side about the centre too). The plot
		/// area is passed by reference only, not changed.
		/// </summary>
		private static Rectangle GetSquarePlotArea(ref Rectangle plotAreaRect)
		{
			// For example, a 400 by 300 area at (0, 0) gives side 300, left 50 and top 0.
			var size = Math.Min(plotAreaRect.Width, plotAreaRect.Height);
			var left = plotAreaRect.X + (plotAreaRect.Width - size) / 2;
			var top = plotAreaRect.Y + (plotAreaRect.Height - size) / 2;
			return new Rectangle(left, top, left + size, top + size);
		}

		internal override bool TryGetDefaultChartTitle(out string title)
		{
			var series = GetGenericVisibleSeries(0);
			// Fails when there is no visible series or its name is null.
			title = series?.Name;
			return (title != null);
		}

		private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
		{
			var localName = reader.LocalName;
			switch (localName)
			{
				case "firstSliceAng":
					// firstSliceAng is handled here; all other nodes go to the base reader.
					this._firstSliceAng = reader.GetValAttributeAsInt();
					break;
				default:
					base.ImportNode(reader, packagePart, context, chartObject);
					break;
			}
		}

		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			ExportCore(writer, packagePart, context, parent, ref rImageId, "pieChart", prefix);
		}

		/// <summary>
		/// Separate from ExportNode so that Pie3DChart can write the base nodes without
		/// firstSliceAng.
		/// </summary>
		private protected void ExportNodeCore(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
		}
		private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			ExportNodeCore(writer, packagePart, context, parent, ref rImageId, prefix);
			// A zero angle is never written.
			if (this._firstSliceAng != 0)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "firstSliceAng", this._firstSliceAng, prefix);
			}
		}

		internal override ChartType GetChartType(ChartObject? chartObject, Series? series)
		{
			// A null series, or one with zero explosion, counts as an unexploded pie.
			if (series == null || ((PieSeries)series).Explosion == 0)
			{
				return ChartType.Pie;
			}

			return ChartType.PieExploded;
		}

		private protected override Chart<PieSeries> CreateInstance()
		{
			return new PieChart();
		}

		internal override Chart Clone(ChartObject chartObject, bool includeSeries)
		{
			var instance = (PieChart)base.Clone(chartObject, includeSeries);
			// The angle is not part of the base clone, so it is copied onto the new instance here.
			instance._firstSliceAng = this._firstSliceAng;
			return instance;
		}

		internal override void PickUpFrom(ChartObject oldChartObject, ChartObject chartObject, Worksheet worksheet, Chart chart, int startIndex, int count, bool pickUpDataPoint = false, ChartType chartType = ChartType.Invalid, ChartType oldType = ChartType.Unspecified)
		{
			if (chart is PieChart pieChart)
			{
				// Reads the angle through the other chart using the old chart object, so a 3D
				// source reports its View3D rotation.
				this._firstSliceAng = pieChart.GetFirstSliceAngle(oldChartObject);
			}
			// Unlike the other PickUpFrom overload, this one copies the angle before the base
			// runs.
			base.PickUpFrom(oldChartObject, chartObject, worksheet, chart, startIndex, count, pickUpDataPoint, chartType, oldType);
		}

		internal void SetExplosion(double explosion)
		{
			// Sets the same explosion on every series, hidden ones included.
			var count = Count;
			for (int k = 0; k < count; k++)
			{
				var s = GetGenericSeries(k);
				s.Explosion = explosion;
			}
		}

		internal override bool SupportChartElementStyle(ChartElement element)
		{
			// Every chart element style is supported except the data point line.
			return element != ChartElement.DataPointLine;
		}
	}
}
