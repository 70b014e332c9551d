/*
 * Builds a filled step-area shape for a series. Render reads the points, inversion and stacking
 * from the render context, reshapes the points with Lines.CreateSteps, and adds path figures to
 * the inherited geometry, which it casts to PathGeometry. A stacked series that has previous
 * values becomes one outline whose lower edge follows those values. Any other series is split into
 * segments, and each segment is rendered against a baseline.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;


namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// A type of animation for an <see cref="StepArea"/> series, in the <see cref="LineChart"/> class.
    /// </summary>
    public class StepArea : Area
    {
        /// <include file='Documentation\Animation.xml' path="//Member[@name='StepAreaAnimation_Render' and not (@layer='Canvas')]"/>
        protected override bool Render(RenderContext rc)
        {

            var points = rc.Points;
            // With no points there is nothing to draw, so false is returned before geometry or
            // Clip is touched.
            if (points == null)
                return false;

            var renderer = rc.Renderer as BaseRenderer;
            // Without a BaseRenderer both flags are false. When inv is true, the baseline and the
            // previous values are converted along X instead of Y.
            bool inv = renderer != null && renderer.Inverted;
            bool stk = renderer != null && renderer.IsStacked;


            var prevPoints = rc.PreviousValues;

            // Baseline in plot coordinates, taken from Origin. If it comes out NaN, the check
            // below replaces it with the edge of the bounds.
            double min = inv ? rc.ConvertX(this.Origin) : rc.ConvertY(this.Origin);

            // specifying the radius of simplification (distances between points must be larger for simplification)
            double radius = double.NaN;
            // radius stays NaN unless the FirstChartSeries flag is set, and only the non-stacked
            // path uses it.
            if ((rc.OptimizationRadiusScope & OptimizationScope.FirstChartSeries) > 0)
            {
                radius = rc.OptimizationRadius;
            }

            // negative value are clipped, so setting min to either x or y will make the path unclosed for the underlying line
            if (double.IsNaN(min))
                min = inv ? (rc.XReversed ? rc.Bounds2D.X + rc.Bounds2D.Width : rc.Bounds2D.X) : (rc.YReversed ? rc.Bounds2D.Y : rc.Bounds2D.Y + rc.Bounds2D.Height);

            // With custom clipping, the bounds are widened by 2 on every side, so 0,0,100,50
            // becomes -2,-2,104,54; otherwise Rect.Empty is passed.
            var rect = rc.IsCustomClipping ? new Rect(rc.Bounds2D.X - 2, rc.Bounds2D.Y - 2, rc.Bounds2D.Width + 4, rc.Bounds2D.Height + 4) : Rect.Empty;

            if (stk && prevPoints != null)
            {
                points = Lines.CreateSteps(points, inv);
                prevPoints = Lines.CreateSteps(prevPoints);

                int count = points.Length;
                // The outline holds the stepped points going forward and then the baseline going
                // backward, so it needs twice the count.
                var tmp = new Point[2 * count];

                for (int i = 0; i < count; i++)
                {
                    tmp[i] = points[i];

                    // With count 3, tmp[3] comes from index 2, tmp[4] from index 1 and tmp[5] from
                    // index 0, so the lower edge runs back to the start. prevPoints must hold at
                    // least count entries.
                    if (inv)
                        tmp[count + i] = new Point(rc.ConvertX(prevPoints[count - i - 1]), points[count - i - 1].Y);
                    else
                        tmp[count + i] = new Point(points[count - i - 1].X, rc.ConvertY(prevPoints[count - i - 1]));
                }

                if (tmp != null)
                {
                    PathGeometry pg = geometry as PathGeometry;

                    var pf = RenderSegment(tmp);
                    pg.Figures.Add(pf);
                }
            }
            else
            {
                points = Lines.CreateSteps(points, inv);
                // Each segment becomes its own figure, closed against min. A null figure is
                // skipped.
                var segments = SplitPointsWithHoles(points);
                if (segments != null)
                {
                    PathGeometry pg = geometry as PathGeometry;
                    for (int i = 0; i < segments.Count; i++)
                    {
                        PathFigure pf = null;

                        pf = RenderNonStacked(segments[i], min, inv, radius, rect);

                        if (pf != null)
                            pg.Figures.Add(pf);
                    }
                }

            }

            // Clip is set on every successful render, whether or not custom clipping is on.
            this.Clip = new RectangleGeometry() { Rect = rc.Bounds2D };

            return true;
        }
    }
}
