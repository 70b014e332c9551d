/*
 * Abstract base for map views that checks its arguments and evaluates the view's zoom expression
 * once, on first read.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapView
    {
        private readonly Lazy<double> _zoom;

        /// <summary>
        /// Null arguments throw here, before the Lazy is created, so a later Zoom read never meets
        /// a null definition or evaluator.
        /// </summary>
        protected MapView(PageReportModel.MapView definition, IExpressionEvaluatorService evaluator)
        {
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));
            if (evaluator == null)
                throw new ArgumentNullException(nameof(evaluator));

            // Unlike the custom view's center values, no second argument is passed to the
            // evaluator for zoom.
            _zoom = Lazy.Expr(() => evaluator.Evaluate<double>(definition.Zoom));
        }

        public double Zoom => _zoom.Value;
    }
}
