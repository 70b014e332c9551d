/*
 * Renders Bezier and XY line series. Bezier3D and BezierLine draw a series' already positioned
 * points as a 3D ribbon or a flat curve. They compute a value range by fitting a GraphicsPath
 * curve through the non-empty values and reading its vertical bounds, so the range can go past the
 * raw values. LineXY plots X/Y pairs taken from the first two data sets of each visible series
 * view. It breaks the line at any null X or Y, records each point's position, and draws link
 * markers after all series. BezierXY and BezierXY3D only replace the shape-creation and
 * segment-drawing hooks. The axis fields are set only while Draw runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Summary description for Bezier.
	/// </summary>
	/// <exclude/>
	internal sealed class Bezier3D : PlotBase, ICalculateValuesRange
	{
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
		}

         /// <exclude/>
		protected override void drawLine(DrawingDevice device, List<PointF> fillPath,
			SeriesView sv)
		{
			var seriesStyle = sv.Style as SeriesStyleBezier3D;
			if(seriesStyle == null)
				return;

			if(fillPath.Count < 2)
				return;

			// Bezier3D supports ony 2 points with the same X value as "perpendicular segment".
			int countPoints = fillPath.Count;
			int ofs = 0;
			// A vertical first or last pair is dropped by shortening the count and, at the start,
			// skipping index 0. For example, 5 points where points 0 and 1 share an X and points 3
			// and 4 share an X give count 3 and offset 1, which copies points 1 to 3.
			if( fillPath[countPoints - 1].X == fillPath[countPoints - 2].X )
				countPoints--;
			if( fillPath[0].X == fillPath[1].X )
			{
				countPoints--;
				ofs = 1;
			}
			if(countPoints < 2)
				return;

			var points2d = new PointF[countPoints];
			for(int idx = 0; idx < countPoints; idx++)
				points2d[idx] = fillPath[idx + ofs];

			// Get backdrop.
			Backdrop backdrop = null;
			// The line backdrop takes precedence over the general series backdrop.
			if(seriesStyle.LineBackdrop != null)
				backdrop = seriesStyle.LineBackdrop.GraphicsBackdrop;
			else if(seriesStyle.Backdrop != null)
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
				
			var shape = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bezier3D(seriesStyle.Line, backdrop, ShrinkRatio * seriesStyle.Width,
				seriesStyle.Tension, points2d);

			// An invisible outline is cleared so only the fill is drawn. Nothing is drawn when
			// neither an outline nor a fill remains.
			if(GraphicUtils.LineIsNullOrInvisible(shape.LineStyle))
				shape.LineStyle = null;

			if(shape.LineStyle != null || shape.FillStyle != null)
				device.Draw(shape);
		}

		protected override float getWidth(SeriesView sv)
		{
			var seriesStyle = sv.Style as SeriesStyleArea3D;

			return seriesStyle != null ? seriesStyle.Width : base.getWidth(sv);
		}

		/// <exclude/>
		public void CalcMinMaxValue(ISeriesDataProvider dataProvider, out double minValue, out double maxValue)
		{
			// Uses the point index as X and the value as Y, skipping empty items while keeping the
			// indexes of the others. The curve is added only with at least two points. Top and
			// Bottom are ordered with Min and Max because the path's Y grows downward.
			using(var gpath = new GraphicsPath())
			{
				var points = new PointF[dataProvider.Count];
				int countPoints = 0;
				for(int idx = 0; idx < points.Length; idx++)
				{
					if(dataProvider.IsEmpty(idx))
						continue;
					
					points[countPoints] = new PointF(idx, (float)dataProvider[idx]);
					countPoints++;
				}

				Array.Resize(ref points, countPoints);
				if(countPoints > 1)
					gpath.AddCurve(points, 0.5f);

				var bounds = gpath.GetBounds();

				minValue = Math.Min(bounds.Top, bounds.Bottom);
				maxValue = Math.Max(bounds.Top, bounds.Bottom);
			}
		}
	}

	/// <summary>
	/// Summary description for BezierLine.
	/// </summary>
	/// <exclude/>
	internal sealed class BezierLine : PlotBase, ICalculateValuesRange
	{
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
		}

         /// <exclude/>
		protected override void drawLine(DrawingDevice device, List<PointF> pointData,
			SeriesView sv)
		{
			// Draws nothing without a Bezier style that has a line, or with fewer than two points.
			// The style's tension sets how far the curve bends between points.
			var stl = sv.Style as SeriesStyleBezier;
			if(stl == null || stl.Line == null)
				return;

			if(pointData.Count < 2)
				return;
			var shape = new Curve(stl.Line, pointData.ToArray());
			shape.Tension = stl.Tension;
			if(shape.LineStyle == null)
				return;
			device.Draw(shape);
		}

        public override bool ClippingRequired => true;

	    /// <exclude/>
		public void CalcMinMaxValue(ISeriesDataProvider dataProvider, out double minValue, out double maxValue)
		{
			using(var gpath = new GraphicsPath())
			{
				var points = new PointF[dataProvider.Count];
				int countPoints = 0;
				for(int idx = 0; idx < points.Length; idx++)
				{
					if(dataProvider.IsEmpty(idx))
						continue;

					points[countPoints] = new PointF(idx, (float)dataProvider[idx]);
					countPoints++;
				}

				Array.Resize(ref points, countPoints);
				if(countPoints > 1)
					gpath.AddCurve(points, 0.5f);

				var bounds = gpath.GetBounds();

				minValue = Math.Min(bounds.Top, bounds.Bottom);
				maxValue = Math.Max(bounds.Top, bounds.Bottom);
			}
		}
	}

	/// <summary>
	/// Summary description for LineXY.
	/// </summary>
	/// <exclude/>
	internal class LineXY : Renderer
	{
		/// <exclude/>
		protected Axis axisX=null;
		/// <exclude/>
		protected Axis axisY=null;

		/// <exclude/>
      public override void Draw(DrawingDevice device)
		{
			axisX = Layer.AxisX;
			axisY = Layer.AxisY;

			int seriesViewNum = 0;
			int seriesNum = 0;
			// The first pass counts only visible views and takes the largest point count, to size
			// the marker storage. The second pass numbers visible views in the same way, so each
			// view's index fits that storage.
			foreach(SeriesView sv in Layer.SeriesViews)
			{
				if(!sv.Visible)
					continue;
				seriesNum = Math.Max(seriesNum, sv.Series.Count);
				seriesViewNum++;
			}

			// Init variables that are needed for drawing charm points
			// that are associated with a link
			initMarkerPositions(seriesViewNum, seriesNum);

			int seriesViewIdx = 0;
			foreach(SeriesView sv in Layer.SeriesViews)
			{
				if(!sv.Visible)
					continue;

				drawSeriesView(device, sv, seriesViewIdx++);
			}

			// Draw charm points that are associated with a link
			drawLayerMarkers(device, Layer);

			axisX = null;
			axisY = null;
		}

		/// <exclude/>
	    protected void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo)
		{
			int count = seriesView.Series.Count;

			// An empty series returns before the two-data-set check, so it never throws.
			if(count <= 0)
				return;

			// Need at least 2 series.
			if(seriesView.SeriesSet.Count < 2)
				throw new InvalidOperationException("You should specify at least two series in the series view for this chart type");

			SeriesDataProxy xData = seriesView.SeriesSet[0];
			SeriesDataProxy yData = seriesView.SeriesSet[1];
			var curPoints = new List<PointF>();

			Shape lineShape = GetLineGraphicsShape(seriesView.Style);

			for(int i = 0; i < count; i++)
			{
				// A null X or Y ends the current run. For example, with a null at index 2 of 5,
				// indexes 0 and 1 are drawn and then 3 and 4. A one-point run is passed on but
				// DrawLineSegment skips it. The same lineShape is reused for every run, with its
				// points replaced each time.
				if (xData.IsNull(i) || yData.IsNull(i))
				{
					if(curPoints.Count > 0)
					{
						using(new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device))
						{
							DrawLineSegment(device, lineShape, curPoints.ToArray());
						}
					}

					curPoints.Clear();
					continue;
				}

				// Marker positions are stored by raw point index i, including points after gaps.
				var pt = new PointF(
						axisX.ToWorldFromValue(xData[i]),
						axisY.ToWorldFromValue(yData[i])
					);

				// Save position for possible link point.
				putMarkerPosition(seriesNo, i, pt);

				curPoints.Add(pt);
			}


			if(curPoints.Count > 0)
			{
				using(new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device))
				{
					DrawLineSegment(device, lineShape, curPoints.ToArray());
				}
			}
		}

		protected virtual Shape GetLineGraphicsShape(SeriesStyleBase style)
		{
			SeriesStyle seriesStyle = style as SeriesStyle;
			var shape = new Polyline();
			if(seriesStyle != null)
				shape.LineStyle = seriesStyle.Line;

			return shape;
		}

		/// <summary>
		/// Draws only when there are at least two points and the shape has a line style.
		/// </summary>
		protected virtual void DrawLineSegment(DrawingDevice device, Shape lineShape, PointF[] points)
		{
			var shape = lineShape as Polyline;
			if(points.Length > 1 && shape.LineStyle != null)
			{
				shape.Points = points;
				device.Draw(shape);
			}
		}

		/// <exclude/>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			// The renderer uses two data sets: X at index 0, and Y at index 1, which also serves
			// as the value. Any other request gives -1.
			int index = -1;
			switch(idx)
			{
				case SeriesIndexes.Count:
					index = 2;
					break;
				case SeriesIndexes.Value:
					index = 1;
					break;
				case SeriesIndexes.XValue:
					index = 0;
					break;
				case SeriesIndexes.YValue:
					index = 1;
					break;
			}

			return index;
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			var li = new StdLegendItem(StdLegendMarkers.Line, seriesView, seriesView.LegendText);
			return new AbstractLegendItem[]{li};
		}

	    public override bool IsAxisRanged => false;
	}

	/// <summary>
	/// Summary description for BezierXY.
	/// </summary>
	/// <exclude/>
	internal sealed class BezierXY : LineXY
	{
		protected override Shape GetLineGraphicsShape(SeriesStyleBase style)
		{
			SeriesStyleBezier seriesStyle = style as SeriesStyleBezier;
			var shape = new Curve();
			if(seriesStyle != null)
			{
				shape.Tension = seriesStyle.Tension;
				shape.LineStyle = seriesStyle.Line;
			}

			return shape;
		}

		protected override void DrawLineSegment(DrawingDevice device, Shape lineShape, PointF[] points)
		{
			var shape = lineShape as Curve;
			if(points.Length > 1 && shape.LineStyle != null)
			{
				shape.Points = points;
				device.Draw(shape);
			}
		}
	}

	/// <summary>
	/// Summary description for BezierXY3D.
	/// </summary>
	/// <exclude/>
	internal sealed class BezierXY3D : LineXY
	{
		protected override Shape GetLineGraphicsShape(SeriesStyleBase style)
		{
			var seriesStyle = style as SeriesStyleBezier3D;
			// The ribbon width is capped by the layer's Z depth times its scale factor. For
			// example, Width 30 with depth 20 and factor 1 gives 20. A style that is not Bezier3D
			// gives a null shape, which DrawLineSegment skips.
			float width = seriesStyle != null ? Math.Min(seriesStyle.Width, Layer._zDepth * Layer._zScaleFactor) : 0f;
			Shape shape = null;
			if(seriesStyle != null)
				shape = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bezier3D(seriesStyle.Line, seriesStyle.Backdrop?.GraphicsBackdrop,
					width, seriesStyle.Tension, null);

			return shape;
		}

		protected override void DrawLineSegment(DrawingDevice device, Shape lineShape, PointF[] points)
		{
			var shape = lineShape as GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bezier3D;
			if(shape != null && points.Length > 1)
			{
				shape.PointData = points;
				device.Draw(shape);
			}
		}
	}
}
