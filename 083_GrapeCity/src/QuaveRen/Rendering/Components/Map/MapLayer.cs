/*
 * Base for map layers that reads the layer name at once and defers evaluating the zoom range,
 * transparency and visibility mode until they are first read.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{   
    internal abstract class MapLayer : IMapLayer
    {
        private readonly Lazy<double> _minZoom;
        private readonly Lazy<double> _maxZoom;
        private readonly Lazy<double> _transparency;
        private readonly Lazy<MapVisibilityMode> _visibilityMode;

        /// <summary>
        /// Both arguments are required. Each setting's expression is evaluated in the layer scope
        /// on first access, with 50, 200, 0 and the enum's default passed as fallbacks.
        /// </summary>
        protected MapLayer(PageReportModel.MapLayer definition, IExpressionEvaluatorService layerScope)
        {
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));
            if (layerScope == null)
                throw new ArgumentNullException(nameof(layerScope));

            Name = definition.Name;
            _minZoom = Lazy.Expr(() => layerScope.Evaluate(definition.MinimumZoom, 50d));
            _maxZoom = Lazy.Expr(() => layerScope.Evaluate(definition.MaximumZoom, 200d));
            _transparency = Lazy.Expr(() => layerScope.Evaluate(definition.Transparency, 0d));
            _visibilityMode = Lazy.Expr(() => layerScope.Evaluate(definition.VisibilityMode, default(MapVisibilityMode)));
        }

        /// <summary>
        /// Subclasses get the lazy wrapper itself, so they can hold it without forcing evaluation;
        /// the interface exposes only the value.
        /// </summary>
        protected Lazy<double> Transparency => _transparency;

        public string Name { get; private set; }
        public double MinZoom => _minZoom.Value;
        public double MaxZoom => _maxZoom.Value;
        double IMapLayer.Transparency => Transparency.Value;
        public MapVisibilityMode VisibilityMode => _visibilityMode.Value;
    }
}
