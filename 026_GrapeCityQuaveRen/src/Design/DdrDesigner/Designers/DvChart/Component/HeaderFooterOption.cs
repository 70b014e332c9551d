/*
 * Wraps a chart header or footer model for the renderer. The title is evaluated on each read,
 * height and alignment pass straight through, and the two style wrappers are built once.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class HeaderFooterOption : IHeaderFooterOption
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.HeaderFooterOption _chartHeader;
		private readonly IExpressionEvaluatorService _evaluatorService;

		public HeaderFooterOption(GrapeCity.QuaveRen.PageReportModel.DV.HeaderFooterOption chartHeader, IExpressionEvaluatorService evaluatorService)
		{
			_chartHeader = chartHeader;
			_evaluatorService = evaluatorService;
			TextStyle = new DesignStyle(chartHeader.TextStyle, evaluatorService);
			Style = new DesignStyle(chartHeader.Style, evaluatorService);
		}

		/// <summary>
		/// The evaluated title is cast directly to string, and a null result becomes an empty
		/// string. A result of any other type makes the cast throw InvalidCastException, unlike the
		/// Utils.Evaluate&lt;string&gt; path used for the legend and axis titles.
		/// </summary>
		public string Title => (string)_evaluatorService.Evaluate(_chartHeader.Title) ?? string.Empty;

		public double? Height => _chartHeader.Height;

		public HAlign HAlign => _chartHeader.HAlign;

		public VAlign VAlign => _chartHeader.VAlign;

		public IStyle TextStyle { get; }

		public IStyle Style { get; }
	}
}
