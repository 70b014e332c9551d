/*
 * Draws the pyramid chart in 3D by reusing Pyramid's layout and swapping in a segment that renders
 * either a square-based 3D pyramid slice or a cone slice. Each segment records its center and
 * reads the base style and rotation angle from the series style. The segment list is sorted so
 * that segments farther from the observer vertically draw first.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class Pyramid3D : Pyramid
    {
        public Pyramid3D(ChartLayer layer) : base(layer)
        {
        }

        #region Pyramid3D OnDraw
        /// <summary>
        /// Uses the same fill and border lookup as the 2D version, but the segment also takes the
        /// series view so it can read the 3D style settings.
        /// </summary>
        protected override Graphics.Shape CreatePyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
        {
            PyramidSegment pyramidSeg = new PyramidSegment(bounds, topFactor, itemIndex, sv);
            pyramidSeg.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
            pyramidSeg.LineStyle = sv.GetPointBorderStyle(itemIndex);
            return pyramidSeg;
        }

        protected override void SortPyramidSegment(ArrayList shapes, Graphics.Device device)
        {
            // Sorts in place by vertical distance from the observer before Pyramid draws the list.
            // All items must be this nested PyramidSegment.
            shapes.Sort(new PyramidSegment.Comparer(device));
        }
        #endregion

        #region Pyramid3D shape
        private class PyramidSegment : GrapeCity.QuaveRen.Chart.Graphics.Shape
        {
            private RectangleF bounds;
            private float topFactor;
            /// <summary>
            /// Middle of the bounds, fixed at construction and used only for depth sorting.
            /// </summary>
            private PointF center;
            private float rotationAngle;
            private Line _lineStyle;

            public Graphics.Backdrop FillStyle
            {
                get { return _fillStyle; }
                set { _fillStyle = value; }
            }
            private Graphics.Backdrop _fillStyle;

            public Line LineStyle
            {
                get { return _lineStyle; }
                set { _lineStyle = value; }
            }

            public PointF Center
            {
                get { return center; }
            }

            /// <summary>
            /// Square base unless the series style says otherwise. A style of another type also
            /// leaves the rotation at 0.
            /// </summary>
            BaseStyle baseStyle = BaseStyle.SquareBase;

            public PyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
                : base(itemIndex, sv.ControlMouseHandler)
            {
                this.bounds = bounds;
                this.topFactor = topFactor;

                this.center = new PointF(bounds.X + bounds.Width / 2,
                    bounds.Y + bounds.Height / 2);

                SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
                if (style != null)
                {
                    this.baseStyle = style.BaseStyle;
                    this.rotationAngle = style.RotationAngle;
                }
            }

            /// <summary>
            /// Builds a fresh 3D shape on each draw and hands it to the device. A square base gives
            /// a four-vertex pyramid with the rotation angle; otherwise it is a cone. Both use
            /// depth 1 and the segment's width ratio.
            /// </summary>
            protected override void DrawInternal(Graphics.Device device)
            {
                GrapeCity.QuaveRen.Chart.Graphics.Shape shape;

                if (this.baseStyle == BaseStyle.SquareBase)
                {
                    shape = new Graphics.Shapes.Pyramid3D(LineStyle, this.FillStyle, bounds);
                    (shape as Graphics.Shapes.Pyramid3D).TopRadiusFactor = topFactor;
                    (shape as Graphics.Shapes.Pyramid3D).RotationAngle = this.rotationAngle;
                    (shape as Graphics.Shapes.Pyramid3D).VertexCount = 4;
                    (shape as Graphics.Shapes.Pyramid3D).Depth = 1;
                }
                else
                {
                    shape = new Graphics.Shapes.Cone3D(LineStyle,
                                                     this.FillStyle,
                                                     bounds);
                    (shape as Graphics.Shapes.Cone3D).TopRadiusFactor = topFactor;
                    (shape as Graphics.Shapes.Cone3D).Depth = 1;
                }
                device.Draw(shape);                
            }

            internal sealed class Comparer : IComparer
            {
                private Vector3d observer;
                public Comparer(Graphics.Device device)
                {
                    this.observer = device.GetObserverPoint();
                }

                /// <summary>
                /// The center farthest from the observer's Y sorts first. With observer Y 0 and
                /// centers at 30 and 10, comparing (30, 10) yields sign(10 - 30) = -1, so the
                /// segment at 30 draws before the nearer one.
                /// </summary>
                public int Compare(object x, object y)
                {
                    if (x == y)
                    {
                        return 0;
                    }
                    PyramidSegment fOne = (PyramidSegment)x, fTwo = (PyramidSegment)y;
                    double dx = Math.Abs(observer.Y - fOne.center.Y);
                    return Math.Sign(Math.Abs(observer.Y - fTwo.center.Y) - dx);
                }
            }
            
        }
        #endregion
    }
}
