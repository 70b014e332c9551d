/*
 * Builds a 3D shape for one bar point inside the rectangle from BarBase.CalcBarRect. The shape is
 * a plain box, a pyramid or a cone, chosen by the point's SeriesStyleBar3D. GetPointShape picks
 * the kind. The static Create methods set up Pyramid3D or Cone3D with depth, top ratio and spike
 * direction.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class Bar3D : BarBase 
	{
		public Bar3D(ChartLayer layer) : base(layer) {}

		protected override void GetPointShape(
			SeriesView sv, int seriesNo, int pointIndex,
			out Shape shape, out PointF markerPointOut,
            MarkerLayer markerLayer)
		{
			SeriesStyle seriesStyle = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			RectangleF barRect = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;

			bool barVisible = CalcBarRect(sv, seriesNo, pointIndex, ref barRect, ref markerPoint);

			bool specifiesBorder = seriesStyle != null
				&& seriesStyle.BorderLine != null
				&& seriesStyle.BorderLine.Weight > 0;
			Line line = barVisible && specifiesBorder ? seriesStyle.BorderLine : null;

			Backdrop backdrop = null;
			if (seriesStyle != null  &&  seriesStyle.Backdrop != null  && barRect.Height > 0) 
			{
                backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
                backdrop.IsInvertedY = true;
			}

			// A bar with nothing to paint, or with no width, clears its marker slot. The slot
			// index is relative to _firstDataItem, matching the index Draw uses.
			if ((backdrop == null  &&  line == null)  ||  _barWidth < float.Epsilon) 
			{
                markerLayer.PutMarkerPosition(seriesNo, pointIndex - _firstDataItem, PointF.Empty);
                shape = null;
				markerPointOut = PointF.Empty;
				return;
			}

			// fit Bar3D into barRect
				
			SeriesStyleBar3D seriesStyleBar3D = seriesStyle as SeriesStyleBar3D;
			// Negative values point the spike downward; zero and positive values point it up.
			SpikeDirections spikeDir = (sv.Series[pointIndex] >= 0.0) ?
				SpikeDirections.Normal : SpikeDirections.Inverted;
			// The depth of a plain box is a percentage of the bar width. For example, width 20
			// with DepthPct 50 gives depth 10 and OffsetZ 5. Without a Bar3D style, the depth is
			// 100%.
			if (IsSimpleBarSpecifiedIn(seriesStyleBar3D))
			{
				float simpledepthPercent = 100;
				if (seriesStyleBar3D != null)
					simpledepthPercent = seriesStyleBar3D.DepthPct;

				Bar barshape = new Bar(line, backdrop, barRect);
				barshape.Depth = barRect.Width * simpledepthPercent/100;
				barshape.OffsetZ = barshape.Depth/2;
				shape = barshape as Shape;
			}
			else if (seriesStyleBar3D.BarType == default(BarStyle) ||
				seriesStyleBar3D.BarType == BarStyle.Pyramid  || 
				seriesStyleBar3D.BarType == BarStyle.Custom)
				shape = CreatePyramidShape(seriesStyleBar3D,barRect,backdrop,line, spikeDir);
			else 
				shape = CreateCone3DShape(seriesStyleBar3D,barRect,backdrop,line, spikeDir);

			markerPointOut = markerPoint;
		}

		/// <summary>
		/// Custom bars take their vertex count and rotation from the style; Pyramid and default
		/// types use 4 vertices at 45 degrees. Depth becomes a fraction (50 -&gt; 0.5) and the
		/// angle is converted to radians (45 -&gt; about 0.785).
		/// </summary>
		internal static Shape CreatePyramidShape(SeriesStyleBar3D seriesStyle,
			RectangleF rcBar, Backdrop backdrop, Line line, SpikeDirections spikeDirection)
		{
            Pyramid3D pyramid3DShape = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Pyramid3D(line, backdrop, rcBar);

            //       depending on barstyle populate required data.
            int topPCT;
            float rotationAngle;

            if (seriesStyle.BarType == BarStyle.Custom)
            {
                topPCT = seriesStyle.VertexNumber;
                rotationAngle = seriesStyle.RotationAngle;
            }
            else
            {
                topPCT = 4;
                rotationAngle = 45;
            }

            //associate the customized data to Pryramid Object.
            pyramid3DShape.TopRadiusFactor = GetBarTopRatio(seriesStyle);
            pyramid3DShape.Depth = seriesStyle.DepthPct / 100f;
            pyramid3DShape.VertexCount = topPCT;
            pyramid3DShape.RotationAngle = (float)(Math.PI * rotationAngle / 180f);
            pyramid3DShape.SpikeDirection = spikeDirection;
            return pyramid3DShape;
		}

		/// <summary>
		/// Same as CreatePyramidShape, minus the vertex count and rotation.
		/// </summary>
		internal static Shape CreateCone3DShape(SeriesStyleBar3D seriesStyle,
			RectangleF rcBar, Backdrop backdrop, Line line, SpikeDirections spikeDirection)
		{
			return new Cone3D(line, backdrop, rcBar)
			{
				TopRadiusFactor = GetBarTopRatio(seriesStyle),
				Depth = seriesStyle.DepthPct / 100f,
				SpikeDirection = spikeDirection
			};

		}

		/// <summary>
		/// Pyramid gives 0, a pointed top. Cone and Custom give BarTopPer/100, so 30 -&gt; 0.3.
		/// Every other type gives 1, a top as wide as the base.
		/// </summary>
		private static float GetBarTopRatio(SeriesStyleBar3D seriesStyle)
		{
			int topPct;
			switch (seriesStyle.BarType)
			{
				case BarStyle.Pyramid:
					topPct = 0;
					break;
				case BarStyle.Cone:
				case BarStyle.Custom:
					topPct = seriesStyle.BarTopPer;
					break;
				default:
					topPct = 100;
					break;
			}
			return topPct / 100f;
		}

		/// <summary>
		/// A plain box is used when there is no Bar3D style or its BarType is Bar; this also
		/// guarantees the style is non-null in the branches after it.
		/// </summary>
		private static bool IsSimpleBarSpecifiedIn(SeriesStyleBar3D seriesStyle)
		{
			return seriesStyle == null || seriesStyle.BarType == BarStyle.Bar;
		}
	}
}
