/*
 * Builds the shape drawn for each bar point: Bar2D makes a flat rectangle, and Bar3D makes a box,
 * pyramid or cone depending on its 3D style. Both get the bar rectangle and marker point from
 * CalcBarRect. They keep a border only when the bar was specified and its line is visible, and a
 * backdrop only for a rectangle of positive height. With neither, they return a null shape and an
 * empty marker point. ShapeData pairs a shape with its series view, item index and center, and its
 * Comparer orders these records by their distance from an observer position.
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
	/// Summary description for Bar2D.
	/// </summary>
	/// <exclude/>
	internal class Bar2D : BarBase
	{
		/// <summary>
		/// Create bar renderer.
		/// </summary>
		public Bar2D()
		{
		}

		public Bar2D(float barGapPct) : base(barGapPct)
		{
		}

	    public override bool ClippingRequired => true;


		/// <summary>
		/// Returns a Rectangle shape over the computed bar rectangle. The marker point is passed
		/// out only when a shape is made, so a point with no border and no backdrop gets neither a
		/// shape nor a marker.
		/// </summary>
		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, 
			out Shape shape, out PointF markerPointOut)
		{
			var style = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			var rcBar = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
			bool barSpecified = CalcBarRect(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);

			bool drawBorder = style != null && !GraphicUtils.LineIsNullOrInvisible(style.BorderLine);
			var border = barSpecified && drawBorder ? style.BorderLine : null;


			Backdrop backdrop = null;
			if( style != null && style.Backdrop != null && 
				rcBar.Height > 0) // N.B. it causes exception when try to get backdrop bounds in that case.
			{
				backdrop = style.Backdrop.GraphicsBackdrop;
				backdrop.IsInvertedY = true;
				// Sizes the backdrop's fill to this bar's rectangle, so a gradient spans the bar
				// and not the whole plot.
				backdrop.FitToRectangle(rcBar);
			}

			if(backdrop != null || border != null)	// Optimization.
			{
				shape = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(border, backdrop, rcBar);
				markerPointOut = markerPoint;
			}
			else
			{
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}
	}

	/// <summary>
	/// Summary description for Bar3D.
	/// </summary>
	/// <exclude/>
	internal sealed class Bar3D : BarBase
	{
		/// <summary>
		/// Create bar renderer.
		/// </summary>
		public Bar3D()
		{
		}

		public Bar3D(float barGapPct) : base(barGapPct)
		{
		}

         /// <exclude/>
		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, 
			out Shape shape, out PointF markerPointOut)
		{
			var style = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			var rcBar = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
			bool barSpecified = CalcBarRect(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);

			bool drawBorder = style != null && !GraphicUtils.LineIsNullOrInvisible(style.BorderLine);
			var border = barSpecified && drawBorder ? style.BorderLine : null;


			Backdrop backdrop = null;
			if (style != null && style.Backdrop != null && 
				rcBar.Height > 0)	// N.B. it causes exception when try to get backdrop bounds in that case.
			{
				backdrop = style.Backdrop.GraphicsBackdrop;
				backdrop.IsInvertedY = true;
			}

			// Optimization.
			bool skipShape = backdrop == null && border == null;
			// A bar narrower than float.Epsilon is dropped as well. The empty marker is stored at
			// the point index minus firstDataItem, so the stored positions stay aligned with the
			// first drawn item.
			if(skipShape || _barWidth < float.Epsilon)
			{
				putMarkerPosition(seriesNo, pointIndex - firstDataItem, PointF.Empty);
				shape = null;
				markerPointOut = PointF.Empty;
				return;
			}

			var style3d = style as SeriesStyleBar3D;
			// Without a 3D style, depth is 100% of the bar width. For example, a width of 20 with
			// DepthPct 50 gives Depth 10 and OffsetZ 5, so the box is centred on half its depth.
			if( IsSimpleBarSpecifiedIn(style3d) )
			{
				float depthPct = 100;
				if(style3d != null)
				    depthPct = style3d.DepthPct;

				shape = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bar(border, backdrop, rcBar)
				    	           {
				    	               Depth = rcBar.Width * depthPct / 100, // see Layer._categoryPartSize
				    	               OffsetZ = rcBar.Width * depthPct / 100 / 2
				    	           };
			}
			else
			{
				// style3d is non-null here, because a null style takes the simple-bar branch
				// above.
				if( style3d.BarType == BarStyle.Bar || style3d.BarType == BarStyle.Pyramid || style3d.BarType == BarStyle.Custom)
					shape = CreatePyramidShape(style3d, rcBar, backdrop, border);
				else
					shape = CreateCone3DShape(style3d, rcBar, backdrop, border);
			}

			markerPointOut = markerPoint;
		}

		/// <param name="seriesStyle">
		/// Detailed style, or <see langword="null"/> if not specified (common case).
		/// </param>
		private Shape CreatePyramidShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar,
			Backdrop backdrop, Line line)
		{
			var pyramidShape = new Pyramid3D(line, backdrop, rcBar);
			int vertexCount;
			float rotationAngle;

			// A Custom bar takes its vertex count and rotation from the style. The other types
			// give a square cross-section turned 45 degrees.
			if(seriesStyle.BarType == BarStyle.Custom)
			{
				vertexCount   = seriesStyle.VertexNumber;
				rotationAngle = seriesStyle.RotationAngle;
			}
			else
			{
				vertexCount = 4;
				rotationAngle = 45;
			}

			pyramidShape.TopRadiusFactor = GetBarTopRatio(seriesStyle);
			// Unlike the simple box, depth here is the DepthPct fraction and is not scaled by the
			// bar width.
			pyramidShape.Depth = seriesStyle.DepthPct / 100;
			pyramidShape.VertexCount = vertexCount;
			// Degrees are converted to radians, so 45 becomes about 0.785.
			pyramidShape.RotationAngle = (float)Math.PI * rotationAngle / 180;

			return pyramidShape;
		}

		private Shape CreateCone3DShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar,
			Backdrop backdrop, Line line)
		{
			var coneShape = new Cone3D(line, backdrop, rcBar);

			coneShape.TopRadiusFactor = GetBarTopRatio(seriesStyle);
			coneShape.Depth = seriesStyle.DepthPct / 100;

			return coneShape;
		}

		/// <summary>
		/// Gives the top radius as a fraction of the base radius. Pyramid gives 0, a pointed top.
		/// Cone and Custom use BarTopPer, so 40 gives 0.4. Every other type gives 1, the same width
		/// as the base.
		/// </summary>
		private static float GetBarTopRatio(SeriesStyleBar3D seriesStyle)
		{
			int topPer;
			switch(seriesStyle.BarType)
			{
				case BarStyle.Pyramid:
					topPer = 0;
					break;

				case BarStyle.Cone:
				case BarStyle.Custom:
					topPer = seriesStyle.BarTopPer;
					break;

				default:
					topPer = 100;
					break;
			}

			return topPer / (float)100;
		}

		private static bool IsSimpleBarSpecifiedIn(SeriesStyleBar3D seriesStyle)
		{
		    return (seriesStyle == null || seriesStyle.BarType == BarStyle.Bar);
		}
	}

	internal struct ShapeData
	{
		public readonly Shape Shape;

		public readonly SeriesView SeriesView;

		public readonly int ItemIndex;

		public readonly PointF Center;

		public ShapeData(Shape shape, SeriesView seriesView, int itemIndex, PointF center)
		{
			Shape = shape;
			SeriesView = seriesView;
			ItemIndex = itemIndex;
			Center = center;
		}

		public class Comparer : IComparer<ShapeData>
		{
			private readonly Vector3d centerPoint;

			/// <summary>
			/// When swapXY is set, the observer's X and Y are swapped, so distances are measured in
			/// the same axis order as the shape centers.
			/// </summary>
			public Comparer(Vector3d observerPosition, bool swapXY)
			{
				centerPoint = observerPosition;
				if(swapXY)
				{
					float temp = centerPoint.X;
					centerPoint.X = centerPoint.Y;
					centerPoint.Y = temp;
				}
			}

			/// <summary>
			/// A null shape sorts before any real shape. Otherwise the X distances to the observer
			/// are compared in reverse, with Y distance as a tie-break, so the farther shape sorts
			/// first. For example, with the observer at X=0, centers at X=5 and X=2 sort 5 then 2.
			/// </summary>
			public int Compare(ShapeData shape1, ShapeData shape2)
			{
				if(ReferenceEquals(shape1.Shape, shape2.Shape))
					return 0;
				if(shape1.Shape == null)
					return -1;
				if(shape2.Shape == null)
					return 1;

				int cmp = Math.Abs(shape2.Center.X - centerPoint.X).CompareTo(Math.Abs(shape1.Center.X - centerPoint.X));
				if(cmp == 0)
					cmp = Math.Abs(shape2.Center.Y - centerPoint.Y).CompareTo(Math.Abs(shape1.Center.Y - centerPoint.Y));

				return cmp;
			}
		}
	}
}
