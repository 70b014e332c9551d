/*
 * Adapts a legend option definition to ILegendOption. Plain values such as Hidden, Orientation,
 * Position, Type and the size limits pass straight through. Styles are built through the style
 * evaluator factory on first access and cached. Title and icon color are evaluated once to
 * strings, and range options are copied into LegendRangeOption objects, each of which holds a
 * fixed upper bound and title.
 */
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    internal class LegendOption : ILegendOption
    {
        private readonly PageReportModel.DV.LegendOption _legendOption;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private IStyle _style;
        private IStyle _textStyle;
        private IStyle _titleStyle;
        private string _iconColor;
        private string _title;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private IItemCollection<ILegendRangeOption> _ranges;

        /// <summary>
        /// The definition and evaluator are checked for null here. The factory is not checked, and
        /// it is used only when a style property is first read.
        /// </summary>
        public LegendOption(PageReportModel.DV.LegendOption legendOption, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            _legendOption = legendOption ?? throw new System.ArgumentNullException(nameof(legendOption));
            _expressionEvaluator = expressionEvaluator ?? throw new System.ArgumentNullException(nameof(expressionEvaluator));
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        public bool Hidden => _legendOption.Hidden;

        public PageReportModel.DV.Orientation Orientation => _legendOption.Orientation;

        public PageReportModel.DV.Position Position => _legendOption.Position;

        public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_legendOption.Style, _expressionEvaluator));

        public IStyle TextStyle => _textStyle ?? (_textStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_legendOption.TextStyle, _expressionEvaluator));

        /// <summary>
        /// A null evaluation result is not cached, so a null title is evaluated again on every
        /// access; IconColor behaves the same way.
        /// </summary>
        public string Title => _title ?? (_title = _expressionEvaluator.Evaluate(_legendOption.Title)?.ToString());

        public IStyle TitleStyle => _titleStyle ?? (_titleStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_legendOption.TitleStyle, _expressionEvaluator));

        public PageReportModel.DV.LegendType Type => _legendOption.Type;
        public string IconColor => _iconColor ?? (_iconColor = _expressionEvaluator.Evaluate(_legendOption.IconColor)?.ToString());

        public double? MaxWidth => _legendOption.MaxWidth;
        public double? MaxHeight => _legendOption.MaxHeight;
        public IItemCollection<ILegendRangeOption> RangeOptions
        {
            // Ranges are built only when the definition holds at least one. A null or empty list
            // gives null rather than an empty collection, and nothing is cached, so the definition
            // is checked again on each access.
            get => _ranges ?? (_legendOption.RangeOptions != null && _legendOption.RangeOptions.Count > 0 ? _ranges = _legendOption.RangeOptions.Select(range => new LegendRangeOption(range.To, range.Title)).ToItemCollection() : _ranges);
        }
    }

    internal class LegendRangeOption : ILegendRangeOption
    {
        public LegendRangeOption(double to, string title)
        {
            To = to;
            Title = title;
        }

        public double To { get; }

        public string Title { get; }
    }
}
