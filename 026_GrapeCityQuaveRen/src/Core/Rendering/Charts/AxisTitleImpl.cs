/*
 * Adapts a report-model axis title into an IAxisTitle. TitleImpl supplies the caption, style,
 * position and vertical flag, and this class adds the text orientation. Each constructor passes
 * its arguments to the matching base constructor and keeps the same title typed as ChartAxisTitle,
 * so the orientation can be read without a cast.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using AxisTextOrientation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.AxisTextOrientation;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class AxisTitleImpl : TitleImpl, IAxisTitle, ITitle
	{
		private ChartAxisTitle axisTitle;

		public AxisTitleImpl(ChartAxisTitle title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory styleEvaluatorFactory)
			: base(title, expressionEvaluator, styleEvaluatorFactory)
		{
			axisTitle = title;
		}

		/// <summary>
		/// With this form the base may use the chart's no-rows message as the caption and the
		/// chart's style when the title is null. The base throws if the chart is null.
		/// </summary>
		public AxisTitleImpl(IChart chart, ChartAxisTitle title, IExpressionEvaluatorService expressionEvaluator, IStyleEvaluatorFactory renderingContext)
			: base(chart, title, expressionEvaluator, renderingContext)
		{
			axisTitle = title;
		}

		/// <summary>
		/// Gets the axis title text orientation.
		/// </summary>
		public AxisTextOrientation TextOrientation
		{
			get
			{
				// Only the chart-aware constructor can leave axisTitle null, since the other base
				// constructor rejects a null title. In that case Auto is returned. Otherwise the
				// model value is converted by its underlying numeric value.
				if (axisTitle != null)
					return (AxisTextOrientation)axisTitle.TextOrientation;
				return AxisTextOrientation.Auto;
			}
		}
	}
}
