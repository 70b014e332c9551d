/*
 * Models a 3-D line chart plot. It keeps a third axis id for the series axis and a gap depth, both
 * using int.MinValue to mean unset. Painting first draws the ordinary line chart and then wraps
 * each series shape in a Line3DSeriesShape placed at a depth slot inside a Line3DChartShape.
 * GetDepthSize and Paint3D are static and take the chart and grouping as arguments, so any
 * Chart<T> of line series can use them. Import and export add gapDepth and the third axId to the
 * shared line-chart handling.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a line chart of 3D.
	/// </summary>
	/// <seealso href="http://www.schemacentral.com/sc/ooxml/e-drawingml_3d-charts-line3DChart.html">
	///		<c>3DLineChartType</c> (3-D Line Charts)
	/// </seealso>
	internal sealed class Line3DChart : LineChartBase
	{
		/// <summary>
		/// Series axis id, set by SetSeriesAxis or on import.
		/// </summary>
		private int _axId3;
		private int _gapDepth;

		public Line3DChart()
		{
			_gapDepth = int.MinValue;
			_axId3 = int.MinValue;
			_grouping = Grouping.Standard;
		}

		internal override int GapDepth
		{
			// An unset gap depth reads as 150, but ExportNode does not write it.
			get { return _gapDepth != int.MinValue ? _gapDepth : 150; }
			set { _gapDepth = value; }
		}

		internal override bool Is3D => true;

		internal override void SetSeriesAxis(Axis seriesAxis)
		{
			_axId3 = seriesAxis.Id;
		}

		internal override bool Is3DImplemented()
		{
			return true;
		}

		/// <summary>
		/// Returns 100 whatever the arguments are.
		/// </summary>
		internal override int GetGapWidth(ChartObject chartObject, int defaultValue = 0)
		{
			return 100;
		}

		internal override ShapeProperties GetDefaultDataPointSpPr(ChartObject chartObject, Series series, bool initializing)
		{
			var result = base.GetDefaultDataPointSpPr(chartObject, series, initializing);
			// Makes sure every default data point carries a 3-D shape, creating one when the base
			// result has none.
			if (result._shape3D == null)
			{
				result._shape3D = new Shape3D();
			}

			return result;
		}

		internal override double GetDepthSize(ChartPaintingContext context, Rectangle plotAreaRect)
		{
			return GetDepthSize(this, context, plotAreaRect, Grouping.Standard);
		}

		internal static double GetDepthSize(Chart chart, ChartPaintingContext context, Rectangle plotAreaRect,
			Grouping grouping, double gapDepth = 1)
		{
			var book = context.Worksheet.Workbook;
			var catLayout = context.GetAxisLayout(chart.CategoryAxisId);
			var axis = catLayout.Axis;
			int seriesCount = chart.Count, catCount;
			double catDelta = catLayout.Delta(book);
			if (catLayout.IsDateAxis)
			{
				var ds = chart.GetAxisDataSource(context.ChartObject, axis);
				catCount = ds.Data.Count;
			}
			else
			{
				// For a non-date axis the category count is the axis delta plus one; a delta of 4
				// gives 5 categories.
				catCount = (int)catDelta + 1;
			}

			return chart.GetBasedDepthCore(context, grouping, plotAreaRect, seriesCount, catCount, true, 1, gapDepth);
		}

		internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			return Paint3D<LineSeries>(this, context, drawingContext, Grouping.Standard, GapDepth, _axId3, false);
		}

		internal static ChartElementShape Paint3D<T>(Chart<T> chart, ChartPaintingContext context,
			IDrawingContext drawingContext,
			Grouping grouping, double gapDepth, int seriesAxisId, bool fillable) where T : Series, ILineSeries
		{
			// The 2-D paint produces data labels, series and drop lines, and the loop below moves
			// each of them into the 3-D shape.
			var shape = LineChart.PaintChart<T>(context, drawingContext, chart, chart.ValueAxisId, chart.CategoryAxisId,
				false, false, false, grouping, out _);

			var co = context.ChartObject;
			var pa = co.PlotArea;
			double groupSize = chart.GetDepthSize(context, context.PlotAreaRect);
			var dgm = new Line3DChartShape(co, shape.ShapeProperties, AutoShapeType.Custom, fillable) { _depth = groupSize };
			dgm.BoundsCore = Rectangle.UnitSquare;
			int c = shape.ChildCount;
			// Worked example: groupSize 300 with 3 standard series gives singleSide 100; gapDepth
			// 150 gives depthSize 100 / 2.5 = 40 and a starting z of 30. Stacked grouping uses one
			// slot of the full 300.
			int count = grouping == Grouping.Standard ? chart.Count : 1;
			double singleSide = groupSize / count;
			double depthSize = singleSide / (1 + gapDepth / 100);
			double z = (singleSide - depthSize) / 2;
			var axis = context.ChartObject.PlotArea.GetAxis(seriesAxisId);
			// With a reversed series axis the slot is mirrored: the first series at z 30 is placed
			// at 300 - 40 - 30 = 230.
			bool reverse = axis?.ReverseOrder ?? false;
			bool stackedSeries = grouping == Grouping.Stacked || grouping == Grouping.Stacked100;
			for (int i = 0; i < c; i++)
			{
				var cs = shape.GetChildShape(i) as ChartElementShape;
				switch (cs.ChartElement)
				{
					case ChartElement.DataLabel:
						{
							var dl = (DataLabelLayerShape)cs;
							if (dgm.DataLabelLayerShape == null)
							{
								dgm.DataLabelLayerShape = new List<DataLabelLayerShape>();
							}

							dgm.DataLabelLayerShape.Add(dl);
							break;
						}
					case ChartElement.Series:
						{
							if (cs is LineSeriesShape ss)
							{
								var series = chart[ss.SeriesIndex];
								var spPr = ss.ShapeProperties.ApplyChartStyleColor(co.ColorStyle,
									pa.GetSeriesDisplayIndex(chart, series), c);
								var style = new Line3DSeriesShape(ss.ChartIndex, ss.SeriesIndex, spPr, ss.AutoShapeType)
								{
									ZPosition = reverse ? groupSize - depthSize - z : z,
									_depthSize = depthSize,
									LeftOverlap = ss.LeftOverlap,
									RightOverlap = ss.RightOverlap,
								};

								// In stacked groupings each later child is moved forward by 0.01
								// and made 0.02 deeper; for i = 2 that is -0.02 and +0.04.
								if (stackedSeries)
								{
									style.ZPosition -= 0.01 * i;
									style._depthSize += 0.02 * i;
								}

								int cc = ss.ChildCount;
								for (int j = 0; j < cc; j++)
								{
									var xs = ss.GetChildShape(j) as ChartElementShape;
									if (xs.ChartElement == ChartElement.DataPoint)
									{
										var ds = xs as DataPointShape;
										// Data points excluded from series selection get no 3-D
										// counterpart.
										if (!ds.ExcludeFromSeriesSelection)
										{
											var ls = new Line3DDataPointShape(xs.ShapeProperties, xs.AutoShapeType,
												ds.ChartIndex, ds.SeriesIndex, ds.DataPointIndex);
											style.AddChild(ls);
										}
									}
								}

								dgm.AddChild(style);
								if (grouping == Grouping.Standard)
								{
									// Only the standard grouping gives each series its own depth
									// slot.
									z += singleSide;
								}
							}
							break;
						}
					case ChartElement.DropLine:
						{
							if (dgm.ListDroplineShapes == null)
							{
								dgm.ListDroplineShapes = new List<HiLowDropLinesShape>();
							}

							dgm.ListDroplineShapes.Add((HiLowDropLinesShape)cs);
							break;
						}
				}
			}

			return dgm;
		}

		private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
		{
			switch (reader.LocalName)
			{
				case "gapDepth":
					_gapDepth = reader.GetValAttributeAsInt();
					break;
				case "axId":
					// The axis ids fill the category, value and series axis ids.
					ImportAxId(reader, ref _catAxId, ref _valAxId, ref _axId3);
					break;
				default:
					base.ImportNode(reader, packagePart, context, chartObject);
					break;
			}
		}

		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId,
			string prefix = "c")
		{
			ExportCore(writer, packagePart, context, parent, ref rImageId, "line3DChart", prefix);
		}

		private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context,
			GraphicFrame parent, ref int rImageId,
			string prefix = "c")
		{
			base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
			// Gap depth is written only when it was set explicitly, while the series axis id is
			// always written.
			if (_gapDepth != int.MinValue)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "gapDepth", _gapDepth, prefix);
			}

			OpenXmlHelper.WritePropertyWithVal(writer, "axId", _axId3, prefix);
		}

		internal override ChartType GetChartType(ChartObject chartObject, Series series)
		{
			return ChartType.Line3D;
		}

		private protected override Chart<LineSeries> CreateInstance()
		{
			return new Line3DChart();
		}

		internal override Chart Clone(ChartObject chartObject, bool includeSeries)
		{
			var result = (Line3DChart)base.Clone(chartObject, includeSeries);
			result._axId3 = _axId3;
			result._gapDepth = _gapDepth;
			return result;
		}

		/// <summary>
		/// Always returns false, whatever series is passed in.
		/// </summary>
		internal override bool PickUpSmooth(Series sourceSeries)
		{
			return false;
		}
	}
}
