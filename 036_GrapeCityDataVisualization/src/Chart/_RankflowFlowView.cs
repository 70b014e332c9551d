/*
 * Represents one flow (series) in a rankflow plot: it carries the flow's rank, builds its node
 * views and curve segments through the base line-series machinery, and owns up to four optional
 * text labels. The constructor creates each label only when the plot config's text list holds an
 * option with the matching scope. The label's text comes from evaluating that option's template
 * through a _FlowTemplateProxy bound to this flow. Callers read the labels and the rank through
 * the getters, and _traverseNodeView walks the node views.
 */
using GrapeCity.DataVisualization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Defines the rankflow flow view Chart object.
    /// </summary>
    public class _RankflowFlowView :
        _LineParalleSeriesView<IRankflowPlotView, IRankflowNodeView, IParallelSeriesDataModel>,
        IRankflowFlowView
    {
        public _RankflowFlowView(IRankflowPlotView plotView, IParallelSeriesDataModel flowDataModel, int rankValue)
            : base(plotView, flowDataModel)
        {
            _rankValue = rankValue;
            // The string formatting must exist before any label text is evaluated, because
            // _getTextOptionResult passes it to the template proxy.
            _stringFormating = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _getPlotView()._getDefinition()._pluginCollection);

            var headRankTextOption = this._getTextOption("headRank");
            if (headRankTextOption != null)
            {
                // Without a template, the head label shows the series name token; the flow title
                // below defaults to the value token instead.
                var headRankString = this._getTextOptionResult(headRankTextOption, "#ser_name");
                _flowHeadView = this._createFlowHeadView(headRankString, headRankTextOption);
            }
            else
            {
                _flowHeadView = null;
            }

            var rankTextOption = this._getTextOption("flow");
            if (rankTextOption != null)
            {
                var rankString = this._getTextOptionResult(rankTextOption, "#val");
                _flowTitleView = this._createFlowTitleView(rankString, rankTextOption);
            }
            else
            {
                _flowTitleView = null;
            }

            // The left and right rank labels both use _RankflowFlowRankView and both default to
            // the series name; the scope only selects which text option supplies each one.
            var headRankLeftTextOption = this._getTextOption("leftRank");
            if (headRankLeftTextOption != null)
            {
                var headRankLeftString = this._getTextOptionResult(headRankLeftTextOption, "#ser_name");
                _flowLeftRankView = this._createFlowLeftRankView(headRankLeftString, headRankLeftTextOption);
            }
            else
            {
                _flowLeftRankView = null;
            }

            var headRankRightTextOption = this._getTextOption("rightRank");
            if (headRankRightTextOption != null)
            {
                var headRankRightString = this._getTextOptionResult(headRankRightTextOption, "#ser_name");
                _flowRightRankView = this._createFlowRightRankView(headRankRightString, headRankRightTextOption);
            }
            else
            {
                _flowRightRankView = null;
            }
        }
    
        private IRankflowLabelView _createFlowHeadView(string text, IRankflowPlotConfigTextOption headOption)
        {

            return new _RankflowFlowHeadRankView(this, text, headOption);
        }

        private IRankflowLabelView _createFlowTitleView(string text, IRankflowPlotConfigTextOption headOption)
        {
            return new _RankflowFlowTitleView(this, text, headOption);
        }

        private IRankflowLabelView _createFlowLeftRankView(string text, IRankflowPlotConfigTextOption headOption)
        {
            return new _RankflowFlowRankView(this, text, headOption);
        }

        private IRankflowLabelView _createFlowRightRankView(string text, IRankflowPlotConfigTextOption headOption)
        {
            return new _RankflowFlowRankView(this, text, headOption);
        }

        /// <summary>
        /// Returns the first config text option whose scope matches, or null when none does; later
        /// entries with the same scope are ignored. The matching entry is cast to the rankflow text
        /// option type.
        /// </summary>
        private IRankflowPlotConfigTextOption _getTextOption(string scope)
        {
            foreach (var configTextOption in _ownerView._getDefinition()._plotOption.config.text)
            {
                if (configTextOption.scope == scope)
                {
                    return (IRankflowPlotConfigTextOption)configTextOption;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the option's template, or the given default token when the option or its template
        /// is null. The template is parsed, then evaluated against a proxy over this flow, so
        /// tokens resolve to this flow's rank and detail values, formatted with the option's format
        /// settings.
        /// </summary>
        private string _getTextOptionResult(IRankflowPlotConfigTextOption textOption, string type)
        {
            var template = textOption == null || textOption.template == null
                ? type
                : textOption.template;

            var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntaxExpression = syntaxEngine.parse(template);

            var formatOption = (textOption == null) ? null : textOption.format;
            var templateProxy = new _FlowTemplateProxy(this, formatOption, _stringFormating);
            var plotDefinition = _getPlotView()._getDefinition();
            var plotConfigOption = plotDefinition._plotConfigOption;
            return syntaxEngine.evaluate(syntaxExpression, templateProxy, plotConfigOption.plugins, plotDefinition._pluginCollection);
        }

        protected override IStyleSplitSeriesCurve _createSeriesCurve(List<IRankflowNodeView> pointViews, ICreateSeriesCurveSegmentCallback<IRankflowNodeView, ILineAspectSeriesCurveSegment> curveSegmentCallback)
        {
            // Node views are joined by a rankflow-specific curve that splits into segments
            // produced by the callback from _createSeriesCurveSegmentCallback.
            return new _RankflowSeriesCurve(this, pointViews, curveSegmentCallback);
        }

        /// <summary>
        /// Null and NaN points are not shown for rankflow flows.
        /// </summary>
        protected override ShowNulls _getShowNulls()
        {
            return ShowNulls.none;
        }

        protected override ShowNulls _getShowNaNs()
        {
            return ShowNulls.none;
        }

        protected override IRankflowNodeView _createPointView(IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel)
        {
            return new _RankflowNodeView(this, categoryValue, pointDataModel, null);
        }

        protected override ICreateSeriesCurveSegmentCallback<IRankflowNodeView, ILineAspectSeriesCurveSegment> _createSeriesCurveSegmentCallback()
        {
            return (seriesCurve, pointViews, style) => new _RankflowFlowCurveSegment(seriesCurve, pointViews, style);
        }

        /// <summary>
        /// The fill follows the stroke only when the base colouring replaced the stroke object. If
        /// the stroke reference is unchanged, the fill is left as it was.
        /// </summary>
        protected override void _applyColor(IStyle style)
        {
            var color = style.stroke;
            base._applyColor(style);
            if (!object.ReferenceEquals(color, style.stroke))
            {
                style.fill = style.stroke;
            }
        }

        public int _getRankValue()
        {
            return _rankValue;
        }

        public IRankflowLabelView _getFlowHeadRankView()
        {
            return _flowHeadView;
        }

        public IRankflowLabelView _getFlowTitleView()
        {
            return _flowTitleView;
        }

        public IRankflowLabelView _getFlowLeftRankView()
        {
            return _flowLeftRankView;
        }

        public IRankflowLabelView _getFlowRightRankView()
        {
            return _flowRightRankView;
        }

        public void _traverseNodeView<TContext>(ITraverseViewCallBack<IRankflowNodeView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            // Visits each node view of this flow, as returned by _getPointViews, with the caller's
            // callback and context.
            _TraverseViewUtility._traverseViewArray<IRankflowNodeView, IRankflowNodeView, TContext>(callback, _getPointViews(), context);
        }

        /// <summary>
        /// The rank is passed in at construction; the template proxy reads it through _getRankValue
        /// and wraps it as a numeric value.
        /// </summary>
        private readonly int _rankValue;
        private readonly IStringFormatting _stringFormating; 
        /// <summary>
        /// Each label view stays null when the plot config has no text option for its scope.
        /// </summary>
        private IRankflowLabelView _flowHeadView;
        private IRankflowLabelView _flowTitleView;
        private IRankflowLabelView _flowLeftRankView;
        private IRankflowLabelView _flowRightRankView;
    }
}
