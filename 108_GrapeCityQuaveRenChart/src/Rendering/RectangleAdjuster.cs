/*
 * Abstract element whose subclasses grow or shrink a rectangle through AdjustBounds; its render
 * preparation does nothing.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class RectangleAdjuster : ChartElement
	{
		public abstract void AdjustBounds(ref RectangleF bounds, bool shrink);

		public override void PrepareRender(ChartRendererBase renderer)
		{
		}
	}
}
