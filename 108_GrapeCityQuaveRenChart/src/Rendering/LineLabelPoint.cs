/*
 * Draws two kinds of vertical marker at one x position. An error bar is a stem with an optional
 * filled and outlined box between two gap positions. A whisker is a main vertical line with
 * optional horizontal ticks on either side. Each shape takes its geometry through SetGeometry and
 * its style through a property, and draws nothing until a style is set.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using System.Drawing;

    /// <summary>
    /// Renders a vertical error bar with optional caps.
    /// </summary>
    internal sealed class ErrorBarShape : RenderItem
    {
        private ConnectorStyle markers;
        private float x, y0, y1, yGapBottom, yGapTop;

        public ConnectorStyle ErrorBarStyle
        {
            get { return this.markers; }
            set { this.markers = value; }
        }

        public void SetGeometry(double x, double y0, double y1, double yGapBottom, double yGapTop)
        {
            this.x = (float)x;
            // Storing the larger value in y0 and the smaller in y1 makes the stem independent of
            // the order in which the two ends are given.
            this.y0 = (float)System.Math.Max(y0, y1);
            this.y1 = (float)System.Math.Min(y0, y1);
            this.yGapBottom = (float)yGapBottom;
            this.yGapTop = (float)yGapTop;
        }

        protected override void DrawContent(ChartRendererBase d)
        {
            if (this.markers == null)
            {
                return;
            }

            if (this.markers.StartLine != null && this.markers.StartLine.Weight > 0 && this.markers.StartLine.Color != Color.Transparent)
            {
                PointF[] p =
                    {
                        new PointF(this.x, this.y1),
                        new PointF(this.x, this.y0),
                    };
                d.DrawPolyline(this.markers.StartLine, p, false);
            }

            // Offset is the box width: with Offset 8 and x 50, the box spans 46 to 54 between
            // yGapBottom and yGapTop.
            if (this.markers.Offset > 0)
            {
                float halfIconWidth = this.markers.Offset / 2;
                PointF[] p =
                    {
                        new PointF(this.x - halfIconWidth, this.yGapBottom),
                        new PointF(this.x - halfIconWidth, this.yGapTop),
                        new PointF(this.x + halfIconWidth, this.yGapTop),
                        new PointF(this.x + halfIconWidth, this.yGapBottom),
                    };

                // StartCap fills the box when yGapBottom is smaller than yGapTop, and EndCap does
                // otherwise.
                BackdropElement shapeTop = this.yGapBottom < this.yGapTop ? this.markers.StartCap : this.markers.EndCap;
                if (shapeTop != null && shapeTop.Backdrop != null)
                {
                    shapeTop.Backdrop.FillMode = true;
                    RectangleF rect = new RectangleF(this.x - halfIconWidth, System.Math.Min(this.yGapBottom, this.yGapTop), this.markers.Offset, System.Math.Abs(this.yGapTop - this.yGapBottom));
                    shapeTop.Backdrop.FitToRectangle(rect);
                    // The fill is skipped when the box is half a pixel tall or less, but the
                    // outline below is still drawn.
                    if (shapeTop.Backdrop != null && System.Math.Abs(this.yGapBottom - this.yGapTop) > 0.5)
                    {
                        d.FillPolygon(shapeTop.Backdrop, p);
                    }
                }
                
                // The outline uses the same four corners and needs only a non-null EndLine, with
                // no weight or colour check.
                if (this.markers.EndLine != null)
                {
                    d.DrawPolyline(this.markers.EndLine, p, true);
                }
            }
        }
    }

    /// <summary>
    /// Renders a vertical whisker line with optional horizontal ends.
    /// </summary>
    internal sealed class WhiskerShape : RenderItem
    {
        private LeaderLineStyle markers;
        private float yFrom, yTo, x, yLeft, yRight;

        public LeaderLineStyle WhiskerStyle
        {
            get { return this.markers; }
            set { this.markers = value; }
        }

        public void SetGeometry(double x, double yFrom, double yTo, double yLeft, double yRight)
        {
            this.x = (float)x;
            this.yFrom = (float)yFrom;
            this.yTo = (float)yTo;
            this.yLeft = (float)yLeft;
            this.yRight = (float)yRight;
        }

        protected override void DrawContent(ChartRendererBase d)
        {
            // Without a main line nothing is drawn, not even the ticks.
            if (this.markers == null || this.markers.FirstLine == null)
            {
                return;
            }

            // Ticks extend Distance to the left at yLeft and to the right at yRight; the main line
            // is drawn after them.
            if (this.markers.Distance > 0)
            {
                this.DrawLine(d, this.markers.SecondLine, this.x - this.markers.Distance, this.yLeft, this.x, this.yLeft);
                this.DrawLine(d, this.markers.ThirdLine, this.x, this.yRight, this.x + this.markers.Distance, this.yRight);
            }

            this.DrawLine(d, this.markers.FirstLine, this.x, this.yFrom, this.x, this.yTo);
        }

        private void DrawLine(ChartRendererBase d, GrapeCity.QuaveRen.Chart.Graphics.Line line, double x1, double y1, double x2, double y2)
        {
            // Null, zero-weight and transparent lines are skipped.
            if (line != null && line.Weight > 0 && line.Color != Color.Transparent)
            {
                PointF[] p =
                    {
                        new PointF((float)x1, (float)y1),
                        new PointF((float)x2, (float)y2),
                    };
                d.DrawPolyline(line, p, false);
            }
        }
    }   
}
