/*
 * Custom map view that adds a center point to the zoom inherited from MapView. CenterX and CenterY
 * come from the definition's expressions, evaluated lazily with 50 passed to the evaluator. Their
 * units are always Percent, whatever the definition holds.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapCustomView : MapView, IMapView
    {
        private readonly Lazy<double> _centerX;
        private readonly Lazy<double> _centerY;

        public MapCustomView(PageReportModel.MapCustomView definition, IExpressionEvaluatorService evaluator) : base(definition, evaluator)
        {
            // The base constructor has already run with these same arguments before these checks.
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));

            if (evaluator == null)
                throw new ArgumentNullException(nameof(evaluator));

            // The closures capture definition and evaluator, so both stay referenced until CenterX
            // or CenterY is first read.
            _centerX = Lazy.Expr(() => evaluator.Evaluate<double>(definition.CenterX, 50));
            _centerY = Lazy.Expr(() => evaluator.Evaluate<double>(definition.CenterY, 50));
        }

        public double CenterX => _centerX.Value;

        public double CenterY => _centerY.Value;

        /// <summary>
        /// This is a constant rather than a value read from the definition, so the center values
        /// are always read as percentages.
        /// </summary>
        public MapViewCenterUnits CenterUnits => MapViewCenterUnits.Percent;
    }
}
