/*
 * Draws the funnel chart in 3D by reusing the 2D layout and labels of Funnel and replacing only
 * the segment shape and the draw order. Depending on the series BaseStyle and the neck, each
 * segment becomes a square-based pyramid frustum or a round cone frustum, a straight prism or
 * cylinder inside the neck, or, where the neck line crosses it, a round cone-plus-neck solid.
 * Segments are drawn in the device's last plane, shifted and possibly flipped so that the wider
 * edge is the local base. Before drawing, segments are sorted by vertical distance from the
 * observer, farthest first.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Funnel3D : Funnel
    {
		#region methods

		protected override Shape CreateFunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, int itemIndex, SeriesView sv)
		{
            Funnel3D.FunnelSegment shape = new Funnel3D.FunnelSegment(bounds, topFactor, bottomFactor, this, itemIndex, sv);
            if (shape != null)
            {
                shape.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
                shape.LineStyle = sv.GetPointBorderStyle(itemIndex);
            }
			return shape;
		}

        /// <summary>
        /// Replaces the base no-op. Sorting happens before drawing, so nearer segments are painted
        /// over farther ones.
        /// </summary>
        protected override void SortFunnelSegment(ArrayList shapes, DrawingDevice device)
        {
            shapes.Sort(new FunnelSegment.Comparer(device));
        }
		#endregion

        /// <summary>
        /// 3D segment: it keeps the same bounds and edge factors as the 2D segment and builds a 3D
        /// solid from them when drawn.
        /// </summary>
        sealed class FunnelSegment : Shape
        {
            #region fields and propeties

            /// <summary>
            /// Four side vertices give the pyramid shapes their square base.
            /// </summary>
            private const int VERTEX_COUNT = 4;
            private const float DEFAULT_DEPTH = 1.0f;

            /// <summary>
            /// Middle of the bounds, used by Comparer for the depth order.
            /// </summary>
            private PointF center;
            private RectangleF bounds;
            private float topFactor;
            private float bottomFactor;
            private Funnel3D funnel;
            private float rotationAngle;

            private BaseStyle baseStyle = BaseStyle.SquareBase;
            private Line _lineStyle;
            private Backdrop _fillStyle;
            public Backdrop FillStyle
            {
                get { return this._fillStyle; }
                set { this._fillStyle = value; }
            }

            public Line LineStyle
            {
                get { return this._lineStyle; }
                set { this._lineStyle = value; }
            }

            public PointF Center
            {
                get { return this.center; }
            }
            #endregion

            #region methods

            public FunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, Funnel3D funnel, int itemIndex, SeriesView sv) :
                base(itemIndex, sv.ControlMouseHandler)
            {
                this.bounds = bounds;
                this.topFactor = topFactor;
                this.bottomFactor = bottomFactor;
                this.funnel = funnel;
                this.center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);

                // Base style and rotation come from the series style; without one the segment
                // keeps a square base and zero rotation.
                SeriesStyleFunnelPyramid pointStyle = sv.Style as SeriesStyleFunnelPyramid;
                if (pointStyle != null)
                {
                    this.baseStyle = pointStyle.BaseStyle;
                    this.rotationAngle = pointStyle.RotationAngle;
                }
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                // Edge widths in device units: dxTop at edge y+height and dxBase at edge y.
                float dxTop = this.topFactor * this.bounds.Width;
                float dxBase = this.bottomFactor * this.bounds.Width;

                // for TopRadiusFactor > 0
                if (dxTop < 1.0f && dxBase < 1.0f)
                    return;

                float neckHeight = this.funnel.NeckHeight;
                float neckWidth = this.funnel.NeckWidth;

                // True when the y+height edge is at least as wide as the y edge. A zero dxBase
                // with dxTop of at least 1 gives an infinite ratio, so the result is true.
                bool orientation = dxTop / dxBase < 1.0f ? false : true;

                // compute device plane
                Vector3d origin = device.LastPlaneOrigin;
                // The current device plane; the segment is placed in it by moving the origin along
                // the plane axes.
                Vector3d vecOX = device.LastPlaneOx;
                Vector3d vecOY = device.LastPlaneOy;

                // Local frame: the base is the wider edge, centred at x = 0, and topFactor =
                // narrow/wide, at most 1.
                RectangleF baseBounds;
                float topFactor;

                // Here the wider edge is at y, so the origin goes to the horizontal centre at
                // bounds.Y and the solid extends along +Oy.
                if (! orientation)
                {
                    baseBounds = new RectangleF(-dxBase / 2, 0, dxBase, this.bounds.Height);
                    topFactor = dxTop / dxBase;
                    origin = origin + vecOX * (this.bounds.X + this.bounds.Width / 2) +
                        vecOY * this.bounds.Y;
                }
                else
                {
                    // Here the wider edge is at y+height. The origin goes there and the plane axes
                    // are reversed below, so local +y still points toward the narrower edge.
                    baseBounds = new RectangleF(-dxTop / 2, 0, dxTop, this.bounds.Height);
                    topFactor = dxBase / dxTop;
                    origin = origin + vecOX * (this.bounds.X + this.bounds.Width / 2) +
                        vecOY * (this.bounds.Y + this.bounds.Height);
                }

                Shape shape;
                // If the neck line is strictly inside the segment, the neck part's length is
                // measured from bounds.Y. If the neck is at or before bounds.Y, the segment
                // tapers. Otherwise the segment gets a constant width (TopRadiusFactor 1).
                if (this.bounds.Y < neckHeight && neckHeight < this.bounds.Y + this.bounds.Height)
                    shape = CreateNeck(baseBounds, neckWidth, neckHeight - this.bounds.Y);
                else if (neckHeight <= this.bounds.Y)
                    shape = CreateConeBased(baseBounds, topFactor);
                else
                    shape = CreateCylinderBased(baseBounds, neckWidth);

                // Plane changes are confined to the StateKeeper's using block.
                using (DrawingDevice.StateKeeper ks = new DrawingDevice.StateKeeper(device))
                {
                    if (! orientation)
                        device.SetPlane(origin, vecOX, vecOY);
                    else
                        device.SetPlane(origin, -vecOX, -vecOY);

                    device.Draw(shape);
                }
            }

            /// <summary>
            /// Frustum with the narrow/wide ratio: a four-sided pyramid for a square base, a round
            /// cone otherwise.
            /// </summary>
            private Shape CreateConeBased(RectangleF localBounds, float localFactor)
            {
                if (this.baseStyle == BaseStyle.SquareBase)
                {
                    Pyramid3D shape = new Pyramid3D(LineStyle, FillStyle, localBounds);
                    shape.TopRadiusFactor = localFactor;
                    shape.RotationAngle = this.rotationAngle;
                    shape.VertexCount = Funnel3D.FunnelSegment.VERTEX_COUNT;
                    shape.Depth = Funnel3D.FunnelSegment.DEFAULT_DEPTH;
                    return shape;
                }
                else
                {
                    Cone3D shape = new Cone3D(LineStyle, FillStyle, localBounds);
                    shape.TopRadiusFactor = localFactor;
                    shape.Depth = Funnel3D.FunnelSegment.DEFAULT_DEPTH;
                    return shape;
                }
            }

            /// <summary>
            /// Straight solid (TopRadiusFactor 1) as wide as localBounds; neckWidth is not read.
            /// </summary>
            private Shape CreateCylinderBased(RectangleF localBounds, float neckWidth)
            {
                if (this.baseStyle == BaseStyle.SquareBase)
                {
                    Pyramid3D shape = new Pyramid3D(LineStyle, FillStyle, localBounds);
                    shape.TopRadiusFactor = 1.0f;
                    shape.RotationAngle = this.rotationAngle;
                    shape.VertexCount = Funnel3D.FunnelSegment.VERTEX_COUNT;
                    shape.Depth = Funnel3D.FunnelSegment.DEFAULT_DEPTH;

                    return shape;
                }
                else
                {
                    Cone3D shape = new Cone3D(LineStyle, FillStyle, localBounds);
                    shape.TopRadiusFactor = 1.0f;
                    shape.Depth = Funnel3D.FunnelSegment.DEFAULT_DEPTH;

                    return shape;
                }
            }

            /// <summary>
            /// Square base: one pyramid frustum narrowing to neckWidth, with neckHeight unused.
            /// Round base: a Neck shape, or null when either neck size is not positive.
            /// </summary>
            private Shape CreateNeck(RectangleF localBounds, float neckWidth, float neckHeight)
            {
                if (this.baseStyle == BaseStyle.SquareBase)
                {
                    Pyramid3D shape = new Pyramid3D(LineStyle, FillStyle, localBounds);
                    shape.TopRadiusFactor = neckWidth / localBounds.Width;
                    shape.RotationAngle = this.rotationAngle;
                    shape.VertexCount = Funnel3D.FunnelSegment.VERTEX_COUNT;
                    shape.Depth = Funnel3D.FunnelSegment.DEFAULT_DEPTH;

                    return shape;
                }
                else if (neckWidth > 0 && neckHeight > 0)
                    return new Neck(LineStyle, FillStyle, localBounds, neckWidth, neckHeight);
                else
                    return null;
            }


            #region FunnelSegment comparer

            /// <summary>
            /// Orders segments for painter's drawing. Compare is negative when x's Center is
            /// farther from the observer in Y, so sorting puts farther segments first.
            /// </summary>
            internal sealed class Comparer : IComparer
            {
                private Vector3d observer;

                public Comparer(DrawingDevice device)
                {
                    this.observer = device.GetObserverPoint();
                }

                public int Compare(Object x, Object y)
                {
                    // The same instance compares as equal without any cast.
                    if (x == y)
                        return 0;

                    FunnelSegment xl = (FunnelSegment)x;
                    FunnelSegment yl = (FunnelSegment)y;

                    double distte_x = Math.Abs(this.observer.Y - xl.Center.Y);
                    double distte_y = Math.Abs(this.observer.Y - yl.Center.Y);

                    return Math.Sign(- distte_x + distte_y);
                }
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// Round solid made of a cone part and a narrow, nearly straight neck, with two end caps.
        /// The draw order depends on which planes face the observer.
        /// </summary>
        sealed class Neck : Shape
        {
            #region fields and propeties

            private RectangleF bounds;
            private float neckWidth;
            private float neckHeight;
            
            private Line lineStyle;
            private Backdrop fillStyle;
            #endregion

            #region methods

            public Neck( Line lineStyle, Backdrop fillStyle, RectangleF bounds, float neckWidth, float neckHeight)
            {
                // Sizes must be positive and may exceed the bounds by at most 0.001 to allow for
                // float rounding; otherwise an ArgumentException is thrown.
                if (neckWidth <= 0 || neckWidth - bounds.Width > 0.001f)
                    throw new ArgumentException("Neck.ctor: neckWidth must be in a valid range!");

                if (neckHeight <= 0 || neckHeight - bounds.Height > 0.001f)
                    throw new ArgumentException("Neck.ctor: neckHeight must be in a valid range!");

                this.lineStyle = lineStyle;
                this.fillStyle = fillStyle;
                this.bounds = bounds;
                this.neckWidth = neckWidth;
                this.neckHeight = neckHeight;
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                using (DrawingDevice.StateKeeper ks = new DrawingDevice.StateKeeper(device))
                {
                    // compute the plane orientation
                    Vector3d axisX = device.LastPlaneOx; // directly destination pointer
                    Vector3d axisY = device.LastPlaneOy;
                    Vector3d axisOppZ = -device.LastPlaneOz;

                    // Square of side neckWidth around the local axis; baseSectorBounds is the same
                    // for the full width.
                    RectangleF baseNeckBounds = new RectangleF(-neckWidth / 2, -neckWidth / 2, neckWidth, neckWidth);
                    RectangleF baseSectorBounds = new RectangleF(-bounds.Width / 2, -bounds.Width / 2, bounds.Width, bounds.Width);

                    // The cone part narrows from the full width to neckWidth.
                    float topFactor = neckWidth / bounds.Width;
                    float height = bounds.Height;

                    Vector3d origin = device.LastPlaneOrigin;
                    // Origin moved to the horizontal centre of the bounds at bounds.Y, the wide
                    // end.
                    origin = origin + axisX * (bounds.X + bounds.Width / 2);
                    origin = origin + axisY * (bounds.Y);

                    // An end cap is drawn last (slot 3) when it faces the observer and first (slot
                    // 0) otherwise, so a visible cap covers the sides.
                    int cylinderBackIndex = device.IsPlaneOrientedToObserver(origin, axisX, -axisOppZ) ? 3 : 0;
                    int cylinderFrontIndex = device.IsPlaneOrientedToObserver(origin + axisY * (height), axisX, axisOppZ) ? 3 : 0;

                    int coneBackNeckIndex, neckBackIndex;
                    // The facing test at the cone/neck junction decides which side part is drawn
                    // in slot 1 and which in slot 2.
                    bool coneBackNeck = device.IsPlaneOrientedToObserver(origin + axisY * (height - this.neckHeight), axisX, axisOppZ);
                    coneBackNeckIndex = coneBackNeck ? 1 : 2;
                    neckBackIndex = coneBackNeck ? 2 : 1;

					// The four slots are visited in order; several parts can share a slot and are
					// then drawn in the order of the checks below.
					for (int i = 0; i < 4; i++)
                    {
                        if (i == cylinderBackIndex)
                        {
                            // Wide cap: a full circle of radius bounds.Width/2 at the origin.
                            device.SetPlane(origin, axisX, -axisOppZ);
                            device.DrawSector(this.lineStyle, this.fillStyle, new PointF(0,0), 0, 0,
                                baseSectorBounds.Width / 2, baseSectorBounds.Width / 2, 0, 2* (float)Math.PI, false);
                        }
                        if (i == cylinderFrontIndex)
                        {
                            // Narrow cap: a circle of radius neckWidth/2 at the far end, height
                            // away from the origin.
                            device.SetPlane(origin + axisY * (height), axisX, axisOppZ);
                            device.DrawSector(this.lineStyle, this.fillStyle, new PointF(0,0), 0, 0,
                                this.neckWidth / 2, this.neckWidth / 2, 0, 2* (float)Math.PI, false);
                        }
                        if ( i == coneBackNeckIndex)
                        {
                            // Cone side over the first height-neckHeight units, fill only (null
                            // line style).
                            device.SetPlane(origin, axisX, axisOppZ);
                            device.DrawPolarPolygon(null, this.fillStyle, new PointF(0,0),
                                baseSectorBounds, height - this.neckHeight, 0, 2* (float)Math.PI, topFactor);
                        }
                        if ( i == neckBackIndex)
                        {
                            // Neck side over the last neckHeight units, with factor 0.99 so it
                            // stays nearly straight.
                            device.SetPlane(origin + axisY * (height - this.neckHeight), axisX, axisOppZ);
                            device.DrawPolarPolygon(null, this.fillStyle, new PointF(0,0),
                                baseNeckBounds, this.neckHeight, 0, 2* (float)Math.PI, 0.99f);
                        }
                    }
                }
            }
            #endregion
        }
    }
}
