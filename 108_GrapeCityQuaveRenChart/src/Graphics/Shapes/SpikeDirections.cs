/*
 * Internal two-way choice of spike direction, Up or Down.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
    internal enum SpikeDirections { Up, Down }
}
