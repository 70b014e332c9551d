/*
 * Draws a line sparkline. LayoutLabels first draws leader lines for the axis segments, with the
 * connector line placed in front of them, and then draws a diamond for each labelled point. The
 * lines live in a list that is kept across calls and updated in place by index. Points out of the
 * axis range get no marker, and each padding grows by the line weight plus one.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class LeaderLineLayout : LabelLayoutBase
    {
        /// <summary>
        /// Created when segments first appear and kept afterwards; later calls reuse its entries by
        /// position.
        /// </summary>
        private List<BorderLine> leaderLines;
        public LeaderLineLayout(LineSparklineAxis axis, Workbook book)
            : base(axis, book)
        {
        }

        private void UpdateLeaderLines(DoubleSize size)
        {
            LineSparklineAxis lineAxis = this.Source as LineSparklineAxis;
            if (lineAxis != null)
            {
                lineAxis.BuildSegments(size);
            }
            // Nothing changes when the source is not a LineSparklineAxis or has no segments, and
            // the list then keeps whatever earlier calls left in it.
            if (lineAxis != null && lineAxis.Segments != null && lineAxis.Segments.Count > 0)
            {
                if (leaderLines == null)
                {
                    leaderLines = new List<BorderLine>();
                }
                for (int i = 0; i < lineAxis.Segments.Count; i++)
                {
                    Tuple<DoublePoint, DoublePoint> segment = lineAxis.Segments[i];
                    if (segment != null)
                    {
                        BorderLine line = null;
                        // Color and thickness are set only when a line is created, so existing
                        // entries keep the values from that time; a null segment leaves its
                        // entry's coordinates unchanged.
                        if (i >= leaderLines.Count)
                        {
                            line = new BorderLine();
                            line.Color = book.GetFontInfo(base.SheetOptions.LineColor);
                            line.Thickness = this.GetLeaderOffset();
                            leaderLines.Add(line);
                        }
                        else
                        {
                            line = leaderLines[i];
                        }
                        DoublePoint start = segment.Item1;
                        DoublePoint end = segment.Item2;
                        line.StartX = start.X;
                        line.EndX = end.X;
                        line.StartY = start.Y;
                        line.EndY = end.Y;
                    }
                }
            }
        }
        /// <summary>
        /// Each side is 3 from the base plus the line weight plus 1, so a weight of 2 gives 6.
        /// </summary>
        internal override double PaddingRight
        {
            get
            {
                return base.PaddingRight + GetLeaderOffset() + 1;
            }
        }

        internal override double PaddingBottom
        {
            get
            {
                return base.PaddingBottom + GetLeaderOffset() + 1;
            }
        }

        internal override double PaddingLeft
        {
            get
            {
                return base.PaddingLeft + GetLeaderOffset() + 1;
            }
        }

        internal override double PaddingTop
        {
            get
            {
                return base.PaddingTop + GetLeaderOffset() + 1;
            }
        }

        /// <summary>
        /// Thickness for new leader lines and for the paddings, equal to SheetOptions.LineWeight.
        /// </summary>
        internal double GetLeaderOffset()
        {
            return base.SheetOptions.LineWeight * 1d;
        }

        /// <summary>
        /// Returning false makes GetLabels drop points outside the axis minimum and maximum.
        /// </summary>
        internal override bool IsLabelVisible()
        {
            return false;
        }

        /// <summary>
        /// Returns the cached list itself with the connector inserted at its front. When no
        /// segments were ever built, it returns null and adds no connector.
        /// </summary>
        internal List<BorderLine> GetLeaderLines(DoubleSize size)
        {
            this.UpdateLeaderLines(size);
            if (leaderLines != null)
            {
                BorderLine connector = GetConnector(size);
                if (connector != null)
                {
                    leaderLines.Insert(0, connector);
                }
            }
            return leaderLines;
        }

        /// <summary>
        /// Unlike the base version, this draws lines with their own thickness and color, clipped to
        /// clip, and turns labels into diamonds without narrowing them to three quarters.
        /// </summary>
        internal override void LayoutLabels(DrawingContainer container, DoubleRect bounds, DoubleRect? clip)
        {
            DoubleSize size = new DoubleSize(bounds.Width, bounds.Height);
            List<BorderLine> lines = this.GetLeaderLines(size);
            List<BackgroundFill> labels;
            if (lines != null)
            {
                foreach (BorderLine line in lines)
                {
                    this.FlipLine(line, size);
                    double width = Math.Abs(line.EndX - line.StartX);
                    double height = Math.Abs(line.EndY - line.StartY);
                    if (width >= 0d && height >= 0d)
                    {
                        container.Elements.Add(new LineShape(new DoublePoint(bounds.X + line.StartX, bounds.Y + line.StartY), new DoublePoint(bounds.X + line.EndX, bounds.Y + line.EndY), line.Thickness, line.Color, null, 0, clip));
                    }
                }
            }
            labels = this.GetLabels(size);
            if (labels != null)
            {
                foreach (BackgroundFill label in labels)
                {
                    // Only labels with positive width and height are drawn.
                    if (label.Bounds.Width > 0 && label.Bounds.Height > 0)
                    {
                        DoubleRect rect = this.FlipRect(label.Bounds, size);
                        rect.Shift(bounds.X + rect.Width / 2, bounds.Y + rect.Height / 2);
                        DoublePoint[] corners = new DoublePoint[4];
                        // After the shift, (rect.X, rect.Y) is the diamond's center, and its tips
                        // sit half the rect's diagonal away: a 6 by 8 rect gives a radius of 5, so
                        // the points lie 5 above, right, below and left of the center.
                        double radius = Math.Sqrt(Math.Pow(rect.Width / 2, 2) + Math.Pow(rect.Height / 2, 2));
                        corners[0] = new DoublePoint(rect.X, rect.Y - radius);
                        corners[1] = new DoublePoint(rect.X + radius, rect.Y);
                        corners[2] = new DoublePoint(rect.X, rect.Y + radius);
                        corners[3] = new DoublePoint(rect.X - radius, rect.Y);
                        container.Elements.Add(new ShapeGroupScaler(corners, label.Fill));
                    }
                }
            }
        }
    }
}
