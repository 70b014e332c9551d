/*
 * Immutable record of one drawn area: its bounds, region, mouse handler, draw parameters and an
 * optional inverted transform, all fixed by the constructor.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal struct ShapeArea
	{
		public readonly RectangleF Bounds;
		public readonly RegionEx Region;
		public readonly IMouseHandler Handler;
		public readonly DrawParams DrawParams;
		/// <summary>
		/// This value may be null, so callers must check HasValue before using it.
		/// </summary>
		public readonly System.Numerics.Matrix3x2? InvertedTransform;
		public ShapeArea(
				RectangleF bounds
				, RegionEx region
				, IMouseHandler handler
				, DrawParams drawParams
				, System.Numerics.Matrix3x2? invertedTransform
			)
		{
			Bounds = bounds; Region = region;
			Handler = handler;
			DrawParams = drawParams;
			InvertedTransform = invertedTransform;
		}
	}
}
