/*
 * Wraps the report model's DV chart objects (custom labels, pointers, rules, overlays, plots, text
 * and tooltip settings) in adapter classes that expose the rendering-component interfaces to the
 * designer. Each adapter keeps the model object and reads most properties through to it on every
 * access, while values stored as expressions go through the shared expression evaluator. The
 * collection classes project each model item into an adapter once, at construction. Style wrappers
 * and Rule's property collection are also built in the constructors, so they are fixed from then
 * on.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
  /// <summary>
  /// Each model CustomLabel becomes a PlotLabel that shares the same evaluator. ToList materializes
  /// the list at construction, so labels added to the model collection later are not included. A
  /// null plots argument throws from Select before the base constructor runs.
  /// </summary>
  class PlotLabelsCollection: ItemCollection<ICustomLabel>
    {
        public PlotLabelsCollection(Collection<PageReportModel.DV.CustomLabel> plots, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluator)
            : base(plots.Select(x => new PlotLabel(x, evaluator)).ToList<ICustomLabel>()) { }
    }
    /// <summary>
    /// Follows the same snapshot pattern as PlotLabelsCollection, wrapping each model Pointer in a
    /// PlotPointer.
    /// </summary>
    class PlotPointersCollection : ItemCollection<IPointer>
    {
        public PlotPointersCollection(Collection<PageReportModel.DV.Pointer> plots, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluator)
            : base(plots.Select(x => new PlotPointer(x, evaluator)).ToList<IPointer>()) { }
    }

    /// <summary>
    /// Follows the same snapshot pattern, wrapping each model RuleProperty in a RuleProperty
    /// adapter.
    /// </summary>
    class ActionPropertyCollection : ItemCollection<IRuleProperty>
    {
        public ActionPropertyCollection(Collection<PageReportModel.DV.RuleProperty> actionProperties, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluator)
            : base(actionProperties.Select(x => new RuleProperty(x, evaluator)).ToList<IRuleProperty>()) { }
    }

    /// <summary>
    /// TargetProperty is passed straight through, while Value is the evaluated form of the model's
    /// expression.
    /// </summary>
    class RuleProperty : IRuleProperty
    {
        readonly GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService _expressionEvaluator;
        readonly PageReportModel.DV.RuleProperty _actionProp;
        public RuleProperty(PageReportModel.DV.RuleProperty ruleProp, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService expressionEvaluator)
        {
            _actionProp = ruleProp ?? throw new System.ArgumentNullException("ruleProp");
            _expressionEvaluator = expressionEvaluator ?? throw new System.ArgumentNullException("expressionEvaluator");
        }

        public PageReportModel.DV.TargetProperty TargetProperty => _actionProp.TargetProperty;

        /// <summary>
        /// The expression is evaluated on every read and the result is not cached, so a change to
        /// the model shows up on the next access. Any exception from the evaluator reaches the
        /// caller, unlike PlotPointer.End.
        /// </summary>
        public object Value => _expressionEvaluator.Evaluate(_actionProp.Value);
    }

    class Rule : IRule
    {
        readonly GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService _expressionEvaluator;
        readonly PageReportModel.DV.Rule _rule;
        public Rule(PageReportModel.DV.Rule rule, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService expressionEvaluator)
        {
            _rule = rule ?? throw new System.ArgumentNullException("rule");
            _expressionEvaluator = expressionEvaluator ?? throw new System.ArgumentNullException("expressionEvaluator");
            // The property collection is built once here. Rule properties added to the model rule
            // afterwards will not appear in Properties.
            Properties = new ActionPropertyCollection(rule.RuleProperties, _expressionEvaluator);
        }
        public string Name => _rule.Name;

        /// <summary>
        /// The condition is handed out as an unevaluated expression, so evaluating it is left to
        /// the caller.
        /// </summary>
        public Enterprise.Data.Expressions.ExpressionInfo Condition => _rule.Condition;
        public IItemCollection<IRuleProperty> Properties { get; }

    }
    class Overlay : IOverlay
    {

        readonly GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService _expressionEvaluator;
        readonly PageReportModel.DV.Overlay _overlay;
        public Overlay(PageReportModel.DV.Overlay overlay, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService expressionEvaluator)
        {
            _overlay = overlay ?? throw new System.ArgumentNullException("overlay");
            _expressionEvaluator = expressionEvaluator ?? throw new System.ArgumentNullException("expressionEvaluator");
            // This writes to the model itself: when the overlay's default border style is
            // inherited, "Solid" is stored in the model. It has to run before the DesignStyle is
            // created so the wrapper sees the updated style.
            if (PageReportModel.StyleExpressionExtensions.IsInheritedValue(overlay.Style.BorderStyle.Default))
                overlay.Style.BorderStyle.Default = (Enterprise.Data.Expressions.ExpressionInfo)"Solid";
            Style = new DesignStyle(overlay.Style, _expressionEvaluator);
        }

        public string Name => _overlay.Name;

        public OverlayType Type => _overlay.Type;

        public DisplayType Display => _overlay.Display;

        public IStyle Style { get; }

        public string Field => _overlay.Field;

        public DetailLevel DetailLevel => _overlay.DetailLevel;

        /// <summary>
        /// Value is returned exactly as stored in the model, with no expression evaluation.
        /// </summary>
        public object Value => _overlay.Value;

        public string LegendLabel => _overlay.LegendLabel;

        public AxisType Axis => _overlay.Axis;

        public ReferenceLineAggregateType AggregateType => _overlay.AggregateType;

        public double Start => _overlay.Start;

        public double End => _overlay.End;

        public int Order => _overlay.Order;

        public int Period => _overlay.Period;

        public int ForwardForecastPeriod => _overlay.ForwardForecastPeriod;

        public int BackwardForecastPeriod => _overlay.BackwardForecastPeriod;

        public double? Intercept => _overlay.Intercept;
    }


    class PlotPointer : IPointer
    {
        readonly GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService _expressionEvaluator;
        readonly PageReportModel.DV.Pointer _pointer;
        public PlotPointer(PageReportModel.DV.Pointer pointer, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService expressionEvaluator)
        {
            _pointer = pointer ?? throw new System.ArgumentNullException("pointer");
            _expressionEvaluator = expressionEvaluator ?? throw new System.ArgumentNullException("expressionEvaluator");
            Style = new DesignStyle(_pointer.Style, _expressionEvaluator);
        }


        public IStyle Style { get; }


        /// <summary>
        /// The end value is evaluated as a double on each read.
        /// </summary>
        public double End
        {
            get
            {
                try
                {
                    return _expressionEvaluator.Evaluate<double>(_pointer.End);
                }
                catch
                {
                    return 0;
                }
            }
        }

       
        public PageReportModel.Length NeedleWidth => _pointer.NeedleWidth;

        public PageReportModel.Length NeedlePinWidth => _pointer.NeedlePinWidth;

    }

    class PlotLabel : ICustomLabel
    {
        readonly GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService _expressionEvaluator;
        readonly PageReportModel.DV.CustomLabel _label;
        public PlotLabel(PageReportModel.DV.CustomLabel label, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService expressionEvaluator)
        {
            _label = label ?? throw new System.ArgumentNullException("label");
            _expressionEvaluator = expressionEvaluator ?? throw new System.ArgumentNullException("expressionEvaluator");
            Style = new DesignStyle(label.Style, _expressionEvaluator);
        }


        public IStyle Style { get; }

        public PageReportModel.Length OffsetX => _label.OffsetX;

        public PageReportModel.Length OffsetY => _label.OffsetY;

        /// <summary>
        /// The label text is shown in its display-name form rather than evaluated, so the designer
        /// shows the expression instead of a computed value.
        /// </summary>
        public string Text => Rendering.Components.DV.ExpressionInfoExtensions.GetDisplayName(_label.Text);
    }

    class Plot : IPlot
    {

        readonly PageReportModel.DV.Plot _plot;


        /// <summary>
        /// There is no null check on plot, so a null argument throws when plot.Config is read.
        /// </summary>
        public Plot(PageReportModel.DV.Plot plot, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluatorService)
        {
            _plot = plot;
            Config = new PlotConfig(plot.Config, evaluatorService, plot.PlotChartType);
            // When the model plot has no encoding values, stub encodings built from the plot are
            // used so the designer has something to show. The choice is made once here, so
            // encodings added to the model later do not replace the stub.
            Encodings = plot.Encodings.Values.Count > 0 ? _plot.Encodings : Designers.DvChart.UI.PlotEncodingStub.MakeStabEncodings(_plot);
        }

        public PageReportModel.DV.PlotChartType PlotChartType => _plot.PlotChartType;

        public PageReportModel.DV.ChartType Type => _plot.Type;

        public string Name => _plot.Name;

        public PageReportModel.DV.PlotEncodings Encodings { get; }

        public IPlotConfig Config { get; }
    }

    class TooltipConfig : ITooltipConfig
    {
        readonly PageReportModel.DV.TooltipConfig _plotConfigTooltip;

        /// <summary>
        /// The argument is not checked for null; a null value only fails when Template is first
        /// read.
        /// </summary>
        public TooltipConfig(PageReportModel.DV.TooltipConfig plotConfigTooltip)
        {
            _plotConfigTooltip = plotConfigTooltip;
        }

        public string Template => _plotConfigTooltip.Template;
    }
    class TextConfig : ITextConfig
        {
            readonly PageReportModel.DV.TextConfig _plotConfigText;
            /// <summary>
            /// plotConfigText is dereferenced right away to build both style wrappers, so a null
            /// argument throws here.
            /// </summary>
            public TextConfig(PageReportModel.DV.TextConfig plotConfigText, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluatorService)
            {
                _plotConfigText = plotConfigText;
                ConnectingLine = new DesignStyle(plotConfigText.ConnectingLine, evaluatorService);
                Style = new DesignStyle(plotConfigText.Style, evaluatorService);

        }

            public IStyle ConnectingLine { get; }

            public LinePosition LinePosition => _plotConfigText.LinePosition;

            public double Offset => _plotConfigText.Offset;

            public OverlappingLabels OverlappingLabels => _plotConfigText.OverlappingLabels;

            public TextPosition TextPosition => _plotConfigText.TextPosition;

            public string Template => _plotConfigText.Template;

            public IStyle Style { get; }
        }

    static class Helper
    {
        /// <summary>
        /// This extension method turns a length-like expression into a string and returns defVal in
        /// three cases: the evaluator is null, the expression is null or empty, or evaluation
        /// yields null. A Length result goes through Length's explicit string conversion. Any other
        /// value goes through Convert.ToString, so an evaluated integer 5 becomes "5". Evaluation
        /// exceptions are not caught.
        /// </summary>
        public static string EvaluateLength(this GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluator, 
                                            Enterprise.Data.Expressions.ExpressionInfo exp,
                                            string defVal = "")
        {
            if (evaluator == null || Enterprise.Data.Expressions.ExpressionExtensions.IsNullOrEmpty(exp))
                return defVal;
            var val = evaluator.Evaluate(exp);
            if (val == null)
                return defVal;
            if (val is PageReportModel.Length)
                return (string)(PageReportModel.Length)val;
            return System.Convert.ToString(val);
        }
    }
}
