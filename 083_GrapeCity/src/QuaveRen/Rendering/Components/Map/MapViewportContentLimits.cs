/*
 * Computes the map's X and Y limits from the combined bounds of every element that has a shape,
 * each shifted by its offset. The bounds are built lazily on first access to a limit property, so
 * the element sequence is enumerated then rather than in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	/// <summary>
	/// Implementation of IMapLimits calculated directly from the content of the map and not the viewport.
	/// </summary>
	internal sealed class MapViewportContentLimits : IMapLimits
	{
		private readonly Lazy<RectangleFEx> _bounds;

		public MapViewportContentLimits(IEnumerable<IMapSpatialElement> elements)
		{
			if (elements == null) throw new ArgumentNullException(nameof(elements));
			_bounds = Lazy.Expr(() =>
			{
				var result = elements
					.Where(x => x.Shape != null)
					.Select(x => RectangleFEx.Offset(x.Shape.Bounds, (float)x.OffsetX, (float)x.OffsetY))
					.GetBounds();
				// When GetBounds yields null, the limits come from a default rectangle.
				if (result == null) return new RectangleFEx();
				// Only when both sides are near zero, e.g. a point at (5,5), is the result widened
				// to a 2x2 square from (4,4), so minimum and maximum differ.
				if (result.Value.Width < double.Epsilon && result.Value.Height < double.Epsilon) return new RectangleFEx(result.Value.X - 1, result.Value.Y - 1, 2, 2);
				return result.Value;
			});
		}

		public double MinimumX => Bounds.Left;

		public double MaximumX => Bounds.Right;

		public double MinimumY => Bounds.Top;

		public double MaximumY => Bounds.Bottom;

		private RectangleFEx Bounds => _bounds.Value;
	}
}
