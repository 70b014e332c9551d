/*
 * Draws a polyline as a 3D ribbon in the device's current plane. The 2D points may be widened into
 * a band of the given Thickness, and that outline is extruded by Width along the plane's negative
 * OZ axis. DrawInternal first fills the shared lower and upper band arrays, then creates one
 * LineSegment per point pair. Each segment reads those arrays to draw its side walls, and
 * LineSegmentComparer sorts the segments farthest first. Faces are drawn in two passes, those
 * turned away from the observer first and the facing ones second, so nearer faces paint over
 * hidden ones. Drawing moves the device plane many times, so the plane in effect on entry is
 * restored at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;

using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    internal sealed class Line3D : Line3DBase
    {
        /// <summary>
        /// In-plane width of the band around the points; 0 or less means a flat line with no upper
        /// band.
        /// </summary>
        private float _thickness;
        /// <summary>
        /// _lowerBand and _upperBand are rebuilt on every DrawInternal call and read by
        /// LineSegment; _upperBand stays null when Thickness is 0 or less.
        /// </summary>
        private PointF[] _lowerBand;
        private PointF[] _upperBand;

        public float Thickness
        {
            get { return _thickness; }
            set { _thickness = value; }
        }

        public Line3D(Line lineStyle, Backdrop fillStyle, float width, float thickness, PointF[] pointData)
            : base(lineStyle, SimplifyFillStyle(fillStyle), width, pointData)
        {
            _thickness = thickness;
        }

        /// <summary>
        /// Converts line style into solid backdrop
        /// </summary>
        /// <param name="fillStyle"></param>
        /// <returns></returns>
        private static Backdrop SimplifyFillStyle(Backdrop fillStyle)
        {
            // Only a gradient fill is replaced, by a solid fill in its first color; null and every
            // other style pass through unchanged.
            if (null != fillStyle && fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
                return new Backdrop(fillStyle.GraphicsColor1);
            return fillStyle;
        }

        /// <summary>
        /// Nested class - represents line segment of the 3d line with fixed thickness 
        /// (which is continuous in terms of banded line, so thickness changes if banded line has corners).
        /// Center point of each line segment is calculated in its constructor.
        /// </summary>
        private sealed class LineSegment
        {
            private Line3D _line3d;
            /// <summary>
            /// Index of the first of the two consecutive band points that this segment joins.
            /// </summary>
            private int _startIndex;
            private PointF _center;

            public PointF Center { get { return _center; } }

            /// <summary>
            /// Captured once per segment; when false, the upper wall reuses the lower wall's
            /// geometry.
            /// </summary>
            bool isThick;
            public LineSegment(Line3D line3d, int startIndex)
            {
                _line3d = line3d;
                _startIndex = startIndex;

                // The center is the midpoint of the two lower band points, so _lowerBand must
                // already be filled when segments are created; LineSegmentComparer sorts on it.
                _center = new PointF(
                    (_line3d._lowerBand[startIndex].X + _line3d._lowerBand[startIndex + 1].X) / 2,
                    (_line3d._lowerBand[startIndex].Y + _line3d._lowerBand[startIndex + 1].Y) / 2);

                isThick = _line3d.Thickness > 0;
            }

            [DoNotObfuscateType]
            internal enum SideVisibility
            {
                /// <summary>
                /// Values are bit flags: Both equals Visible | Hide, and Draw tests each one with a
                /// bitwise AND.
                /// </summary>
                Visible = 1,
                Hide = 2,
                Both = 3
            }

            /// <summary>
            /// Reads the device's current plane, so the caller must set the line's plane before
            /// each call; the method leaves the device on the last wall plane it set.
            /// </summary>
            public void Draw(DrawingDevice device, SideVisibility visibility)
            {
                // Left-handed
                Vector3d planeOrigin = device.LastPlaneOrigin;
                Vector3d planeOX = device.LastPlaneOx;
                Vector3d planeOY = device.LastPlaneOy;
                Vector3d planeOZ = device.LastPlaneOz;

                // Maps the segment's lower band start point into 3D and builds the unit vector
                // along the segment, keeping its length in lowerWidth as the wall's extent.
                Vector3d lowerOrigin = planeOrigin + planeOX * _line3d._lowerBand[_startIndex].X
                    + planeOY * _line3d._lowerBand[_startIndex].Y;
                Vector3d lowerOX = planeOX * (_line3d._lowerBand[_startIndex + 1].X - _line3d._lowerBand[_startIndex].X)
                    + planeOY * (_line3d._lowerBand[_startIndex + 1].Y - _line3d._lowerBand[_startIndex].Y);
                float lowerWidth = lowerOX.Length;
                lowerOX /= lowerWidth;

                // Without thickness the upper wall coincides with the lower one.
                Vector3d upperOrigin = lowerOrigin;
                Vector3d upperOX = lowerOX;
                float upperWidth = lowerWidth;
                if (isThick)
                {
                    upperOrigin = planeOrigin + planeOX * _line3d._upperBand[_startIndex].X
                        + planeOY * _line3d._upperBand[_startIndex].Y;
                    upperOX = planeOX * (_line3d._upperBand[_startIndex + 1].X - _line3d._upperBand[_startIndex].X)
                        + planeOY * (_line3d._upperBand[_startIndex + 1].Y - _line3d._upperBand[_startIndex].Y);
                    upperWidth = upperOX.Length;
                    upperOX /= upperWidth;
                }

                // The two walls use opposite normals (planeOZ and -planeOZ), so their facing tests
                // are independent; 1 means the wall faces the observer.
                int lowerFirstVisible = device.IsPlaneOrientedToObserver(lowerOrigin, lowerOX, planeOZ) ? 1 : 0;
                int upperFirstVisible = device.IsPlaneOrientedToObserver(upperOrigin, upperOX, -planeOZ) ? 1 : 0;

                // Pass j = 0 draws walls turned away from the observer and is skipped unless Hide
                // is requested; pass j = 1 draws facing walls and needs Visible.
                for (int j = 0; j < 2; j++)
                {
                    if (j == 0 && (visibility & SideVisibility.Hide) != SideVisibility.Hide) continue;
                    if (j == 1 && (visibility & SideVisibility.Visible) != SideVisibility.Visible) continue;

                    if (j == lowerFirstVisible)
                    {
                        // The lower wall spans lowerWidth along the segment and -Width along
                        // planeOZ. The upper wall uses +Width along -planeOZ, so both extend the
                        // same way in space, toward the back face.
                        PointF[] p = 
						{ 
							new PointF(0,0 ),
							new PointF( lowerWidth, 0),
							new PointF( lowerWidth, - _line3d.Width),
							new PointF( 0, - _line3d.Width)
						};
                        device.SetPlane(lowerOrigin, lowerOX, planeOZ);
                        device.DrawPolygon(_line3d.FillStyle, p);
                    }
                    if (j == upperFirstVisible)
                    {
                        PointF[] p = 
						{ 
							new PointF(0,0 ),
							new PointF( upperWidth, 0),
							new PointF( upperWidth, _line3d.Width),
							new PointF( 0, _line3d.Width)
						};
                        device.SetPlane(upperOrigin, upperOX, -planeOZ);
                        device.DrawPolygon(_line3d.FillStyle, p);
                    }
                }
            }
        }

        /// <summary>
        /// Nested class - comparer for line segments that are usded for rendering of wide lines
        /// </summary>
        private class LineSegmentComparer : IComparer
        {
            /// <summary>
            /// Observer position captured when the comparer is created; later device changes do not
            /// affect it.
            /// </summary>
            private Vector3d observer;

            public LineSegmentComparer(DrawingDevice device)
            {
                observer = device.GetObserverPoint();
            }

            /// <summary>
            /// Compares two line segments by left-right distance from observer to their center points
            /// (that is, distance in plane OX).
            /// </summary>
            /// <param name="x">first line segment</param>
            /// <param name="y">second line segment</param>
            /// <returns></returns>
            public int Compare(object x, object y)
            {
                if (x == y) return 0;

                LineSegment sa = (LineSegment)x;
                LineSegment sb = (LineSegment)y;

                // Example: observer.X = 50 and centers at X = 10 and 40 give distances 40 and 10.
                // Sign(10 - 40) = -1 places the farther segment first, so nearer segments are
                // drawn over it.
                double distA = Math.Abs(observer.X - sa.Center.X);
                double distB = Math.Abs(observer.X - sb.Center.X);

                return Math.Sign(distB - distA);    // Descending order
            }
        }

        protected override void DrawInternal(DrawingDevice device)
        {
            // PointData is cloned into _lowerBand so that offsetting the band leaves the shape's
            // own points unchanged.
            PointF[] lowerBand = PointData;
            int length = lowerBand.Length;
            bool isThick = (Thickness > 0);
            bool isWide = (Width > 0);

            this._lowerBand = lowerBand.Clone() as PointF[];
            _upperBand = null;

            PointF[] front, back;

            // A thick line needs at least two points, because the first segment vector reads index
            // 1.
            if (isThick)
            {
                _upperBand = new PointF[length];
                Vector2d vprev = new Vector2d(lowerBand[1]) - new Vector2d(lowerBand[0]);

                // At the ends the band is shifted vertically, and dividing by vprev.X makes the
                // perpendicular half-thickness Thickness/2. Example: for segment (0,0) to (3,4)
                // with Thickness 6, t1 = 0.5 * 6 * 5 / 3 = 5. A vertical shift of 5 on a slope
                // with dx/length = 3/5 is 3 units perpendicular.
                if (vprev.X != 0)
                {
                    float t1 = 0.5f * Thickness * vprev.Length / vprev.X;
                    _upperBand[0] = new Vector2d(lowerBand[0]) + new Vector2d(0, t1);
                    _lowerBand[0] = new Vector2d(lowerBand[0]) - new Vector2d(0, t1);
                }
                else
                    _upperBand[0] = new Vector2d(lowerBand[0]) + new Vector2d(-Thickness, 0);

                // Interior points get a miter offset v along d, the sum of the Vector2d ! results
                // of the two adjacent segment vectors. It is added to the upper band and
                // subtracted from the lower band.
                for (int i = 1; i < length - 1; i++)
                {
                    Vector2d vnext = new Vector2d(lowerBand[i + 1]) - new Vector2d(lowerBand[i]);
                    Vector2d d0 = (!vprev), d1 = (!vnext);
                    Vector2d d = d0 + d1;
                    float cosAngle = d0 * d1;
                    // For unit d0 and d1 at angle θ, |d| = 2cos(θ/2) and the square root equals
                    // cos(θ/2), so |v| = Thickness / (2cos(θ/2)). That is Thickness/2 on a
                    // straight run and about 0.71 × Thickness at a right-angle turn.
                    float t = (float)(Thickness / (d.Length * Math.Sqrt(0.5 * (1 + cosAngle))));
                    Vector2d v = 0.5f * t * d;
                    _upperBand[i] = new Vector2d(lowerBand[i]) + v;
                    _lowerBand[i] = new Vector2d(lowerBand[i]) - v;
                    vprev = vnext;
                }
                // The last point mirrors the first: a vertical offset t2 when the final segment
                // has an X component, otherwise the upper band moves the full Thickness in +X.
                if (vprev.X != 0)
                {
                    float t2 = 0.5f * Thickness * vprev.Length / vprev.X;
                    _upperBand[length - 1] = new Vector2d(lowerBand[length - 1]) + new Vector2d(0, t2);
                    _lowerBand[length - 1] = new Vector2d(lowerBand[length - 1]) - new Vector2d(0, t2);
                }
                else
                    _upperBand[length - 1] = new Vector2d(lowerBand[length - 1]) + new Vector2d(Thickness, 0);

                // front is the closed band outline: the lower band in order, followed by the upper
                // band reversed, 2 × length points in all.
                front = new PointF[2 * length];
                _lowerBand.CopyTo(front, 0);
                for (int i = 0; i < length; i++)
                    front[length + i] = _upperBand[length - i - 1];

                back = new PointF[2 * length];
                front.CopyTo(back, 0);

                // back negates X because the back plane is set with a negated X axis; the two sign
                // flips cancel, so back lies directly behind front.
                for (int j = 0; j < back.Length; j++)
                    back[j].X = -back[j].X;
            }
            else
            {
                // Without thickness the outline is the unshifted point copy, and back is its
                // X-mirrored twin for the same reason.
                front = _lowerBand;
                back = new PointF[length];
                for (int j = 0; j < back.Length; j++)
                {
                    back[j].X = -front[j].X;
                    back[j].Y = front[j].Y;
                }
            }

            // One segment per consecutive point pair, sorted farthest first so later segments
            // overdraw earlier ones.
            ArrayList lineSegments = new ArrayList();
            for (int i = 0; i < PointData.Length - 1; i++)
                lineSegments.Add(new LineSegment(this, i));
            lineSegments.Sort(new LineSegmentComparer(device));

            // Left-handed
            Vector3d planeOrigin = device.LastPlaneOx;
            Vector3d planeOX = device.LastPlaneOy;
            Vector3d planeOY = device.LastPlaneOz;
            Vector3d currentPlaneOrigin = device.LastPlaneOrigin;

            // The back face sits Width along the negative OZ axis. The end caps are planes through
            // the first and last band points, spanned by the OZ and OY axes.
            Vector3d endPlaneOrigin = currentPlaneOrigin - planeOY * Width;
            Vector3d firstPointPlaneOrigin = currentPlaneOrigin
                + planeOrigin * _lowerBand[0].X + planeOX * _lowerBand[0].Y;
            Vector3d lastPointPlaneOrigin = currentPlaneOrigin
                + planeOrigin * _lowerBand[length - 1].X + planeOX * _lowerBand[length - 1].Y;

            // Each flag is 1 when that face turns toward the observer. In the two-pass loops
            // below, j = 0 draws the faces turned away and j = 1 the facing ones, so visible faces
            // are painted last.
            int firstPointPlaneVisibility = device.IsPlaneOrientedToObserver(firstPointPlaneOrigin, planeOY, planeOX) ? 1 : 0;
            int lastPointPlaneVisibility = device.IsPlaneOrientedToObserver(lastPointPlaneOrigin, -planeOY, planeOX) ? 1 : 0;
            int lineVisibility = device.IsPlaneOrientedToObserver(currentPlaneOrigin, planeOrigin, planeOX) ? 1 : 0;
            int endPlaneVisibility = device.IsPlaneOrientedToObserver(endPlaneOrigin, planeOX, planeOrigin) ? 1 : 0;
            // Segment walls are always drawn in the first pass, before the front face and any
            // facing caps.
            int signVisibility = 0;

            try
            {
                if (isThick)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        if (isWide)
                        {
                            #region Draw side planes of the wide thick line

                            // The start cap is a Width by w quad, where w is the band's vertical
                            // extent at the first point; only its two edges that run along the
                            // extrusion are outlined.
                            if (j == firstPointPlaneVisibility)
                            {
                                float w = _upperBand[0].Y - _lowerBand[0].Y;
                                PointF[] p =
								{ 
									new PointF(0,0 ),
									new PointF( -Width, 0),
									new PointF( -Width, w),
									new PointF( 0, w)
								};

                                device.SetPlane(firstPointPlaneOrigin, planeOY, planeOX);
                                device.DrawPolygon(FillStyle, p);
                                device.DrawPolyline(LineStyle, new PointF[] { p[0], p[1] }, false, true);
                                device.DrawPolyline(LineStyle, new PointF[] { p[2], p[3] }, false, true);
                            }

                            // Back face: the band outline filled, then outlined as a closed
                            // polyline.
                            if (j == endPlaneVisibility)
                            {
                                device.SetPlane(endPlaneOrigin, -planeOrigin, planeOX);
                                device.DrawPolygon(FillStyle, back);
                                device.DrawPolyline(LineStyle, back, true, true);
                            }

                            if (j == lastPointPlaneVisibility)
                            {
                                float w = _upperBand[length - 1].Y - _lowerBand[length - 1].Y;
                                PointF[] p =
								{ 
									new PointF(0,0 ),
									new PointF( Width, 0),
									new PointF( Width, w),
									new PointF( 0, w)
								};

                                // The last cap's axis is -planeOY, so +Width here also points
                                // toward the back face.
                                device.SetPlane(lastPointPlaneOrigin, -planeOY, planeOX);
                                device.DrawPolygon(FillStyle, p);
                                device.DrawPolyline(LineStyle, new PointF[] { p[0], p[1] }, false, true);
                                device.DrawPolyline(LineStyle, new PointF[] { p[2], p[3] }, false, true);
                            }
                            #endregion

                            #region Draw segments
                            if (j == signVisibility)
                            {
                                // All hidden segment walls are drawn before any visible one, so a
                                // hidden wall never covers another segment's visible wall. The
                                // plane is reset before each call because Draw reads it and leaves
                                // it changed.
                                foreach (LineSegment segment in lineSegments)
                                {
                                    device.SetPlane(currentPlaneOrigin, planeOrigin, planeOX);
                                    segment.Draw(device, LineSegment.SideVisibility.Hide);
                                }

                                foreach (LineSegment segment in lineSegments)
                                {
                                    device.SetPlane(currentPlaneOrigin, planeOrigin, planeOX);
                                    segment.Draw(device, LineSegment.SideVisibility.Visible);
                                }
                            }
                            #endregion
                        }

                        // Filled and outlined front band, drawn after the walls of the same pass.
                        if (j == lineVisibility)
                        {

                            device.SetPlane(currentPlaneOrigin, planeOrigin, planeOX);
                            device.DrawPolygon(FillStyle, front);
                            device.DrawPolyline(LineStyle, front, true, true);
                        }
                    }
                }
                else
                {
                    // Without thickness, the front and back are open polylines instead of filled
                    // polygons and the caps are single edges. Each segment draws both of its wall
                    // sides in one call.
                    for (int j = 0; j < 2; j++)
                    {
                        if (isWide)
                        {
                            #region Draw side planes of the wide non-thick line

                            if (j == firstPointPlaneVisibility)
                            {
                                PointF[] p =
								{ 
									new PointF(0,0 ),
									new PointF( -Width, 0)
								};

                                device.SetPlane(firstPointPlaneOrigin, planeOY, planeOX);
                                device.DrawPolyline(LineStyle, p, false, true);
                            }

                            if (j == endPlaneVisibility)
                            {
                                device.SetPlane(endPlaneOrigin, -planeOrigin, planeOX);
                                device.DrawPolyline(LineStyle, back, false, true);
                            }

                            if (j == lastPointPlaneVisibility)
                            {
                                PointF[] p ={ 
									new PointF(0,0 ),
									new PointF( Width, 0)
								};

                                device.SetPlane(lastPointPlaneOrigin, -planeOY, planeOX);
                                device.DrawPolyline(LineStyle, p, false, true);
                            }
                            #endregion
                        }

                        #region Draw segments
                        if (j == signVisibility)
                        {
                            foreach (LineSegment segment in lineSegments)
                            {
                                device.SetPlane(currentPlaneOrigin, planeOrigin, planeOX);
                                segment.Draw(device, LineSegment.SideVisibility.Both);
                            }
                        }
                        #endregion

                        if (j == lineVisibility)
                        {
                            device.SetPlane(currentPlaneOrigin, planeOrigin, planeOX);
                            device.DrawPolyline(LineStyle, front, false, true);
                        }
                    }
                }
            }
            finally
            {   // restore plane coordinates
                // Restores the plane in effect on entry, even if drawing throws, because segment
                // and cap drawing move it.
                device.SetPlane(currentPlaneOrigin, planeOrigin, planeOX);
            }
        }
    }
}
