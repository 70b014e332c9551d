/*
 * Turns each funnel data segment into a 3D shape and orders those shapes for drawing.
 * CreateSegment wraps a segment's bounds and width factors in a FunnelSlice and gives it the
 * point's fill and border. ArrangeSegments sorts the shape list so slices whose centers are
 * farther from the observer along Y come first. At render time each FunnelSlice chooses a tapered,
 * straight or neck shape by where the neck level (funnelTop plus NeckHeight) falls against its
 * bounds. It builds that shape as a pyramid, cone or FunnelNeck according to the base style and
 * draws it on a plane moved to the slice's center line.
 */
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	///  Represents a funnel chart plug-in for QuaveRen.
	/// </summary>
	internal class FunnelSeries : FunnelSeriesRenderer
	{
		/// <summary>
		/// Individual segment class.
		/// </summary>
		/// <remarks>
		/// Created segment objects are used to draw a single funnel segment.
		/// </remarks>
		private sealed class FunnelSlice : global::GrapeCity.QuaveRen.Core.Rendering.Charts.ChartShape
		{
			/// <summary>
			/// Every square-base slice is built as a pyramid with this many sides, and every slice
			/// shape gets the same fixed depth from SegmentDepth.
			/// </summary>
			private const int PyramidVertexCount = 4;
			private const float SegmentDepth = 1f;
			/// <summary>
			/// Gets a center point of a segment.
			/// </summary>
			public global::System.Drawing.PointF Center {
				// Fixed at construction from the bounds passed in; DepthComparer uses only its Y
				// value to order slices.
				get { return center; }
			}

			/// <summary>
			/// Gets the line style of a segment.
			/// </summary>
			public global::GrapeCity.QuaveRen.Core.Rendering.Charts.StrokeStyle LineStyle {
				get { return lineStyle; }
				set { lineStyle = value; }
			}

			/// <summary>
			/// Gets the fill style of a segment.
			/// </summary>
			public global::GrapeCity.QuaveRen.Core.Rendering.Charts.Backdrop2 FillStyle {
				// Like LineStyle, this is set by CreateSegment after construction and must be set
				// before drawing, because RenderTo passes it into whichever shape it builds.
				get { return fillStyle; }
				set { fillStyle = value; }
			}

			global::System.Drawing.PointF center;
			global::System.Drawing.RectangleF bounds;
			/// <summary>
			/// topFactor and bottomFactor are fractions of bounds.Width giving the slice's top and
			/// bottom widths; RenderTo multiplies them out to pixels.
			/// </summary>
			float topFactor;
			float bottomFactor;
			/// <summary>
			/// Stays SquareBase, and rotationAngle stays 0, when the series style is not a
			/// FunnelSeriesStyle.
			/// </summary>
			global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BaseStyle baseStyle = global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BaseStyle.SquareBase;
			/// <summary>
			/// Owning series, read at render time for funnelTop, NeckHeight and NeckWidth.
			/// </summary>
			FunnelSeries funnel;
			float rotationAngle;
			global::GrapeCity.QuaveRen.Core.Rendering.Charts.StrokeStyle lineStyle;
			global::GrapeCity.QuaveRen.Core.Rendering.Charts.Backdrop2 fillStyle;

			/// <summary>
			/// Takes base style and rotation from the series style once; fill and border are left
			/// unset here.
			/// </summary>
			public FunnelSlice(global::System.Drawing.RectangleF bounds, float topFactor, float bottomFactor, global::GrapeCity.QuaveRen.Core.Rendering.Charts.FunnelSeries funnel, int itemIndex, global::GrapeCity.QuaveRen.Core.Rendering.Charts.SeriesView2 sv) : base (itemIndex, sv.ControlMouseHandler) {
				this.bounds = bounds;
				this.topFactor = topFactor;
				this.bottomFactor = bottomFactor;
				this.funnel = funnel;
				center = new System.Drawing.PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
				var fsv = sv.Style as global::GrapeCity.QuaveRen.Core.Rendering.Charts.FunnelSeriesStyle;
				if (fsv != null) {
					baseStyle = fsv.BaseStyle;
					rotationAngle = fsv.RotationAngle;
				}
			}

			protected override void RenderTo(global::GrapeCity.QuaveRen.Core.Rendering.Charts.ProjectedDeviceBase device)
			{
				// Example: bounds.Width 100, topFactor 0.8 and bottomFactor 0.6 give widths of 80
				// and 60 pixels.
				var pixTopWidth = topFactor * bounds.Width;
				var pixBottomWidth = bottomFactor * bounds.Width;
				// A slice narrower than one pixel at both ends draws nothing.
				if (pixTopWidth < 1f && pixBottomWidth < 1f)
					return;
				// Absolute Y of the neck level, compared below against the slice's top and bottom
				// edges.
				var neckHeight = funnel.funnelTop + funnel.NeckHeight;
				var neckWidth = funnel.NeckWidth;
				// True when the slice is at least as wide at the top as at the bottom; in the
				// example 80 / 60 is at least 1, so vert is true. A zero bottom width with a
				// non-zero top divides to infinity, which also counts as vert.
				var vert = pixTopWidth / pixBottomWidth >= 1.0f;
				var planeOrigin = device.PlaneOrigin; // Current plane origin (initial)
				var planeAxisOx = device.PlaneAxisX; // Current plane Ox axis (initial)
				var planeAxisOy = device.PlaneAxisY; // Current plane Oy axis (initial)
				System.Drawing.RectangleF localBox;
				float vertRatio;
				// A slice widening downward uses a box as wide as its bottom, takes top over
				// bottom as the shape's top factor, and puts the origin at the top center of the
				// bounds.
				if (!vert) {
					localBox = new System.Drawing.RectangleF(-(pixBottomWidth / 2), 0, pixBottomWidth, bounds.Height);
					vertRatio = pixTopWidth / pixBottomWidth;
					planeOrigin += planeAxisOx * (bounds.X + bounds.Width / 2) + planeAxisOy * bounds.Y;
				}
				else {
					localBox = new System.Drawing.RectangleF(-(pixTopWidth / 2), 0, pixTopWidth, bounds.Height);
					vertRatio = pixBottomWidth / pixTopWidth;
					planeOrigin += planeAxisOx * (bounds.X + bounds.Width / 2) + planeAxisOy * (bounds.Y + bounds.Height);
				}
				ChartShape segment;
				// Example: bounds.Y 100 and height 50 with the neck level at 120 give a neck
				// segment with a local neck height of 20; a neck level of 100 or less gives a
				// tapered segment, and 150 or more a straight one.
				if (bounds.Y < neckHeight && neckHeight < bounds.Y + bounds.Height)
					segment = CreateNeckSegment(localBox, neckWidth, neckHeight - bounds.Y);
				else if (neckHeight <= bounds.Y)
					segment = CreateTaperedSegment(localBox, vertRatio);
				else
					segment = CreateStraightSegment(localBox, neckWidth);

				// The plane change is made inside a StateScope using block, so it is tied to
				// drawing this one segment.
				using (new ProjectedDeviceBase.StateScope(device)) {
					if (!vert) {
						device.SetPlane(planeOrigin, planeAxisOx, planeAxisOy);
					}
					else {
						device.SetPlane(planeOrigin, -planeAxisOx, -planeAxisOy);
					}
					device.Draw(segment);
				}
			}

			/// <summary>
			/// The width ratio becomes TopRadiusFactor, so 0.75 gives a top three quarters as wide
			/// as the local box; any base style other than SquareBase becomes a cone.
			/// </summary>
			private ChartShape CreateTaperedSegment(System.Drawing.RectangleF localBounds, float localFactor) {
				ChartShape segment;
				switch (baseStyle) {
					case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BaseStyle.SquareBase: {
						segment = new global::GrapeCity.QuaveRen.Core.Rendering.Charts.PyramidShape(LineStyle, FillStyle, localBounds) { TopRadiusFactor = localFactor, RotationAngle = rotationAngle, VertexCount = PyramidVertexCount, Depth = SegmentDepth };
						}
						break;
					default: {
						segment = new global::GrapeCity.QuaveRen.Core.Rendering.Charts.Cone3D2(LineStyle, FillStyle, localBounds) { TopRadiusFactor = localFactor, Depth = SegmentDepth };
						}
						break;
				}
				return segment;
			}

			/// <summary>
			/// A top factor of 1 gives a prism or cylinder of constant width over the whole slice.
			/// </summary>
			private ChartShape CreateStraightSegment(System.Drawing.RectangleF localBounds, float neckWidth) {
				ChartShape segment;
				switch (baseStyle) {
					case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BaseStyle.SquareBase: {
						segment = new global::GrapeCity.QuaveRen.Core.Rendering.Charts.PyramidShape(LineStyle, FillStyle, localBounds) { TopRadiusFactor = 1, RotationAngle = rotationAngle, VertexCount = PyramidVertexCount, Depth = SegmentDepth };
						}
						break;
					default: {
						segment = new global::GrapeCity.QuaveRen.Core.Rendering.Charts.Cone3D2(LineStyle, FillStyle, localBounds) { TopRadiusFactor = 1, Depth = SegmentDepth };
						}
						break;
				}
				return segment;
			}

			/// <summary>
			/// Square bases make the neck a pyramid whose top is neckWidth as a fraction of the box
			/// width; other styles use a FunnelNeck, or return null when the neck width or local
			/// height is not positive.
			/// </summary>
			private ChartShape CreateNeckSegment(System.Drawing.RectangleF localBounds, float neckWidth, float neckHeight) {
				ChartShape segment;
				switch (baseStyle) {
					case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BaseStyle.SquareBase: {
						segment = new global::GrapeCity.QuaveRen.Core.Rendering.Charts.PyramidShape(LineStyle, FillStyle, localBounds) { TopRadiusFactor = neckWidth / localBounds.Width, RotationAngle = rotationAngle, VertexCount = PyramidVertexCount, Depth = SegmentDepth };
						}
						break;
					default: {
						if (neckWidth > 0 && neckHeight > 0)
							segment = new FunnelNeck(LineStyle, FillStyle, localBounds, neckWidth, neckHeight);
						else
							segment = null;
						}
						break;
				}
				return segment;
			}

			/// <summary>
			/// Compares two items.
			/// </summary>
			internal sealed class DepthComparer : global::System.Collections.IComparer
			{
				/// <summary>
				/// Captured once when the comparer is created, so every comparison in one sort uses
				/// the same observer point.
				/// </summary>
				global::GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d observerPoint;
				public DepthComparer(global::GrapeCity.QuaveRen.Core.Rendering.Charts.ProjectedDeviceBase device)
				{
					observerPoint = device.GetObserverPoint();
				}
				/// <summary>
				/// Performs comparision between two objects.
				/// </summary>
				/// <param name="x">Left object.</param>
				/// <param name="y">Right object.</param>
				/// <returns>0 if objects are equals, -1 or 1 otherwise.</returns>
				public int Compare(object x, object y)
				{
					if (x == y)
						return 0;
					// Both arguments are cast to FunnelSlice, so any other object in the list
					// makes the cast throw.
					var xf = (global::GrapeCity.QuaveRen.Core.Rendering.Charts.FunnelSeries.FunnelSlice)x;
					var yf = (global::GrapeCity.QuaveRen.Core.Rendering.Charts.FunnelSeries.FunnelSlice)y;
					// A positive result means y is farther, so sorting puts farther slices first.
					// Example: with observer Y 0 and centers at 10 and 50, sign(50 - 10) = 1, so
					// the slice at 50 sorts ahead; equal distances compare as 0.
					var xDist = System.Math.Abs(observerPoint.Y - xf.Center.Y);
					return System.Math.Sign(System.Math.Abs(observerPoint.Y - yf.Center.Y) - xDist);
				}
			}
		}

		/// <summary>
		/// Performs actual shape creation for funnel faces.
		/// </summary>
		/// <param name="bounds">Segment bounding box.</param>
		/// <param name="topFactor">Left offset of segment.</param>
		/// <param name="bottomFactor">Right offset of segment.</param>
		/// <param name="itemIndex">Segment index.</param>
		/// <param name="sv">Series view with segments data.</param>
		/// <returns>Created segment object.</returns>
		protected override global::GrapeCity.QuaveRen.Core.Rendering.Charts.ChartShape CreateSegment(System.Drawing.RectangleF bounds, float topFactor, float bottomFactor, int itemIndex, global::GrapeCity.QuaveRen.Core.Rendering.Charts.SeriesView2 sv)
		{
			// Fill and border are looked up by point index and attached before the slice is
			// returned, since RenderTo hands them to the shape it builds.
			var segment = new global::GrapeCity.QuaveRen.Core.Rendering.Charts.FunnelSeries.FunnelSlice(bounds, topFactor, bottomFactor, this, itemIndex, sv);
			segment.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
			segment.LineStyle = sv.GetPointBorderStyle(itemIndex);
			return segment;
		}

		/// <summary>
		/// Sorts funnel segments by their distance from the observer.
		/// </summary>
		/// <param name="shapes">Shapes collection.</param>
		/// <param name="device">Current rendering device.</param>
		protected override void ArrangeSegments(global::System.Collections.ArrayList shapes, global::GrapeCity.QuaveRen.Core.Rendering.Charts.ProjectedDeviceBase device)
		{
			// The comparer reads the observer point from this device once, and the list is then
			// ordered farthest-first by the Y distance of slice centers.
			shapes.Sort(new FunnelSlice.DepthComparer(device));
		}

		/// <summary>
		/// Class representing a neck object.
		/// </summary>
		private sealed class FunnelNeck : global::GrapeCity.QuaveRen.Core.Rendering.Charts.ChartShape
		{
			/// <summary>
			/// bounds is the local box passed in by the slice; the constructor checks neckWidth and
			/// neckHeight against its size.
			/// </summary>
			global::System.Drawing.RectangleF bounds;
			float neckWidth;
			float neckHeight;
			global::GrapeCity.QuaveRen.Core.Rendering.Charts.StrokeStyle lineStyle;
			global::GrapeCity.QuaveRen.Core.Rendering.Charts.Backdrop2 fillStyle;

			public FunnelNeck(global::GrapeCity.QuaveRen.Core.Rendering.Charts.StrokeStyle lineStyle, global::GrapeCity.QuaveRen.Core.Rendering.Charts.Backdrop2 fillStyle, global::System.Drawing.RectangleF bounds, float neckWidth, float neckHeight)
			{
				// Values may exceed the box by at most 0.001 to allow for float rounding: with
				// bounds.Width 40, a neckWidth of 40.0005 passes while 40.01 or 0 throws
				// ArgumentException; neckHeight is checked the same way against bounds.Height.
				var floatingPointApproximation = 0.001f;
				if (neckWidth <= 0 || neckWidth - bounds.Width > floatingPointApproximation)
					throw new System.ArgumentException("Neck.ctor: neckWidth must be in a valid range!");
				if (neckHeight <= 0 || neckHeight - bounds.Height > floatingPointApproximation)
					throw new System.ArgumentException("Neck.ctor: neckHeight must be in a valid range!");
				this.lineStyle = lineStyle;
				this.fillStyle = fillStyle;
				this.bounds = bounds;
				this.neckWidth = neckWidth;
				this.neckHeight = neckHeight;
			}

			protected override void RenderTo(global::GrapeCity.QuaveRen.Core.Rendering.Charts.ProjectedDeviceBase device)
			{
				using (new ProjectedDeviceBase.StateScope(device)) {
					var observerToNeckHatVector = device.PlaneAxisX;
					var observerToNeckConeVector = device.PlaneAxisY;
					var observerToNeckBottomVector = -device.PlaneNormal;

					// Both rectangles are squares centered on the plane origin, one as wide as the
					// neck and one as wide as the box; the ratio of their widths is passed to the
					// upper side fill.
					System.Drawing.RectangleF neckConeDimensions = new global::System.Drawing.RectangleF(-neckWidth / 2, -neckWidth / 2, neckWidth, neckWidth);
					System.Drawing.RectangleF neckShapeDimensions = new global::System.Drawing.RectangleF(-bounds.Width / 2, -bounds.Width / 2, bounds.Width, bounds.Width);
					var neckCircleEclipseRatio = neckWidth / bounds.Width;
					var neckBottomY = bounds.Height;
					var planeOrigin = device.PlaneOrigin;
					// Moves the origin to the top center of the box.
					planeOrigin += observerToNeckHatVector * (bounds.X + bounds.Width / 2);
					planeOrigin += observerToNeckConeVector * (bounds.Y);
					// Check faces visibility to decide the order in which faces are drawn.
					var visibilityA = device.IsPlaneOrientedToObserver(planeOrigin, observerToNeckHatVector, -observerToNeckBottomVector) ? 0x03 : 0x00;
					var visibilityB = device.IsPlaneOrientedToObserver(planeOrigin + observerToNeckConeVector * (neckBottomY), observerToNeckHatVector, observerToNeckBottomVector) ? 0x03 : 0x00;
					var isVisibleNeckBottom =
						device.IsPlaneOrientedToObserver(planeOrigin + observerToNeckConeVector * (neckBottomY - neckHeight), observerToNeckHatVector, observerToNeckBottomVector);
					var visibilityC = isVisibleNeckBottom ? 0x01 : 0x02;
					var visibilityD = isVisibleNeckBottom ? 0x02 : 0x01;

					// Draw faces
					for (var i = 0x00; i < 0x04; ++i) {
						if (i == visibilityA) {
							device.SetPlane(planeOrigin, observerToNeckHatVector, -observerToNeckBottomVector);
							device.FillRingStyled(lineStyle, fillStyle, System.Drawing.PointF.Empty, 0, 0, neckShapeDimensions.Width / 2, neckShapeDimensions.Width / 2, 0, 6.2831855f, false);
						}
						if (i == visibilityB) {
							device.SetPlane(planeOrigin + observerToNeckConeVector * neckBottomY, observerToNeckHatVector, observerToNeckBottomVector);
							device.FillRingStyled(lineStyle, fillStyle, System.Drawing.PointF.Empty, 0, 0, neckWidth / 2, neckWidth / 2, 0, 6.2831855f, false);
						}
						if (i == visibilityC) {
							device.SetPlane(planeOrigin, observerToNeckHatVector, observerToNeckBottomVector);
							// The side surfaces are filled without an outline, since the stroke
							// passed is null.
							device.FillPieStyled(null, fillStyle, System.Drawing.PointF.Empty, neckShapeDimensions, neckBottomY - neckHeight, 0, 6.2831855f, neckCircleEclipseRatio);
						}
						if (i == visibilityD) {
							device.SetPlane(planeOrigin + observerToNeckConeVector * (neckBottomY - neckHeight), observerToNeckHatVector, observerToNeckBottomVector);
							device.FillPieStyled(null, fillStyle, System.Drawing.PointF.Empty, neckConeDimensions, neckHeight, 0, 6.2831855f, 0.99f);
						}
					}
				}
			}
		}

	}
}
