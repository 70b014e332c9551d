/*
 * Holds one mutable float size for each side of a rectangle: left, right, top and bottom.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Core
{
    internal class BorderSizes
    {
        public float Left, Right, Top, Bottom;
    }
}
