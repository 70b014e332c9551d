/*
 * Draws a step line. Render reshapes the points with Lines.CreateSteps, turns them into figures
 * with RenderSegment, and appends every returned figure to the inherited geometry, which it casts
 * to PathGeometry. When the context reports NaN values, the points are first split into segments
 * so that each run is drawn separately. The result is clipped to the plot bounds unless custom
 * clipping is on.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// A type of animation for an <see cref="StepLine"/> series, in the <see cref="LineChart"/> class.
    /// </summary>
    public class StepLines : Lines
    {



        /// <include file='Documentation\Animation.xml' path="//Member[@name='LineAnimation_Render' and not(@layer='Canvas')] "/>
        protected override bool Render(RenderContext rc)
        {

            var points = rc.Points;

            // A line needs at least two points. Null or shorter input returns false and adds no
            // geometry.
            if (points == null || points.Length < 2)
                return false;

            var renderer = rc.Renderer as BaseRenderer;
            // inv is false when the renderer isn't a BaseRenderer.
            bool inv = renderer != null && renderer.Inverted;

            points = Lines.CreateSteps(points, inv);
            var rect = rc.Bounds2D;
            bool cc = rc.IsCustomClipping;

            PathGeometry pg = geometry as PathGeometry;

            // RenderSegment can return several figures for one segment, and all of them are added
            // in order.
            if (rc.hasNan)
            {
                var segments = SplitPointsWithHoles(points);
                if (segments != null)
                {
                    for (int i = 0; i < segments.Count; i++)
                    {
                        var pf = RenderSegment(segments[i], double.NaN, cc ? rect : Rect.Empty);
                        int n = pf.Length;
                        for (int j = 0; j < n; j++)
                            pg.Figures.Add(pf[j]);
                    }
                }

            }
            else
            {
                var figures = RenderSegment(points, double.NaN, cc ? rect : Rect.Empty);
                int n = figures.Length;
                for (int i = 0; i < n; i++)
                    pg.Figures.Add(figures[i]);
            }

            // Under custom clipping the bounds were already passed to RenderSegment, so Clip is
            // left as it is.
            if (!cc)
            {
                var rectGeometry = new RectangleGeometry();
                rectGeometry.Rect = rect;
                this.Clip = rectGeometry;
            }

            return true;
        }

    }
}
