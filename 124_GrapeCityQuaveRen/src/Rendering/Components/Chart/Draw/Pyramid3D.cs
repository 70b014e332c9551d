/*
 * Draws pyramid segments as 3D solids and orders them from back to front. CreatePyramidSegment
 * wraps each rectangle in a segment that reads the base style and rotation from the series style
 * and records its own center. SortPyramidSegment then sorts the list by each center's vertical
 * distance from the device's observer point. Farther segments are drawn first, and nearer ones
 * paint over them.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    /// <summary>
    /// Summary description for Pyramid 3D.
    /// </summary>
    internal class Pyramid3D : Pyramid
    {
        /// <summary>
        /// Create pyramid segment.
        /// </summary>
        /// <param name="bounds">Rectangle of segment.</param>
        /// <param name="topFactor">Top side width relation.</param>
        /// <param name="itemIndex">Index of data series item.</param>
        /// <param name="sv">Series view.</param>
        /// <returns>Instance of segment.</returns>
        protected override Shape CreatePyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
        {
            // Uses the nested 3D segment, which takes the whole series view so it can read
            // BaseStyle and RotationAngle.
            return new PyramidSegment(bounds, topFactor, itemIndex, sv)
            {
                FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false),
                LineStyle = sv.GetPointBorderStyle(itemIndex),
            };
        }
        
        /// <summary>
        /// Method to sort segments.
        /// </summary>
        /// <param name="shapes">Segments.</param>
        /// <param name="device">Drawing device.</param>
        protected override void SortPyramidSegment(ArrayList shapes, DrawingDevice device)
        {
            // The sort works in place on the list that DrawSeriesView then draws in order.
            shapes.Sort(new PyramidSegment.Comparer(device));
        }

        private class PyramidSegment : Shape
        {
            /// <summary>
            /// Stays a square base with rotation 0 when the series style is not a funnel/pyramid
            /// style.
            /// </summary>
            BaseStyle baseStyle = BaseStyle.SquareBase;

            RectangleF bounds;
            float topFactor;

            PointF center;
            float rotationAngle;

            Line _lineStyle;
            Backdrop _fillStyle;

            public Backdrop FillStyle
            {
                get { return _fillStyle; }
                set { _fillStyle = value; }
            }

            public Line LineStyle
            {
                get { return _lineStyle; }
                set { _lineStyle = value; }
            }
            
            public PointF Center
            {
                get { return center; }
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                Shape pyramid3D;
                // A square base builds a four-sided pyramid turned by rotationAngle; any other
                // base style builds a cone, which takes no rotation. Both use depth 1 and the same
                // topFactor as the flat segment.
                if (baseStyle == BaseStyle.SquareBase)
                {
                    pyramid3D = new Graphics.Shapes.Pyramid3D(LineStyle, FillStyle, bounds)
                    {
                        TopRadiusFactor = topFactor,
                        RotationAngle = rotationAngle,

                        VertexCount = 4,
                        Depth = 1,
                    };
                }
                else
                {
                    pyramid3D = new Graphics.Shapes.Cone3D(LineStyle, FillStyle, bounds)
                    {
                        TopRadiusFactor = topFactor,

                        Depth = 1,
                    };
                }

                device.Draw(pyramid3D);
            }

            /// <summary>
            /// Painter's-order comparer that captures the device's observer point once per sort.
            /// </summary>
            internal sealed class Comparer : IComparer
            {
                Vector3d observer;

                public Comparer(DrawingDevice device)
                {
                    observer = device.GetObserverPoint();
                }

                /// <summary>
                /// Returns a negative value when x is farther from the observer along Y, which puts
                /// x earlier in draw order. Example: observer Y 0, x at 100 and y at 20 give dt 100
                /// and dc 20, and Math.Sign(-80) is -1, so x is drawn first.
                /// </summary>
                public int Compare(object x, object y)
                {
                    // The same instance compares as equal without reaching the casts.
                    if (x == y)
                        return 0;
                    PyramidSegment sx = (PyramidSegment)x;
                    PyramidSegment sy = (PyramidSegment)y;
                    double dt = Math.Abs(observer.Y - sx.Center.Y);
                    double dc = Math.Abs(observer.Y - sy.Center.Y);

                    return Math.Sign(dc - dt);
                }
            }

            /// <summary>
            /// Constructor of segment.
            /// </summary>
            /// <param name="bounds">Rectangle.</param>
            /// <param name="topFactor">Top side width relation.</param>
            /// <param name="itemIndex">Series data index.</param>
            /// <param name="sv">Series view.</param>
            public PyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
                : base(itemIndex, sv.ControlMouseHandler)
            {
                this.bounds = bounds;
                this.topFactor = topFactor;

                // The comparer measures the center of the bounds against the observer.
                this.center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);

                SeriesStyleFunnelPyramid pointStyle = (sv.Style as SeriesStyleFunnelPyramid);
                if (null != pointStyle)
                {
                    this.baseStyle = pointStyle.BaseStyle;
                    this.rotationAngle = pointStyle.RotationAngle;
                }
            }
        }
    }
}
