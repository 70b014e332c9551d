/*
 * Builds the 3D solid for one bar point. After the base CalcBarRect gives the rectangle and
 * marker, it checks whether a fill or border exists. It then picks a box, a polygonal prism or a
 * cone from the style's BarType, taking depth, top taper, vertex count and rotation from
 * SeriesStyleBar3D. A point with nothing to draw, or a bar width below float.Epsilon, yields no
 * shape and records an empty marker position.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    using Pyramid3D = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Pyramid3D;
    internal sealed class Bar3D : BarBase
    {
        public Bar3D() { }
        public Bar3D(float barGapPct) : base(barGapPct) { }

        protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPoint)
        {
            var seriesStyle = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
            var rect = RectangleF.Empty;
            var topCenter = PointF.Empty;
            bool isValidRect = CalcBarRect(sv, seriesNo, pointIndex, ref rect, ref topCenter);
            bool hasBorder = seriesStyle != null && !GraphicUtils.LineIsNullOrInvisible(seriesStyle.BorderLine);
            // The border is kept only for a rectangle that CalcBarRect judged large enough.
            Line line = isValidRect && hasBorder ? seriesStyle.BorderLine : null;
            Backdrop backdrop = null;
            if (seriesStyle != null && seriesStyle.Backdrop != null && rect.Height > 0)
            {
                backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
                // Unlike the 2D bar, the backdrop is not fitted here; only the Y inversion is set.
                backdrop.IsInvertedY = true;
            }

            if ((backdrop == null && line == null) || _barWidth < float.Epsilon)
            {
                // The marker slot is keyed by the point's position relative to firstDataItem and
                // is set to empty before returning.
                putMarkerPosition(seriesNo, pointIndex - firstDataItem, PointF.Empty);
                shape = null;
                markerPoint = PointF.Empty;
                return;
            }

            var seriesStyle3D = seriesStyle as SeriesStyleBar3D;

            if (IsSimpleBarSpecifiedIn(seriesStyle3D))
            {
                // The depth percentage defaults to 100 when the style is not a SeriesStyleBar3D.
                float bd = 100;
                if (seriesStyle3D != null)
                    bd = seriesStyle3D.DepthPct;

                var barShape = new Bar(line, backdrop, rect);

                // Box depth scales with the bar width and is centered on Z; for example, width 200
                // and DepthPct 50 give Depth 100 and OffsetZ 50.
                barShape.Depth = rect.Width * bd / 100f;
                barShape.OffsetZ = barShape.Depth / 2f;

                shape = barShape;
            }
            else
            {
                // A Bar that is not simple never reaches this branch. Pyramid, Rectangle and Custom
                // use the polygonal prism; anything else, for example Cone, uses a cone.
                shape = seriesStyle3D.BarType == BarStyle.Bar || seriesStyle3D.BarType == BarStyle.Pyramid ||
                        seriesStyle3D.BarType == BarStyle.Rectangle || seriesStyle3D.BarType == BarStyle.Custom
                            ? CreatePyramidShape(seriesStyle3D, rect, backdrop, line)
                            : CreateCone3DShape(seriesStyle3D, rect, backdrop, line);
            }

            markerPoint = topCenter;
        }

        private Shape CreatePyramidShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar, Backdrop backdrop, Line line)
        {
            var shape = new Pyramid3D(line, backdrop, rcBar);

            int vertexNumber;
            float rotationAngle;
            // Custom reads the vertex count and angle from the style; every other type here gets a
            // four-sided prism turned 45 degrees.
            if (seriesStyle.BarType == BarStyle.Custom)
            {
                vertexNumber = seriesStyle.VertexNumber;
                rotationAngle = seriesStyle.RotationAngle;
            }
            else
            {
                vertexNumber = 4;
                rotationAngle = 45;
            }

            shape.TopRadiusFactor = GetBarTopRatio(seriesStyle);
            // Here the depth is a bare fraction of DepthPct, not multiplied by the bar width as in
            // the simple box.
            shape.Depth = seriesStyle.DepthPct / 100f;
            shape.VertexCount = vertexNumber;
            // Degrees become radians, so 45 gives about 0.785.
            shape.RotationAngle = (float)System.Math.PI * rotationAngle / 180F;

            return shape;
        }

        private Shape CreateCone3DShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar, Backdrop backdrop, Line line)
        {
            Cone3D cone = new Cone3D(line, backdrop, rcBar);

            cone.TopRadiusFactor = GetBarTopRatio(seriesStyle);
            cone.Depth = seriesStyle.DepthPct / 100f;

            return cone;
        }

        private static float GetBarTopRatio(SeriesStyleBar3D seriesStyle)
        {
            int topPercent;
            // Pyramid tapers to a point (0), Cone and Custom use BarTopPer, and any other type,
            // such as Rectangle, keeps a full top (1). For example, BarTopPer 30 gives 0.3.
            switch (seriesStyle.BarType)
            {
                case BarStyle.Pyramid:
                    topPercent = 0;
                    break;

                case BarStyle.Cone:
                case BarStyle.Custom:
                    topPercent = seriesStyle.BarTopPer;
                    break;

                default:
                    topPercent = 100;
                    break;
            }

            return topPercent / 100f;
        }

        private static bool IsSimpleBarSpecifiedIn(SeriesStyleBar3D seriesStyle)
        {
            // A missing 3D style also counts as a simple bar, which is why the other branch in
            // GetPointShape reads BarType without a null check.
            return seriesStyle == null || seriesStyle.BarType == BarStyle.Bar;
        }
    }
}
