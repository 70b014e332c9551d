/*
 * Base for map views centered on elements that derived classes choose. The center coordinates are
 * read from cached Lazy values, and their units are always reported as coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapElementViewBase<T> : MapView, IMapView where T : PageReportModel.MapView
    {
        private readonly Lazy<double> _centerX;
        private readonly Lazy<double> _centerY;

        public double CenterX
        {
            get { return _centerX.Value; }
        }

        public double CenterY
        {
            get { return _centerY.Value; }
        }

        public MapViewCenterUnits CenterUnits
        {
            get { return MapViewCenterUnits.Coordinates; }
        }

        private static RectangleF? GetElementsBounds(IEnumerable<IMapSpatialElement> elements)
        {
            // Each element's shape bounds are shifted by its X and Y offsets before the enclosing
            // bounds are taken, so elements are measured at their offset position.
            return elements
                .Select(elem => new RectangleF(elem.Shape.Bounds.X + (float)elem.OffsetX, elem.Shape.Bounds.Y + (float)elem.OffsetY, elem.Shape.Bounds.Width, elem.Shape.Bounds.Height))
                .GetBounds();
        }

        protected bool IsLayerVisible(IMapLayer layer)
        {
            // && binds tighter than ||, so Visible always shows and ZoomBased shows only inside
            // the inclusive range; any other mode hides. For example, with MinZoom 50 and MaxZoom
            // 200, a layer shows at Zoom 200 but not at 201.
            return layer.VisibilityMode == MapVisibilityMode.Visible
                || layer.VisibilityMode == MapVisibilityMode.ZoomBased && layer.MinZoom <= Zoom && layer.MaxZoom >= Zoom;
        }

        protected abstract IEnumerable<IMapSpatialElement> FindElementsToCenter(T definition, IMap map, IExpressionEvaluatorService evaluator);
    }
}
