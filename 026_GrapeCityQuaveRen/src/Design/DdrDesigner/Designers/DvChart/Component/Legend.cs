/*
 * Wraps one plot-area legend for the renderer. Flags, orientation, position and type are read from
 * the model each time. The title is evaluated on every read through the stored evaluator. The
 * three style wrappers are created once in the constructor.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Expressions;
using Position = GrapeCity.QuaveRen.PageReportModel.Position;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class Legend : ILegendOption
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.LegendOption _legendOption;
		private readonly IExpressionEvaluatorService _evaluator;

		public Legend(GrapeCity.QuaveRen.PageReportModel.DV.LegendOption legendOption, IExpressionEvaluatorService evaluator)
		{
			_legendOption = legendOption;
			_evaluator = evaluator;
			Style = new DesignStyle(legendOption.Style, evaluator);
			TextStyle = new DesignStyle(legendOption.TextStyle, evaluator);
			TitleStyle = new DesignStyle(legendOption.TitleStyle, evaluator);
		}

		public bool Hidden => _legendOption.Hidden;

		public Orientation Orientation => _legendOption.Orientation;

		public Position Position => _legendOption.Position;

		public IStyle Style { get; }

		public IStyle TextStyle { get; }

		/// <summary>
		/// A null evaluation result becomes an empty string, so Title never returns null.
		/// </summary>
		public string Title => Utils.Evaluate<string>(_evaluator, _legendOption.Title) ?? string.Empty;

		public IStyle TitleStyle { get; }

		public LegendType Type => _legendOption.Type;
	}
}
