/*
 * Turns a map grid-lines definition into style, hidden flag, interval, label flag and label
 * position. Each value is evaluated from the definition's expressions only on first access. The
 * class is abstract, and subclasses pass in the definition.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapGridLines : IMapGridLines
    {
        private readonly Lazy<IStyle> _style;
        private readonly Lazy<bool> _hidden;
        private readonly Lazy<double> _interval;
        private readonly Lazy<bool> _showLabels;
        private readonly Lazy<MapLabelPositionType> _labelPosition;

        protected MapGridLines(PageReportModel.MapGridLines definition,
            IExpressionEvaluatorService evaluator, IStyleFactory styleFactory)
        {
            // Nothing is evaluated in the constructor. The captured evaluator and styleFactory are
            // used when a property is first read, so evaluation errors surface at that read.
            _style = Lazy.Expr(() => styleFactory.Create(definition.Style, evaluator));
            _hidden = Lazy.Expr(() => evaluator.Evaluate<bool>(definition.Hidden));
            _interval = Lazy.Expr(() => evaluator.Evaluate<double>(definition.Interval));
            _showLabels = Lazy.Expr(() => evaluator.Evaluate<bool>(definition.ShowLabels));
            _labelPosition = Lazy.Expr(() => evaluator.Evaluate<MapLabelPositionType>(definition.LabelPosition));
        }

        public IStyle Style => _style.Value;
        public bool Hidden => _hidden.Value;
        public double Interval => _interval.Value;
        public bool ShowLabels => _showLabels.Value;
        public MapLabelPositionType LabelPosition => _labelPosition.Value;
    }
}
