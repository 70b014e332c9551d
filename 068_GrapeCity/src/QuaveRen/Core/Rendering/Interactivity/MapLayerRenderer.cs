/*
 * Draws map spatial elements in ordered passes. Visible elements with a non-empty shape are
 * wrapped in a renderable chosen by geometry type. Every wrapped element is then rendered once per
 * layer level, so each level finishes for all elements before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	// Renders a group of spatial elements, one layer level after another
	internal sealed class MapLayerRenderer : MapRenderer
	{
		readonly IEnumerable<IMapSpatialElement> _elements;

        public MapLayerRenderer(IEnumerable<IMapSpatialElement> elements)
        {
            // A null sequence fails here rather than later, when Render enumerates it.
            _elements = elements ?? throw new ArgumentNullException(nameof(elements));
        }

        IEnumerable<IMapSpatialElement> Elements => _elements;
		/// <summary>
		/// The array order sets the pass order, from shadows through markers and labels.
		/// </summary>
		static readonly MapLayerLevel[] LayerLevels = {
			MapLayerLevel.Shadow,
			MapLayerLevel.Border,
			MapLayerLevel.Element,
			MapLayerLevel.MarkerAndLabel };

		public void Render(IMapRenderDevice device, MapTransform transform)
		{
			// Null, empty or hidden shapes are dropped before any renderable is created.
			var convertedElements = Elements.Where(x => x.Shape != null && !x.Shape.IsEmpty && !x.Hidden)
										.Select(x => CreateRenderable(x))
										.ToLazyItemCollection();

			foreach (var stage in LayerLevels)
			{
				foreach (var element in convertedElements)
				{
					element.Render(device, transform, stage);
				}
			}
		}

		static MapElementRenderable CreateRenderable(IMapSpatialElement element)
		{
			if (element is IMapPolygonElement polygon)
				return new PolygonRenderable(polygon);
			if (element is IMapLineElement line)
				return new LineRenderable(line);
			// Any element that is neither a polygon nor a line lands here, and the as cast hands
			// PointRenderable null when it is not a point either.
			return new PointRenderable(element as IMapPointElement);
		}
	}
}
