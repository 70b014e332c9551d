/*
 * Wraps the chart-wide legend settings for the renderer. The hidden flag, orientation, position
 * and wrapping are read from the model on each access. The three style wrappers are built once
 * with the given evaluator. The evaluator is handed only to those styles and is not stored.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Expressions;
using Position = GrapeCity.QuaveRen.PageReportModel.Position;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class GlobalLegend : IGlobalLegendOption
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption _chartLegend;

		public GlobalLegend(GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption chartLegend, IExpressionEvaluatorService evaluator)
		{
			_chartLegend = chartLegend;
			Style = new DesignStyle(chartLegend.Style, evaluator);
			TextStyle = new DesignStyle(chartLegend.TextStyle, evaluator);
			TitleStyle = new DesignStyle(chartLegend.TitleStyle, evaluator);
		}

		public bool Hidden => _chartLegend.Hidden;

		public Orientation Orientation => _chartLegend.Orientation;

		public Position Position => _chartLegend.Position;

		public IStyle Style { get; }

		public IStyle TextStyle { get; }

		public IStyle TitleStyle { get; }

		public bool Wrapping => _chartLegend.Wrapping;
	}
}
