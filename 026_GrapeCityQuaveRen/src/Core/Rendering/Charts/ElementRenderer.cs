/*
 * Draws a set of map spatial elements in layered passes. Elements that are hidden, or whose shape
 * is null or empty, are dropped. Each remaining element is wrapped in a renderer chosen by its
 * kind. Every wrapped element is then rendered once per layer level, so one level is drawn for all
 * elements before the next level starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ElementRenderer : MapRendererBase
    {
        public ElementRenderer(IEnumerable<IMapSpatialElement> elements)
        {
            if (elements == null)
                throw new ArgumentNullException(nameof(elements));
            _elements = elements;
        }

        /// <summary>
        /// The order matters: all shadows are drawn first and markers and labels last, so each
        /// later level is drawn after every element's earlier levels.
        /// </summary>
        private static readonly MapLayerLevel[] LayerLevels = new[]
            { MapLayerLevel.Shadow, MapLayerLevel.Border, MapLayerLevel.Element, MapLayerLevel.MarkerAndLabel };

        private readonly IEnumerable<IMapSpatialElement> _elements;

        private IEnumerable<IMapSpatialElement> Elements => _elements;

        public void Render(IMapRenderDevice device, CoordinateTransform transform)
        {
            var renderableElements = Elements
                .Where(x => x.Shape is {IsEmpty: false} && !x.Hidden).Select((x) => CreateElement(x))
                .ToLazyItemCollection();
            foreach (var level in LayerLevels)
            foreach (var element in renderableElements)
                element.Render(device, transform, level);
        }

        private static MapElementBase CreateElement(IMapSpatialElement element)
        {
            if (element is IMapPolygonElement polygonElement)
                return new MapPolygonRenderer(element as IMapPolygonElement);

            // Any element that is neither a polygon nor a line element is handled as a point.
            return element is IMapLineElement
                ? new MapLineElement(element as IMapLineElement)
                : new MapPointElementRenderer(element as IMapPointElement);
        }
    }
}
