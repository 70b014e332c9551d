/*
 * Holds four public mutable float edge values: left, top, right and bottom.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class Margins
	{
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
	}
}
