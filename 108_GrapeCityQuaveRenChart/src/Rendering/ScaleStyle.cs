/*
 * Adds a single scale value to LineStyle3, starting at 0.5 and accepting any float.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class ScaleStyle : LineStyle3
    {
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        private float scale = 0.5f;
    } 
}
