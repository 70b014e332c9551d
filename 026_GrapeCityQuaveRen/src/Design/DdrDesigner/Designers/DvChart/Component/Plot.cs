/*
 * Wraps one model plot for the renderer. It builds the config wrapper once and decides at
 * construction which encodings to expose; the type and name read through.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.Expressions;
using ChartType = GrapeCity.QuaveRen.PageReportModel.ChartType;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class Plot : IPlot
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.Plot _plot;

		public Plot(GrapeCity.QuaveRen.PageReportModel.DV.Plot plot, IExpressionEvaluatorService evaluatorService)
		{
			_plot = plot;
			Config = new PlotConfig(plot.Config, evaluatorService);
			// When the model plot has no encoding values, encodings from
			// PlotEncodingStub.MakeStabEncodings are used instead. The choice is made once here,
			// so encodings added to the model later are not seen.
			Encodings = plot.Encodings.Values.Count > 0 ? _plot.Encodings : PlotEncodingStub.MakeStabEncodings(_plot);
		}

		public ChartType Type => _plot.Type;

		public string Name => _plot.Name;

		public PlotEncodings Encodings { get; }

		public IPlotConfig Config { get; }
	}
}
