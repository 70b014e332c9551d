/*
 * Exposes a map's grid line settings, evaluating each one from the report definition through the
 * expression evaluator only on first access and caching the result. The closures hold on to the
 * definition, evaluator and style factory, so these must stay usable until every property has been
 * read. No fallback is passed, so each value is whatever the evaluator returns for its expression.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapGridLines : IMapGridLines
    {
        private readonly Lazy<IStyle> _style;
        private readonly Lazy<bool> _hidden;
        private readonly Lazy<double> _interval;
        private readonly Lazy<bool> _showLabels;
        private readonly Lazy<MapLabelPositionType> _labelPosition;

        protected MapGridLines(PageReportModel.MapGridLines definition, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory)
        {
            // Each Lazy defers its evaluation, so an expression error surfaces at the first read
            // of that property rather than at construction.
            _style = new Lazy<IStyle>(() => styleFactory.Create(definition.Style, evaluator));
            _hidden = new Lazy<bool>(() => evaluator.Evaluate<bool>(definition.Hidden));
            _interval = new Lazy<double>(() => evaluator.Evaluate<double>(definition.Interval));
            _showLabels = new Lazy<bool>(() => evaluator.Evaluate<bool>(definition.ShowLabels));
            _labelPosition = new Lazy<MapLabelPositionType>(() => evaluator.Evaluate<MapLabelPositionType>(definition.LabelPosition));
        }

        public IStyle Style => _style.Value;
        public bool Hidden => _hidden.Value;
        public double Interval => _interval.Value;
        public bool ShowLabels => _showLabels.Value;
        public MapLabelPositionType LabelPosition => _labelPosition.Value;
    }
}
