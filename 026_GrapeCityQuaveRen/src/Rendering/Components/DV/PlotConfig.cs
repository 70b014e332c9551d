/*
 * Presents a plot's model configuration as IPlotConfig. Scalar settings such as angles, opacities
 * and flags are forwarded from the model on every read. Style and SymbolStyle are produced by the
 * style evaluator factory on first read and cached. The nested Text and Tooltip settings are
 * wrapped in TextConfig and TooltipConfig objects the same way, with TextConfig receiving this
 * object's evaluator and factory.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Config for chart <see cref="GrapeCity.QuaveRen.PageReportModel.DV.Plot"/>.
    /// </summary>
    public class PlotConfig : IPlotConfig
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig _plotConfig;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;

        /// <summary>
        /// Lazy caches filled on first read of the matching property. Each wrapper is then reused,
        /// so its evaluators are built once per PlotConfig instance.
        /// </summary>
        private IStyle _style;
        private IStyle _symbolStyle;
        /// <summary>
        /// If the model's Text is null, creating TextConfig throws ArgumentNullException. The field
        /// stays null, so every read of Text throws again.
        /// </summary>
        private ITextConfig _text;
        /// <summary>
        /// Built from the tooltip model alone: TooltipConfig takes no evaluator and returns its
        /// template unchanged. A null model Tooltip makes each read throw ArgumentNullException.
        /// </summary>
        private ITooltipConfig _tooltip;

        /// <summary>
        /// Initializes a new <see cref="PlotConfig"/> instance.
        /// </summary>
        /// <param name="plotConfig">Model for plot config.</param>
        /// <param name="expressionEvaluator">Expression evaluator.</param>
        /// <param name="styleEvaluatorFactory">Style evaluator factory</param>
        public PlotConfig(GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig plotConfig, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
        {
            _plotConfig = plotConfig ?? throw new ArgumentNullException(nameof(plotConfig));
            _expressionEvaluator = expressionEvaluator ?? throw new ArgumentNullException(nameof(expressionEvaluator));
            // Only the model and evaluator are checked; the factory is first used when a style is
            // read.
            _styleEvaluatorFactory = styleEvaluatorFactory;
        }

        ///<inheritdoc/>
        public GrapeCity.QuaveRen.PageReportModel.Action Action => _plotConfig.Action;
        ///<inheritdoc/>
        public bool BarLines => _plotConfig.BarLines;
        ///<inheritdoc/>
        public ClippingMode ClippingMode => _plotConfig.ClippingMode;
        ///<inheritdoc/>
        public double Offset => _plotConfig.Offset;
        ///<inheritdoc/>
        public double Opacity => _plotConfig.Opacity;
        ///<inheritdoc/>
        public double SymbolOpacity => _plotConfig.SymbolOpacity;
        ///<inheritdoc/>
        public ShowNulls ShowNulls => _plotConfig.ShowNulls;
        ///<inheritdoc/>
        public bool Radial => _plotConfig.Radial;
        ///<inheritdoc/>
        public int StartAngle => _plotConfig.StartAngle;
        ///<inheritdoc/>
        public int Sweep => _plotConfig.Sweep;
        ///<inheritdoc/>
        public double InnerRadius => _plotConfig.InnerRadius;
        ///<inheritdoc/>
        public IStyle Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(_plotConfig.Style, _expressionEvaluator));
        ///<inheritdoc/>
        public IStyle SymbolStyle => _symbolStyle ?? (_symbolStyle = _styleEvaluatorFactory.CreateStyleEvaluator(_plotConfig.SymbolStyle, _expressionEvaluator));
        ///<inheritdoc/>
        public SymbolShape SymbolShape => _plotConfig.SymbolShape;
        ///<inheritdoc/>
        public bool SwapAxes => _plotConfig.SwapAxes;
        ///<inheritdoc/>
        public bool Symbols => _plotConfig.Symbols;
        ///<inheritdoc/>
        public LineAspect LineAspect => _plotConfig.LineAspect;
        ///<inheritdoc/>
        public ITextConfig Text => _text ?? (_text = new TextConfig(_plotConfig.Text, _expressionEvaluator, _styleEvaluatorFactory));
        ///<inheritdoc/>
        public ITooltipConfig Tooltip => _tooltip ?? (_tooltip = new TooltipConfig(_plotConfig.Tooltip));
    }
}
