/*
 * Base for borders, which must say how they grow or shrink a rectangle; its public Draw does
 * nothing.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using GrapeCity.QuaveRen.Chart.Graphics;
	using System.Drawing;

	internal abstract class BorderBase : DrawableElement
	{
		public abstract void AdjustBounds(ref RectangleF bounds, bool inward);
		public override void Draw(ChartRendererBase renderer)
        {}
		protected BorderBase() {}
	}
}
