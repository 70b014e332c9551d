/*
 * Draws area charts. The 2D renderer copies the fill path into an array and finds its Y range in
 * the shared minY/maxY fields. It fits the series backdrop to the path's bounding box, fills the
 * polygon, and then strokes the border. The 3D subclass trims duplicate end points and builds a
 * ribbon from the rest. It draws the ribbon first, then the 2D fill through the base method, then
 * up to four side faces. Which side faces are drawn, and in what order, depends on which axis
 * directions face the observer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// Area plot: points joined with a straight line and filled.
	internal class DefaultAreaDataRenderer : LineSeries2
	{
		#region Legend.

		// Creates legend items - area marker and text.
		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			// The legend shows the area marker next to the series text.
			return CreateSeriesLegendItems(seriesView, (GrapeCity.QuaveRen.Rendering.Components.Chart.Items.StdLegendMarkers.Area));
		}

		#endregion

		/// <summary>
		/// The Y range starts inverted at float.MaxValue/-MaxValue so the first point always
		/// narrows it; it is reset to that state at the start of each fill.
		/// </summary>
		protected float minY = (float)3.4028234663852886E+38D;
		protected float maxY = (float)-3.4028234663852886E+38D;

		// fillPath is a set of scatter points.
		protected override void DrawFill(ProjectedDeviceBase device, List<PointF> fillPath, SeriesView2 sv)
		{
			// Nothing is drawn unless the style is a ShapeSeriesStyle with a backdrop.
			var seriesStyle = sv.Style as ShapeSeriesStyle;
			if (seriesStyle != null)
			{
				var bsd = seriesStyle.Backdrop;
				if (bsd != null)
				{
					// Fill fill path using the series backdrop.
					var pntPoints = new PointF[fillPath.Count];
					minY = (float)3.4028234663852886E+38D;
					maxY = (float)-3.4028234663852886E+38D;
					// The loop walks backwards while tracking the Y range; for example, points
					// (0,5), (10,2), (20,8) leave minY 2 and maxY 8.
					for (int n = fillPath.Count; --n >= 0; )
					{
						pntPoints[n] = fillPath[n];
						minY = Math.Min(minY, pntPoints[n].Y);
						maxY = Math.Max(maxY, pntPoints[n].Y);
					}
					// The width is the last X minus the first X, so the example above gives rc (0,
					// 2, 20, 6). The path must hold at least one point for index 0 to exist.
					var rc = new RectangleF(pntPoints[0].X,
											minY,
											pntPoints[fillPath.Count - 1].X - pntPoints[0].X,
											maxY - minY);
					var gb = bsd.GraphicsBackdrop;
					if (gb != null)
					{
						gb.IsLocked = true;
						gb.FitToRectangle(rc);
						// The backdrop is fitted to rc, the bounding box of the points, before the
						// polygon is filled.
						device.FillPolygonStyled(gb, pntPoints);
					}

					// The border is stroked after the fill and closed back to the first point, so
					// it lies on top of the fill.
					var line = seriesStyle.BorderLine;
					// Draw border if it exists.
					if (line != null)
						device.StrokePolyline(line, pntPoints, true);
				}
			}
		}
	}

	// Straight line-filled points joined with a straight line.
	internal class DefaultArea3DDataRenderer : DefaultAreaDataRenderer
	{
		public DefaultArea3DDataRenderer()
		{
			DrawBackToFront = true;
		}

		// fillPath is a set of scatter points.
		protected override void DrawFill(ProjectedDeviceBase device, List<PointF> fillPath, SeriesView2 sv)
		{
			// This variant takes its width, thickness and backdrops from an ErrorBarStyle; any
			// other style draws nothing.
			var s = sv.Style as ErrorBarStyle;

			if (s == null)
				return;

			// Draw straight line across by X-axis.
			if (fillPath.Count < 2)
				return;

			// Skip duplicated end points.
			int nn = fillPath.Count;
			int first = 0;
			// For example, X values 0,0,10,20,20 drop the last point (nn 4) and then the first (nn
			// 3, first 1), so pts gets X 0,10,20.
			if (fillPath[nn - 1].X == fillPath[nn - 2].X)
				--nn;
			if (fillPath[0].X == fillPath[1].X)
			{
				--nn;
				first = 1;
			}
			if (nn < 2)
				return;
			var pts = new PointF[nn];
			for (int n = 0; n < nn; n++)
				pts[n] = fillPath[n + first];

			// Get fill.
			Backdrop2 gb = null;
			// LineBackdrop takes precedence over Backdrop; gb stays null when both are missing.
			if (s.LineBackdrop != null)
				gb = s.LineBackdrop.GraphicsBackdrop;
			else if (s.Backdrop != null)
				gb = s.Backdrop.GraphicsBackdrop;
			var line = new Ribbon3D(s.Line, gb, BarWidth * s.Width, s.Thickness, pts);
			line.Thickness = s.Thickness;
			line.Width = BarWidth * s.Width;
			// Clearing an invisible line means the ribbon at n 1 is drawn only when a visible line
			// or a fill remains.
			if (GeometryUtils.LineIsNullOrInvisible(line.LineStyle))
				line.LineStyle = null;

			// Draw the ribbon and its side faces.
			for (int n = -1; n < 4; n++)
			{
				// n -1 and 3 are the horizontal faces, n 0 and 2 the vertical end faces, and n 1
				// the ribbon plus the flat area. The loop order sets the paint order.
				if (n == 1)
				{
					if (line.LineStyle != null || line.FillStyle != null)
						device.Draw(line);
					// The flat area polygon is drawn from the untrimmed fillPath.
					base.DrawFill(device, fillPath, sv);
					continue;
				}
				if (n == 0 || n == 2)
				{
					var p0 = fillPath[0];
					bool isPosXOriented = !device.IsVectorOrientedToObserver(Vector3d.OrtX);
					// For n 0 and n 2, the two ends of pts are taken in opposite order. The order
					// flips with whether +X faces the observer, so the end face drawn before the
					// ribbon changes with the view.
					var end = pts[isPosXOriented ? n == 0 ? nn - 1 : 0 : n == 0 ? 0 : nn - 1];
					// An end level with the first point gives a zero-height face, so it is
					// skipped.
					if (end.Y == p0.Y)
						continue;
					DrawVerticalEdge(device, s, p0, end);
					continue;
				}
				if (n == 3 || n == -1)
				{
					// Face -1 is drawn before the ribbon only when +Y faces the observer, and face
					// 3 after it only when -Y does.
					if (n == 3 && !device.IsVectorOrientedToObserver(-Vector3d.OrtY)
						|| n == -1 && !device.IsVectorOrientedToObserver(Vector3d.OrtY))
						continue;
					var p0 = fillPath[0];
					var p1 = pts[nn - 1];
					// A zero-width span has no face to draw.
					if (p0.X == p1.X)
						continue;
					DrawHorizontalEdge(device, s, p0, p1);
					continue;
				}
			}
		}

		protected void SetSeriesPlane(ProjectedDeviceBase device, ChartLayer2 chartLayer, SeriesView2 sv, int seriesNo)
		{
			var seriesStyle = sv.Style as ErrorBarStyle;

			// Change current plane to plane XOY shifted by the series width.
			if (seriesStyle != null)
				device.SetPlane(device.PlaneOrigin + new Vector3d(0, 0, BarWidth * seriesStyle.Width), Vector3d.OrtX, Vector3d.OrtY);
		}

		protected void DrawSeriesMarkers(ProjectedDeviceBase device, ChartLayer2 chartLayer, SeriesView2 sv, int seriesNo)
		{
			Layer.MarkerData.DrawMarkers(device, sv, seriesNo, null);
		}

		protected override float GetBarWidth(SeriesView2 sv)
		{
			// For an ErrorBarStyle, the bar width is the style's own Width.
			var seriesStyle = sv.Style as ErrorBarStyle;
			if (seriesStyle != null)
				return seriesStyle.Width;
			else
				return base.GetBarWidth(sv);
		}

		// Draws vertical line which is horizontally oriented.
		private void DrawVerticalEdge(ProjectedDeviceBase device, ErrorBarStyle seriesStyle, PointF zeroPoint, PointF endingPoint)
		{
			using (new ProjectedDeviceBase.StateScope(device))
			{
				// With the origin at (end X, zero Y) and axes -Z and Y, rc's width runs along
				// depth and its height along Y.
				bool isPlaneValid = device.SetPlane(device.PlaneOrigin + new Vector3d(endingPoint.X, zeroPoint.Y, 0),
													-Vector3d.OrtZ,
													Vector3d.OrtY);

				{
					const float left = 0;
					const float top = 0;
					float shapeWidth = BarWidth*seriesStyle.Width;
					// The height is negative when the end lies below the zero point; for example,
					// 30 - 50 gives -20.
					float shapeHeight = endingPoint.Y - zeroPoint.Y;
					var rc = new RectangleF(left, top, shapeWidth, shapeHeight);

					// Create gradient.
					var backdrop = new Backdrop2();
					// Backdrop is preferred over LineBackdrop here, the reverse of the ribbon's
					// choice.
					backdrop.CopyFrom(seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop.GraphicsBackdrop);
					// A left-right gradient becomes a solid fill of its second color. Any other
					// backdrop is fitted to rc.
					if (backdrop.EffectiveStyle == BackdropStyle.Gradient &&
						backdrop.Gradient == GradientType.LeftRight)
						backdrop = new Backdrop2(backdrop.Color2);
					else
						backdrop.FitToRectangle(rc);

					var pathShape = new RectangleShape2(seriesStyle.Line, backdrop, rc);
					device.Draw(pathShape);
				}
			}
		}

		// Draws horizontal line which is vertically oriented.
		private void DrawHorizontalEdge(ProjectedDeviceBase device, ErrorBarStyle seriesStyle, PointF p1, PointF p2)
		{
			using (new ProjectedDeviceBase.StateScope(device))
			{
				// The axes X and -Z place the face along X and across the series depth.
				bool isPlaneValid = device.SetPlane(device.PlaneOrigin + new Vector3d(p1.X, 0, 0),
													Vector3d.OrtX,
													-Vector3d.OrtZ);

				{
					// rc uses the absolute span for fitting, while the drawn rectangle uses the
					// signed p2.X - p1.X.
					var rc = new RectangleF(0, 0, Math.Abs(p2.X - p1.X), BarWidth*seriesStyle.Width);
					var backdrop = new Backdrop2();
					backdrop.CopyFrom(seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop.GraphicsBackdrop);

					// Create gradient.
					if (backdrop.EffectiveStyle == BackdropStyle.Gradient &&
						backdrop.Gradient == GradientType.LeftRight)
						backdrop = new Backdrop2(backdrop.Color2);
					else
						backdrop.FitToRectangle(rc);

					var pathShape = new RectangleShape2(seriesStyle.Line, backdrop, 0, 0, p2.X - p1.X, BarWidth*seriesStyle.Width);
					device.Draw(pathShape);
				}
			}
		}

		#region Legend.

		// Creates legend items - area marker and text.
		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return CreateSeriesLegendItems(seriesView, StdLegendMarkers.Area);
		}

		#endregion
	}
}
