/*
 * Wraps a report-model chart axis title for rendering. The title goes to the base constructor and
 * is also kept here as its own typed reference, so the axis-specific text orientation can be read
 * from it.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using Rpt = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	internal sealed class AxisTitle : TitleImpl, IAxisTitle
	{
		private Rpt.ChartAxisTitle _axisTitle;

		public AxisTitle(Rpt.ChartAxisTitle title, Expressions.IExpressionEvaluatorService expressionEvaluator,
			IStyleEvaluatorFactory styleEvaluatorFactory)
			: base(title, expressionEvaluator, styleEvaluatorFactory)
		{
			_axisTitle = title;
		}

		public AxisTitle(IChart chart, Rpt.ChartAxisTitle title, Expressions.IExpressionEvaluatorService expressionEvaluator,
			IStyleEvaluatorFactory renderingContext)
			: base(chart, title, expressionEvaluator, renderingContext)
		{
			_axisTitle = title;
		}

		public AxisTextOrientation TextOrientation
		{
			// A null title yields the enum's zero value instead of throwing.
			get { return _axisTitle != null ? _axisTitle.TextOrientation : (AxisTextOrientation)default; }
		}
	}
}
