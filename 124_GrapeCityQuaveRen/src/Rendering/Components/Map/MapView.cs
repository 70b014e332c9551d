/*
 * Abstract base for map views that checks its definition and evaluator up front, throwing
 * ArgumentNullException if either is null, and evaluates the Zoom expression only on the first
 * read, caching the result.
 */
using ModelMapView = GrapeCity.QuaveRen.PageReportModel.MapView;
using GrapeCity.QuaveRen.Core.Rendering;
using System;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapView
    {
        private readonly Lazy<double> _zoom;

        protected MapView(ModelMapView definition, IExpressionEvaluatorService evaluator)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            if (evaluator == null)
            {
                throw new ArgumentNullException(nameof(evaluator));
            }

            _zoom = new Lazy<double>(() => evaluator.Evaluate(definition.Zoom));
        }

        public double Zoom => _zoom.Value;
    }
}
