/*
 * Draws a 3D pyramid by reusing Pyramid's layout and replacing each band with a solid. A band
 * becomes a four-sided pyramid frustum for a square base, or a cone frustum otherwise. Before
 * drawing, the bands are sorted so that those farther from the device's observer along Y are drawn
 * first. The nested PyramidSegment takes its base style and rotation angle from the series style
 * when one is present.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Pyramid3D
        : Pyramid
	{
        protected override Shape CreatePyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
		{
			// This creates the nested 3D PyramidSegment below, not the flat one in Pyramid.
			PyramidSegment s = new PyramidSegment(bounds, topFactor, itemIndex, sv);
			s.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
            s.LineStyle = sv.GetPointBorderStyle(itemIndex);
			return s;
		}

        protected override void SortPyramidSegment(ArrayList shapes, DrawingDevice device)
		{
			// Back-to-front ordering lets nearer solids paint over farther ones.
			shapes.Sort(new PyramidSegment.Comparer(device));
		}

        private class PyramidSegment : Shape
		{
			private RectangleF bounds;
			private float topFactor;
			private PointF center;
			private float rotationAngle;

			private Line _lineStyle;
			private Backdrop _fillStyle;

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

            /// <summary>
            /// The square base remains the default when the series style is not a
            /// SeriesStyleFunnelPyramid.
            /// </summary>
            private BaseStyle baseStyle = BaseStyle.SquareBase;

            public PyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
                : base(itemIndex, sv.ControlMouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
				// The centre is the point the comparer measures against the observer.
				this.center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);

                SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
                if (style != null)
                {
                    this.baseStyle = style.BaseStyle;
                    this.rotationAngle = style.RotationAngle;
                }
			}

			protected override void DrawInternal(DrawingDevice device)
			{
                Shape figure;
                // A square base becomes a four-vertex pyramid that honours the rotation angle; the
                // cone path ignores rotation. Both use a depth of 1.
                if (this.baseStyle == BaseStyle.SquareBase)
                {
                    GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Pyramid3D s = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Pyramid3D(LineStyle, FillStyle, bounds);
                    s.TopRadiusFactor = topFactor;
                    s.RotationAngle = rotationAngle;
                    s.VertexCount = 4;
                    s.Depth = 1;
                    figure = s;
                }
                else
                {
                    Cone3D c = new Cone3D(LineStyle, FillStyle, bounds);
                    c.TopRadiusFactor = topFactor;
                    c.Depth = 1;
                    figure = c;
                }
                device.Draw(figure);
			}

			internal sealed class Comparer
				: IComparer
			{
				Vector3d observer;
				public Comparer(DrawingDevice device)
				{
					// The observer point is read once per sort, not once per comparison.
					this.observer = device.GetObserverPoint();
				}
				#region IComparer Members

				/// <summary>
				/// Returns positive when x is nearer the observer in Y, so an ascending sort puts
				/// farther segments first. Example: observer Y 0 with centres at 10 and 50 gives
				/// Sign(50-10) = 1, so the centre-50 segment draws first.
				/// </summary>
				public int Compare(object x, object y)
				{
					if (x == y)
						return 0;
					PyramidSegment ps1 = (PyramidSegment)x;
					PyramidSegment ps2 = (PyramidSegment)y;
					double distance1 = System.Math.Abs(this.observer.Y - ps1.Center.Y);
					double distance2 = System.Math.Abs(this.observer.Y - ps2.Center.Y);
					return System.Math.Sign(distance2 - distance1);
				}

				#endregion
			}
		}
	}
}
