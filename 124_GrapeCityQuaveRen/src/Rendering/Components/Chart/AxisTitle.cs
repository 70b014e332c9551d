/*
 * Wraps an axis title definition so rendering can read its text orientation, while all other title
 * behaviour comes from the base title class. Both constructors keep the same definition object for
 * the orientation lookup, and the second also ties the title to a chart.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a title for axis.
    /// </summary>
    internal sealed class AxisTitle : TitleImpl, IAxisTitle
    {
        private ChartAxisTitle _axisTitle;

        public AxisTitle(ChartAxisTitle title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
            : base(title, expressionEvaluator, styleEvaluatorFactory)
        {
            _axisTitle = title;
        }

        public AxisTitle(IChart chart, ChartAxisTitle title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory renderingContext)
            : base(chart, title, expressionEvaluator, renderingContext)
        {
            _axisTitle = title;
        }

        public AxisTextOrientation TextOrientation
        {
            get
            {
                // A null definition gives Auto orientation instead of throwing, so callers always
                // get a usable value.
                return _axisTitle != null ? _axisTitle.TextOrientation : AxisTextOrientation.Auto;
            }
        }
    }
}
