/*
 * Extends the flat pie chart so that it reports itself as 3D, is written as "pie3DChart", and
 * keeps its first-slice angle in the View3D rotation. During painting, the inherited PaintCore
 * calls CreateDataPointShape and SetBoundsDataPointShape, which store each slice's mirrored
 * angles, height scale, radius and centre. Paint then runs the flat pie painting and moves its
 * series and label layers into a new Pie3DChartShape. GetUnionBoundary reads the stored radius and
 * centre to find how far exploded slices reach. Paint uses that boundary to shift and scale every
 * slice and label back into the unit square.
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
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class Pie3DChart : PieChart
	{
		/// <summary>
		/// Returning true makes PaintCore skip the slice adjustment values, and it passes false as
		/// the last LayoutPie argument for labels.
		/// </summary>
		internal override bool Is3D => true;

		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			ExportCore(writer, packagePart, context, parent, ref rImageId, "pie3DChart", prefix);
		}
		/// <summary>
		/// Calls ExportNodeCore directly, so unlike PieChart.ExportNode no firstSliceAng element is
		/// written; the angle is held in View3D._rotY instead.
		/// </summary>
		private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			ExportNodeCore(writer, packagePart, context, parent, ref rImageId, prefix);
		}

		private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
		{
			// The base here is PieChart, so a firstSliceAng node still sets _firstSliceAng.
			base.ImportNode(reader, packagePart, context, chartObject);
		}

		internal override double GetDepthSize(ChartPaintingContext context, Rectangle plotAreaRect)
		{
			// Depth is the shorter side of the context's plot area; for example, a 300 by 200 area
			// gives 200.
			return Math.Min(context.PlotAreaRect.Height, context.PlotAreaRect.Width);
		}

		/// <summary>
		/// The flat result's children are re-parented under the 3D shape, which has unit bounds,
		/// the height scale and the depth. Exploded slices can reach outside the unit square, so
		/// each slice offset and label position is shifted by the union boundary's origin and
		/// multiplied by its inverse size.
		/// </summary>
		internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingSurface)
		{
			ChartObject co = context.ChartObject;
			var e = base.Paint(context, drawingSurface);

			var s = new Pie3DChartShape(co, new ShapeProperties(false), AutoShapeType.Custom);
			s.BoundsCore = Rectangle.UnitSquare;
			PlotAreaShape plotAreaShape = context.ChartShape.PlotAreaShape;
			double depth = GetDepthSize(context, context.PlotAreaRect);
			int count = e.ChildCount;
			View3D view3D = co.View3D;
			// Auto scaling gives 1; otherwise the percent is turned into a factor, for example 150
			// gives 1.5.
			double hScale = view3D._autoScaling ? 1.0 : view3D._hPercent / 100.0;
			s._hScale = hScale;
			s._depth = depth;
			SeriesShape seriesShape = e.PickUpChartElementShape(ChartElement.Series, false) as SeriesShape;
			double invW = 1.0;
			double invH = 1.0;
			Rectangle unionBoundary = Rectangle.UnitSquare;
			// Without a series shape, both inverse factors stay at 1 and the rescaling loops below
			// are skipped.
			if (seriesShape != null)
			{
				unionBoundary = GetUnionBoundary(seriesShape);
				invW = 1.0 / unionBoundary.Width;
				invH = 1.0 / unionBoundary.Height;
			}

			//; 全てのデータポイントシェイプのオフセットと大きさを外接矩形の大きさに受けて修正する。
			for (int i = 0; i < count; i++)
			{
				var cs = e._childShapes[i] as ChartElementShape;
				if (cs == null)
				{
					continue;
				}
				switch (cs.ChartElement)
				{
					case ChartElement.DataLabel:
						var l = (DataLabelLayerShape)cs;
						int childCount = l.ChildCount;
						// Only label positions are remapped; their size is kept. For example, with
						// a union from -0.1 to 1.1 (width 1.2), a label at x 0.5 becomes (0.5 +
						// 0.1) / 1.2 = 0.5.
						if (invW != 1.0 || invH != 1.0)
						{
							for (int j = 0; j < childCount; j++)
							{
								var shape = l.GetChildShape(j);
								var r = shape.BoundsCore;
								r.Offset(-unionBoundary.X, -unionBoundary.Y);
								double x = r.X * invW;
								double y = r.Y * invH;
								shape.BoundsCore = new Rectangle(new Point(x, y), r.Size);
							}
						}
						if (s.DataLabelLayerShape == null)
						{
							s.DataLabelLayerShape = new List<DataLabelLayerShape>();
						}
						s.DataLabelLayerShape.Add(l);
						break;
					case ChartElement.Series:
						int dpCount = cs.ChildCount;
						if (invW != 1.0 || invH != 1.0)
						{
							for (int j = 0; j < dpCount; j++)
							{
								var dps = cs._childShapes[j] as ChartElementShape;
								if (dps.ChartElement == ChartElement.DataPoint)
								{
									// The slice's stored _offset is used as its origin rather than
									// its bounds, and unlike labels its size is scaled too.
									var dp = (Pie3DDataPointShape)dps;
									Point p = dp._offset;
									p.Offset(-unionBoundary.X, -unionBoundary.Y);
									Rectangle r = new Rectangle(p, dp.BoundsCore.Size);
									r.Scale(invW, invH);
									dp.SetBoundsCore(r);
								}
							}
						}
						// Only label layers and series shapes are carried over; children of any
						// other element kind are left out of the 3D shape.
						s.AddChild(cs, -1);
						break;
				}
			}
			return s;
		}

		/// <summary>
		/// For each data point, the distance from (0.5, 0.5) to its centre plus its radius is its
		/// farthest reach, never less than 0.5, so the result is at least the unit square. For
		/// example, centre (0.6, 0.5) and radius 0.45 give r = 0.55 and a square from -0.05 to
		/// 1.05.
		/// </summary>
		private Rectangle GetUnionBoundary(SeriesShape pieSeriesShape)
		{
			int chartElementShapeCount = pieSeriesShape.ChildCount;

			var boundary = Rectangle.UnitSquare;
			for (int j = 0; j < chartElementShapeCount; j++)
			{
				var cse = pieSeriesShape._childShapes[j] as ChartElementShape;
				switch (cse.ChartElement)
				{
					case ChartElement.DataPoint:
						var shape = (Pie3DDataPointShape)cse;
						double d = GeometryHelper.Distance(.5, .5, shape._center.X, shape._center.Y);
						double r = Math.Max(.5, d + shape._radius);
						var rect = new Rectangle(.5 - r, .5 - r, .5 + r, .5 + r);
						boundary.Union(rect);
						break;
				}
			}
			return boundary;
		}

		internal override PieDataPointShape CreateDataPointShape(ChartPaintingContext context, ShapeProperties spPr, bool isZeroValue, AutoShapeType pieShapeType, int chartIndex, int seriesIndex, int dataPointIndex, double startAngle, double endAngle)
		{
			// Angles are stored mirrored as 360 minus the angle; for example, start 90 and end 180
			// become 270 and 180. The height scale follows the same rule as Paint's hScale.
			Pie3DDataPointShape shape = new Pie3DDataPointShape(spPr, AutoShapeType.Unspecified, chartIndex, seriesIndex, dataPointIndex);
			shape._startAngle = 360 - startAngle;
			shape._endAngle = 360 - endAngle;
			View3D view3D = context.ChartObject.View3D;
			double heightScale = view3D._autoScaling ? 1.0 : view3D._hPercent / 100.0;
			shape._heightScale = heightScale;
			return shape;
		}

		internal override ChartType GetChartType(ChartObject? chartObject, Series? series)
		{
			// A null series, or one with zero explosion, counts as an unexploded 3D pie.
			if (series == null || ((PieSeries)series).Explosion == 0)
			{
				return ChartType.Pie3D;
			}

			return ChartType.Pie3DExploded;
		}

		internal override void SetBoundsDataPointShape(PieDataPointShape pieShape, bool isBlockArc, double radius, double centerRadians, double dataPointExplosion, double arcSize, out Point center)
		{
			// The radius received here is PaintCore's seriesInternalRatio (0.5 with no explosion).
			// It is kept with the centre on the 3D slice for GetUnionBoundary.
			center = GetCenterPoint(radius, centerRadians, dataPointExplosion);
			SetBoundsPieDataPointShape(pieShape, center, radius, centerRadians, dataPointExplosion);
			var s = pieShape as Pie3DDataPointShape;
			s._radius = radius;
			s._center = center;
		}

		private protected override Chart<PieSeries> CreateInstance()
		{
			return new Pie3DChart();
		}

		internal override int GetFirstSliceAngle(ChartObject chartObject)
		{
			// Uses View3D._rotY when both the chart object and its View3D exist; otherwise it
			// falls back to the stored _firstSliceAng.
			if (chartObject != null)
			{
				var view3D = chartObject.View3D;
				if (view3D != null)
				{
					return view3D._rotY;
				}
			}
			return base.GetFirstSliceAngle(chartObject);
		}

		internal override void SetFirstSliceAngle(ChartObject chartObject, int value)
		{
			// Writes both the field and View3D._rotY, so the getter gives the same value whichever
			// path it takes.
			base.SetFirstSliceAngle(chartObject, value);
			chartObject.View3D._rotY = value;
		}

		protected override int PaintingFirstSliceAngle
		{
			// Fixed at 0, so PaintCore's start angle is always -90, wrapped to 270, whatever _rotY
			// holds.
			get { return 0; }
		}

		internal override bool RightAngleAxesAvailable => false;

		internal override bool InitializeView3D(ChartObject chartObject, ChartType oldChartType, ChartType chartType)
		{
			base.InitializeView3D(chartObject, oldChartType, chartType);
			// The base initialisation still runs, but this override always reports false.
			return false;
		}

		/// <summary>
		/// 3D円グラフのデータラベル位置の書き出しをサポートする。
		/// </summary>
		internal override bool SupportExportDataLabelPosition()
		{
			return true;
		}
	}
}
