/*
 * Fills area series in two forms. Area fills the plot path as one polygon with the series
 * backdrop, which is fitted to the path's bounding box, and then outlines it with the border line.
 * Area3D turns the same path into a solid. It trims vertical end segments, draws the curve as a
 * Line3D ribbon and adds the flat Area fill. It then closes the body with side walls at both ends
 * and a bottom plane, emitting the pieces in an order chosen from which axis directions face the
 * observer. Its beforeDrawSeries1 moves the drawing plane's origin forward in Z by the scaled
 * series width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Rectangle = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal class Area : PlotLine
    {
        /// <summary>
        /// Running Y bounds of the filled path. They are fields and are reset at the start of each
        /// fillArea call that fills a backdrop, so they cover only the current path.
        /// </summary>
        protected float minY = float.MaxValue;
        protected float maxY = float.MinValue;

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
        }

        /// <summary>
        /// Acts only when the style is a SeriesStyle with a Backdrop, and then draws both the
        /// polygon fill and the border from a copy of fillPath. A BorderLine on its own draws
        /// nothing, because both steps sit inside the Backdrop check.
        /// </summary>
        protected override void fillArea(DrawingDevice device, List<PointF> fillPath, SeriesView sv)
        {
            // calculating min and max Y values of all fillPath points to obtain the rectangle around them, to fill with Backdrop (gradient or whatever).
            var seriesStyle = sv.Style as SeriesStyle;
            if (seriesStyle != null)
            {
                if (seriesStyle.Backdrop != null)
                {
                    var pointArray = new PointF[fillPath.Count];
                    minY = float.MaxValue;
                    maxY = float.MinValue;
                    // Walks the path from last to first, copying each point into an array while
                    // tracking the lowest and highest Y.
                    for (int i = fillPath.Count; --i >= 0;)
                    {
                        pointArray[i] = fillPath[i];
                        minY = Math.Min(minY, pointArray[i].Y);
                        maxY = Math.Max(maxY, pointArray[i].Y);
                    }
                    // The horizontal extent comes from the first and last points, not from the X
                    // extremes. For example, points (10,30), (25,5) and (50,12) give a rectangle
                    // with X 10, Y 5, width 40 and height 25.
                    var rectBounds = new RectangleF(pointArray[0].X, minY, pointArray[fillPath.Count - 1].X - pointArray[0].X, maxY - minY);
                    Backdrop backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
                    if (backdrop != null)
                    {
                        // The Y inversion flag is set before fitting, and both change the backdrop
                        // object returned by GraphicsBackdrop before it paints the polygon.
                        backdrop.IsInvertedY = true;
                        backdrop.FitToRectangle(rectBounds);
                        device.DrawPolygon(backdrop, pointArray);
                    }

                    // The outline is drawn after the fill, so it is painted over it.
                    if (seriesStyle.BorderLine != null)
                        device.DrawPolyline(seriesStyle.BorderLine, pointArray, true);
                }
            }
        }
    }

    internal class Area3D : Area
    {
        public Area3D()
        {
            // The 3D renderer sets DrawBackToFront on construction; plain Area leaves it
            // unchanged.
            DrawBackToFront = true;
        }

        /// <summary>
        /// Needs a SeriesStyleArea3D and at least two path points; otherwise nothing is drawn, not
        /// even the flat fill.
        /// </summary>
        protected override void fillArea(DrawingDevice device, List<PointF> fillPath, SeriesView sv)
        {
            var seriesStyle = sv.Style as SeriesStyleArea3D;
            if (seriesStyle == null)
                return;

            if (fillPath.Count < 2)
                return;

            int pointCount = fillPath.Count;
            int fieldsStartIndex = 0;

            // Drops a segment at either end whose two points share X. For example, with the path
            // (0,0),(0,5),(10,8),(20,3),(20,0), the last two points share X 20, so the count falls
            // to 4. The first two share X 0, so it falls to 3 and copying starts at index 1,
            // giving (0,5),(10,8),(20,3).
            if (fillPath[pointCount - 1].X == fillPath[pointCount - 2].X)
            {
                pointCount--;
            }

            if (fillPath[0].X == fillPath[1].X)
            {
                pointCount--;
                fieldsStartIndex = 1;
            }

            // With only two points, both trims can leave a single point, and that point is not
            // drawn.
            if (pointCount < 2)
                return;

            PointF[] pointArray = new PointF[pointCount];
            for (int i = 0; i < pointCount; i++)
                pointArray[i] = fillPath[i + fieldsStartIndex];

            // The ribbon prefers LineBackdrop and falls back to Backdrop; the side and bottom
            // walls use the opposite preference.
            Backdrop backdrop = null;
            if (seriesStyle.LineBackdrop != null)
                backdrop = seriesStyle.LineBackdrop.GraphicsBackdrop;
            else if (seriesStyle.Backdrop != null)
                backdrop = seriesStyle.Backdrop.GraphicsBackdrop;

            // Width and Thickness are passed to the constructor and then assigned again as
            // properties; the width is the style width scaled by ShrinkRatio.
            var line3D = new Graphics.Shapes.Line3D(seriesStyle.Line, backdrop, ShrinkRatio * seriesStyle.Width, seriesStyle.Thickness, pointArray);
            line3D.Thickness = seriesStyle.Thickness;
            line3D.Width = ShrinkRatio * seriesStyle.Width;

            // A missing or invisible line is cleared, so the ribbon draws only its fill; if it has
            // neither a line nor a fill, it is skipped.
            if (GraphicUtils.LineIsNullOrInvisible(line3D.LineStyle))
                line3D.LineStyle = null;

            // Keys run from -1 to 3, so the pieces come out in a fixed order. The bottom plane
            // comes first when +Y faces the observer, then one side wall, the ribbon with the flat
            // fill, the other side wall, and the bottom plane last when -Y faces the observer.
            // Later pieces paint over earlier ones.
            for (var key = -1; key < 4; key++)
            {
                switch (key)
                {
                    case 1: // -OnPlane
                        {
                            if (line3D.LineStyle != null || line3D.FillStyle != null)
                                device.Draw(line3D);
                            // The flat area uses the untrimmed fillPath, so its polygon keeps the
                            // end segments that were trimmed from the ribbon.
                            base.fillArea(device, fillPath, sv);
                            break;
                        }

                    case 0: // -Side
                    case 2: // +Side
                        {
                            // fillPath[0] is read before trimming, and its Y serves as the base
                            // level of the wall.
                            var zeroPoint = fillPath[0];
                            // Which end a key gets depends on whether +X faces the observer. If it
                            // does not, key 0 takes the last trimmed point and key 2 the first;
                            // otherwise it is the reverse. So the end drawn before the ribbon
                            // switches with the view.
                            bool directionCheck = !device.IsVectorOrientedToObserver(Vector3d.OrtX);
                            var endingPoint = pointArray[directionCheck ? key == 0 ? pointCount - 1 : 0 : key == 0 ? 0 : pointCount - 1];
                            // A wall of zero height is skipped.
                            if (endingPoint.Y != zeroPoint.Y)
                                DrawSidePlane(device, seriesStyle, zeroPoint, endingPoint);

                            break;
                        }

                    case 3: // -Overlay
                    case -1: // +Overlay
                        {
                            // The bottom plane runs from the untrimmed first point to the last
                            // trimmed point and is skipped when both share X.
                            if ((key == 3 && device.IsVectorOrientedToObserver(-Vector3d.OrtY)) ||
                                (key == -1 && device.IsVectorOrientedToObserver(Vector3d.OrtY)))
                            {
                                var p1 = fillPath[0];
                                var p2 = pointArray[pointCount - 1];
                                if (p1.X != p2.X)
                                    DrawBottomPlane(device, seriesStyle, p1, p2);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Moves the plane origin forward in Z by the scaled width and resets the plane axes to X
        /// and Y; for example, Z 0 with ShrinkRatio 0.5 and Width 40 becomes Z 20. Nothing happens
        /// for other style types.
        /// </summary>
        protected void beforeDrawSeries1(DrawingDevice device, ChartLayer chartLayer, SeriesView sv, int seriesNo)
        {
            var seriesStyle = sv.Style as SeriesStyleArea3D;
            if (seriesStyle != null)
            {
                Vector3d p = device.LastPlaneOrigin;
                p.Z += ShrinkRatio * seriesStyle.Width;
                device.SetPlane(p, Vector3d.OrtX, Vector3d.OrtY);
            }
        }

        protected void afterDrawSeries1(DrawingDevice device, ChartLayer chartLayer, SeriesView sv, int seriesNo)
        {
            // Draws the markers for series seriesNo through the layer's MarkerData.
            Layer.MarkerData.DrawMarkers(device, sv, seriesNo, null);
        }

        /// <summary>
        /// Returns the unscaled Width of a SeriesStyleArea3D, or otherwise the base renderer's
        /// width.
        /// </summary>
        protected override float getWidth(SeriesView sv)
        {
            var seriesStyle = sv.Style as SeriesStyleArea3D;
            return seriesStyle != null ? seriesStyle.Width : base.getWidth(sv);
        }

        private void DrawSidePlane(DrawingDevice device, SeriesStyleArea3D seriesStyle, PointF zeroPoint, PointF endingPoint)
        {
            // The plane change below is scoped to this StateKeeper block.
            using (new DrawingDevice.StateKeeper(device))
            {
                // The wall's plane sits at the ending point's X and the base Y, with its X axis
                // along -Z and its Y axis along +Y. The rectangle therefore spans the scaled width
                // by the height from the base to the end point.
                device.SetPlane(
                    device.LastPlaneOrigin + new Vector3d(endingPoint.X, zeroPoint.Y, 0),
                    -Vector3d.OrtZ,
                    Vector3d.OrtY);
                var sideRect = new RectangleF(0, 0, ShrinkRatio * seriesStyle.Width, endingPoint.Y - zeroPoint.Y);
                // Unlike the ribbon, the walls prefer Backdrop over LineBackdrop, and they work on
                // a Clone.
                var cp = (seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop?.GraphicsBackdrop)?.Clone() as Backdrop;
                // A LeftRight gradient would run across the depth of a wall, so a solid Color2 is
                // used instead. In the other branch a copy is refitted, not the shared backdrop.
                if (cp != null && cp.GraphicsBackdropStyle == BackdropStyle.Gradient && cp.Gradient == GradientType.LeftRight)
                    cp = new Backdrop(cp.Color2);
                else
                    cp?.FitToRectangle(sideRect);

                var rectPlane = new Rectangle(
                    seriesStyle.Line, cp,
                    sideRect);
                device.Draw(rectPlane);
            }
        }

        private void DrawBottomPlane(DrawingDevice device, SeriesStyleArea3D seriesStyle, PointF p1, PointF p2)
        {
            using (new DrawingDevice.StateKeeper(device))
            {
                // The bottom plane starts at p1.X with its axes along +X and -Z, so the rectangle
                // spans the X run by the scaled width at plane Y 0.
                device.SetPlane(device.LastPlaneOrigin + new Vector3d(p1.X, 0, 0), Vector3d.OrtX, -Vector3d.OrtZ);
                // The fit rectangle uses the absolute X run, while the drawn rectangle below keeps
                // the signed width p2.X - p1.X.
                var sideRect = new RectangleF(0, 0, Math.Abs(p2.X - p1.X), ShrinkRatio * seriesStyle.Width);
                var source = seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop?.GraphicsBackdrop;
                // The copy is a new Backdrop filled by CopyFrom, so the refit below applies to the
                // new object.
                var cp = source != null ? new Backdrop() : null;
                cp?.CopyFrom(source);
                if (cp != null &&
                    cp.GraphicsBackdropStyle == BackdropStyle.Gradient &&
                    cp.Gradient == GradientType.LeftRight)
                {
                    cp = new Backdrop(cp.Color2);
                }
                else
                    cp?.FitToRectangle(sideRect);

                var rectPlane = new Rectangle(
                    seriesStyle.Line, cp,
                    0, 0, p2.X - p1.X, ShrinkRatio * seriesStyle.Width);
                device.Draw(rectPlane);
            }
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            // Uses the same Area legend marker as the 2D class.
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
        }
    }
}
