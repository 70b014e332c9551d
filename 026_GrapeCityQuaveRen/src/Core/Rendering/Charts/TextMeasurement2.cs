/*
 * Holds two text rectangles that are set once at construction. ChartPlane.MeasureText places both
 * at the origin, passing the rotated extent as Bounds and the unrotated size as NorRotatedBounds.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class TextMeasurement2
    {
        private RectangleF bounds;
        private RectangleF norRotatedBounds;

        private TextMeasurement2()
        {
        }

        internal TextMeasurement2(RectangleF bounds, RectangleF norRotatedBounds)
        {
            this.bounds = bounds;
            this.norRotatedBounds = norRotatedBounds;
		}

		public RectangleF Bounds
		{
			get { return this.bounds; }
		}

		public RectangleF NorRotatedBounds
		{
			get { return this.norRotatedBounds; }
		}
	}
}
