/*
 * Builds the 3D geometry for a line chart whose leading children are Line3DSeriesShape objects.
 * Build3DShape draws the background, copies each data point's 3D geometry and lays out data
 * labels. It then appends one LineChartGeometryShape per drop line, lifting each 2D point to its
 * series' depth through GetLocation3D. Reset strips everything after the leading series children,
 * so drop lines from an earlier build do not pile up.
 */
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	internal class Line3DChartShape : Base3DChartShape
	{
		/// <summary>
		/// Passed to every data point's Build3DShape.
		/// </summary>
		internal bool _fillable;

		internal List<HiLowDropLinesShape> ListDroplineShapes { get; set; }

		internal Line3DChartShape(ChartObject chartObject, ShapeProperties shapeProperties, AutoShapeType type, bool fillable)
			: base(chartObject, shapeProperties, type)
		{
			_fillable = fillable;
		}

		internal override LightRigType PreferLightRigType
		{
			get
			{
				return LightRigType.TwoPoint;
			}
		}

		internal override LightRigDirection PreferLightRigDirection
		{
			get
			{
				return LightRigDirection.Bottom;
			}
		}

		protected internal override bool ContainsAxisAndWalls
		{
			get
			{
				return true;
			}
		}

		internal override bool ApplyRightAngleAxes => true;

		/// <summary>
		/// Drop lines are added last, after the series children, and Reset relies on that
		/// placement.
		/// </summary>
		protected internal override void Build3DShape(ChartPaintingContext context, IDrawingContext drawingContext, Shape threeDWorldShape, double depth, Rectangle plotAreaRect)
		{
			BuildBackground(context, threeDWorldShape, depth, true);
			this.Build3DGeometry(context, plotAreaRect);
			if (DataLabelLayerShape != null)
			{
				Bar3DChartShape.LayoutDataLabels(context, drawingContext, this, plotAreaRect);
			}
			if (ListDroplineShapes == null)
			{
				return;
			}
			foreach (HiLowDropLinesShape listDroplineShape in ListDroplineShapes)
			{
				Rectangle rectangle = context.PlotAreaRect;
				// Zeroing the location keeps only the plot area size, so each drop line's relative
				// bounds resolve in plot-local coordinates.
				rectangle.Location = default(Point);
				Rectangle rectangle2 = rectangle.ApplyRelative(listDroplineShape.BoundsCore);
				Point[] points = listDroplineShape.GetPoints(rectangle2);
				LineChartGeometryShape lineChartGeometryShape = new LineChartGeometryShape(listDroplineShape.ShapeProperties, AutoShapeType.Custom, listDroplineShape.ChartIndex, listDroplineShape.SeriesIndex, ChartElement.DropLine);
				// Without points the drop-line shape is still added, but with no 3D positions.
				if (points != null)
				{
					lineChartGeometryShape.Geometry3DPositions = new List<Point3D>();
					for (int i = 0; i < points.Length; i++)
					{
						Point3D location3D = GetLocation3D(points[i], listDroplineShape.SeriesIndex);
						lineChartGeometryShape.Geometry3DPositions.Add(location3D);
					}
				}
				lineChartGeometryShape.Selectable = true;
				AddChild(lineChartGeometryShape, -1);
			}
		}

		internal override void Reset(PlotAreaShape plotAreaShape)
		{
			base.Reset(plotAreaShape);
			if (ListDroplineShapes != null)
			{
				// Finds the first child that is not a series and removes it and every later one.
				// For Series, Series, DropLine, DropLine, num is 2 and two children go; with only
				// series, num stays at ChildCount and nothing is removed.
				int num = ChildCount;
				for (int i = 0; i < ChildCount; i++)
				{
					ChartElementShape chartElementShape = _childShapes._innerArray[i] as ChartElementShape;
					if (chartElementShape.ChartElement != ChartElement.Series)
					{
						num = i;
						break;
					}
				}
				_childShapes.RemoveRange(num, ChildCount - num);
			}
		}

		protected override Point3D GetLeaderLinePoints(Rectangle plotAreaRect, Point startPoint, int seriesIndex, int dataPointIndex)
		{
			return GetLocation3D(startPoint, seriesIndex);
		}

		internal override Point3D GetLabelPosition(Rectangle plotAreaRect, Rectangle labelBound, DataLabelShape datalabelShape)
		{
			Point3D result = GetLocation3D(labelBound.Location, datalabelShape.SeriesIndex);
			DataLabelPosition dataLabelPosition = datalabelShape.DataLabelPosition;
			// Centre labels move from the top-left corner to the label's middle: a 40×10 label at
			// (100, 50) ends at (120, 55), with the series depth as z.
			if (dataLabelPosition == DataLabelPosition.Center)
			{
				result.X += labelBound.Width / 2.0;
				result.Y += labelBound.Height / 2.0;
			}
			return result;
		}

		/// <summary>
		/// Depth comes from the first series child with a matching SeriesIndex; with no match z
		/// stays 0.
		/// </summary>
		private Point3D GetLocation3D(Point point, int seriesIndex)
		{
			double z = 0.0;
			for (int i = 0; i < ChildCount; i++)
			{
				if (GetChildShape(i) is Line3DSeriesShape line3DSeriesShape && line3DSeriesShape.SeriesIndex == seriesIndex)
				{
					z = line3DSeriesShape.ZPosition;
					break;
				}
			}
			return new Point3D(point.X, point.Y, z);
		}

		protected internal override ThreeDGeometryShape Build3DGeometry(ChartPaintingContext context, Rectangle plotAreaRect)
		{
			Rectangle singleRect = context.PlotAreaRect.ApplyRelative(BoundsCore);
			singleRect.Location = default(Point);
			ThreeDGeometryShape threeDGeometryShape = new ThreeDGeometryShape();
			int childCount = ChildCount;
			double num = 0.0;
			double num2 = 0.0;
			for (int i = 0; i < childCount; i++)
			{
				Line3DSeriesShape line3DSeriesShape = _childShapes._innerArray[i] as Line3DSeriesShape;
				int childCount2 = line3DSeriesShape.ChildCount;
				// singleRect is never reset, so widening accumulates: two series with LeftOverlap
				// move left by 0.01, then by 0.02, 0.03 in total.
				if (line3DSeriesShape.LeftOverlap)
				{
					num += 0.01;
					singleRect.left -= num;
				}
				if (line3DSeriesShape.RightOverlap)
				{
					num2 += 0.01;
					singleRect.right += num2;
				}
				for (int j = 0; j < childCount2; j++)
				{
					if (!(line3DSeriesShape.GetChildShape(j) is Line3DDataPointShape line3DDataPointShape))
					{
						continue;
					}
					// A data point builds its 3D shape only once; later passes reuse its first
					// child.
					if (line3DDataPointShape.ChildCount == 0)
					{
						Rectangle rectangle = singleRect.ApplyRelative(line3DDataPointShape.BoundsCore);
						line3DDataPointShape.Build3DShape(new Rectangle(default(Point), rectangle.Size), rectangle.Location, _fillable);
					}
					if (line3DDataPointShape.ChildCount != 0)
					{
						ThreeDGeometryShape threeDGeometryShape2 = line3DDataPointShape.GetChildShape(0) as ThreeDGeometryShape;
						ThreeDGeometryShape threeDGeometryShape3 = new ThreeDGeometryShape();
						// Positions are copied into a new list, so the combined shape does not
						// share the data point's list.
						threeDGeometryShape3.Geometry3DPositions = new List<Point3D>(threeDGeometryShape2.Geometry3DPositions);
						threeDGeometryShape.AddChild(threeDGeometryShape3, -1);
					}
				}
			}
			return threeDGeometryShape;
		}
	}
}
