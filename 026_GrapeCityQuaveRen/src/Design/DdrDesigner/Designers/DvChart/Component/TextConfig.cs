/*
 * Wraps a plot's data-label text settings for the renderer. The connecting-line and text style
 * wrappers are built once, while positions, offset, overlap handling and template read through to
 * the model.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class TextConfig : ITextConfig
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.TextConfig _plotConfigText;

		public TextConfig(GrapeCity.QuaveRen.PageReportModel.DV.TextConfig plotConfigText, IExpressionEvaluatorService evaluatorService)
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

		/// <summary>
		/// The template string is returned raw and is not evaluated, unlike the titles wrapped
		/// elsewhere.
		/// </summary>
		public string Template => _plotConfigText.Template;

		public IStyle Style { get; }
	}
}
