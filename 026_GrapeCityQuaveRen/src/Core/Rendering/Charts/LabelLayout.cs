/*
 * Tracks the rectangles of labels already placed on a chart and finds a nearby spot for a new
 * label that does not overlap them. FindFreeArea moves a candidate vertically past the merged
 * overlapping rectangles and rejects it if it leaves the chart area. FindFreeHorizontalArea moves
 * a candidate sideways. Both record the rectangle they return, so each call constrains every later
 * call on the same instance. FindIntersection and FindFreeArea take Top - Height as a rectangle's
 * lower edge.
 */
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class LabelLayout
    {
        /// <summary>
        /// An axis line style makes ChartLabel.Draw use this layout for overlap avoidance and for
        /// drawing rules and leaders.
        /// </summary>
        internal LabelLayout(StrokeStyle axisLine)
        {
            this.axisLine = axisLine;
        }

        /// <summary>
        /// Without an axis line, AxisLine is null and ChartLabel.Draw places labels without
        /// consulting the layout.
        /// </summary>
        internal LabelLayout()
        {
            this.axisLine = null;
        }

        internal StrokeStyle AxisLine
        {
            get { return axisLine; }
        }

        /// <summary>
        /// Returns the candidate moved to a free slot and records it, or returns RectangleF.Empty
        /// without recording when the final position lies outside chartArea. Each search loop runs
        /// at most as many steps as there are recorded rectangles, so a returned slot can still
        /// overlap.
        /// </summary>
        internal RectangleF FindFreeArea(RectangleF area, RectangleF chartArea, bool isRotated)
        {
            RectangleF bounds = FindIntersection(area);
            if (!bounds.IsEmpty)
            {
                // If the merged blocker's Top is above the candidate's, the candidate is stepped
                // down to the blocker's lower edge: area Top 50 with blocker Top 55 and Height 20
                // gives Top 35.
                if (bounds.Top > area.Top)
                {
                    int i = 0;
                    while (!bounds.IsEmpty && i < areas.Count)
                    {
                        i++;
                        area = new RectangleF(area.Left, bounds.Top - bounds.Height, area.Width, area.Height);
                        // If the lower edge drops below chartArea.Top, the search turns, steps
                        // upward from the blocker with a fresh step count, and then ends.
                        if (area.Top - area.Height < chartArea.Top)
                        {
                            area = new RectangleF(area.Left, bounds.Top + area.Height, area.Width, area.Height);
                            bounds = FindIntersection(area);
                            i = 0;
                            while (!bounds.IsEmpty && i < areas.Count)
                            {
                                i++;
                                area = new RectangleF(area.Left, bounds.Top + area.Height, area.Width, area.Height);
                                bounds = FindIntersection(area);
                            }

                            break;
                        }

                        bounds = FindIntersection(area);
                    }
                }
                else
                {
                    // Otherwise the candidate is stepped upward to bounds.Top + area.Height; past
                    // the chart top, the search turns and steps downward as in the branch above.
                    for (int i = 0; !bounds.IsEmpty && i < areas.Count; bounds = FindIntersection(area))
                    {
                        i++;
                        area = new RectangleF(area.Left, bounds.Top + area.Height, area.Width, area.Height);
                        if (area.Top > chartArea.Top + chartArea.Height)
                        {
                            area = new RectangleF(area.Left, bounds.Top - bounds.Height, area.Width, area.Height);
                            bounds = FindIntersection(area);
                            i = 0;
                            while (!bounds.IsEmpty && i < areas.Count)
                            {
                                i++;
                                area = new RectangleF(area.Left, bounds.Top - bounds.Height, area.Width, area.Height);
                                bounds = FindIntersection(area);
                            }

                            break;
                        }
                    }
                }
            }

            // Unrotated, the upper limit is tested with Top + Height; rotated, only Top is tested
            // against it.
            if ((!isRotated ? area.Top + area.Height : area.Top) > chartArea.Top + chartArea.Height
                || area.Top < chartArea.Top)
            {
                area = RectangleF.Empty;
            }
            else
            {
                // Only accepted rectangles are stored, so a rejected label does not block later
                // ones.
                areas.Add(area);
            }

            return area;
        }

        /// <summary>
        /// Slides the candidate right past the merged blocker's right edge, or left so its right
        /// edge meets the blocker's left edge. It takes at most as many steps as there are recorded
        /// rectangles and records the result without any bounds check. The outer loop exits after
        /// one pass.
        /// </summary>
        internal RectangleF FindFreeHorizontalArea(RectangleF area, bool left)
        {
            RectangleF bounds = FindIntersection(area);
            while (true)
            {
                if (!bounds.IsEmpty)
                {
                    if (!left)
                    {
                        int i = 0;
                        while (!bounds.IsEmpty && i < areas.Count)
                        {
                            i++;
                            area = new RectangleF(bounds.Left + bounds.Width, area.Top, area.Width, area.Height);
                            bounds = FindIntersection(area);
                        }
                    }
                    else
                    {
                        int i = 0;
                        while (!bounds.IsEmpty && i < areas.Count)
                        {
                            i++;
                            area = new RectangleF(bounds.Left - area.Width, area.Top, area.Width, area.Height);
                            bounds = FindIntersection(area);
                        }
                    }
                }

                break;
            }

            areas.Add(area);
            return area;
        }

        /// <summary>
        /// Merges every recorded rectangle that intersects area into one bounding block, or returns
        /// Empty when none does. It takes the highest Top and the lowest Top - Height, so
        /// (0,10,5,4) and (3,8,5,4) merge to (0,10,8,6).
        /// </summary>
        private RectangleF FindIntersection(RectangleF area)
        {
            RectangleF result = RectangleF.Empty;
            foreach (RectangleF b in areas)
            {
                if (b.IntersectsWith(area))
                {
                    if (result.IsEmpty)
                    {
                        result = b;
                    }
                    else
                    {
                        float top = Math.Max(result.Top, b.Top);
                        float left = Math.Min(result.Left, b.Left);
                        float bottom = Math.Min(result.Top - result.Height, b.Top - b.Height);
                        float right = Math.Max(result.Left + result.Width, b.Left + b.Width);
                        result = new RectangleF(left, top, right - left, top - bottom);
                    }
                }
            }

            return result;
        }

        private readonly StrokeStyle axisLine;
        /// <summary>
        /// Grows with each recorded label for the life of the instance; the entries are boxed
        /// RectangleF values.
        /// </summary>
        private readonly ArrayList areas = new ArrayList();
    }
}
