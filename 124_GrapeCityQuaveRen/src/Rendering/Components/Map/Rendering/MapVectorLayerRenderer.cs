/*
 * Draws a layer of map elements in passes: visible elements with a non-empty shape each get a
 * renderer chosen by element kind, and every renderer draws each level in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Rendering
{
	internal sealed class MapVectorLayerRenderer : IMapLayerRenderer
	{
		private readonly IEnumerable<IMapSpatialElement> _elements;

		public MapVectorLayerRenderer(IEnumerable<IMapSpatialElement> elements)
		{
			if (elements == null)
			{
				throw new ArgumentNullException(nameof(elements));
			}
			_elements = elements;
		}

		private IEnumerable<IMapSpatialElement> Elements => _elements;

		public void Render(IMapRenderDevice device, IMapTransform transform)
		{
			var tree = Elements.Where(x => x.Shape != null && !x.Shape.IsEmpty && !x.Hidden).Select(x => CreateRenderer(x)).ToLazyItemCollection();

			// Levels form the outer loop, so all shadows are drawn before any border, all borders
			// before any element, and markers and labels come last on top.
			foreach (var level in LevelOrder)
			{
				foreach (var item in tree)
				{
					item.Render(device, transform, level);
				}
			}
		}

		private static IMapSpatialElementRenderer CreateRenderer(IMapSpatialElement element)
		{
			// Polygons are tested first, then lines; anything else goes to the point renderer.
			if (element is IMapPolygonElement)
			{
				return new MapPolygonRenderer(element as IMapPolygonElement);
			}
			if (element is IMapLineElement)
			{
				return new MapLineRenderer(element as IMapLineElement);
			}
			return new MapPointRenderer(element as IMapPointElement);
		}

		private static readonly MapLayerLevel[] LevelOrder = { MapLayerLevel.Shadow, MapLayerLevel.Border, MapLayerLevel.Element, MapLayerLevel.MarkerAndLabel };
	}
}
