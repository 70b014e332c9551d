/*
 * Scatter renderer that adds only one thing to PlotBase: it reports that drawing requires
 * clipping.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal sealed class Scatter: PlotBase
    {
        public override bool ClippingRequired
        {
            get { return true; }
        }

        public Scatter()
        {
        }
    }
}
