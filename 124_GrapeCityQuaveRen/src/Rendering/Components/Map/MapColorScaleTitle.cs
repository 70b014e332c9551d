/*
 * Adapts a report-model color scale title to the render-time interface. The caption expression is
 * evaluated, and the style is built, only when each is first read, and the result is then cached.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal class MapColorScaleTitle : IMapColorScaleTitle
	{
		private readonly Lazy<string> _caption;
		private readonly Lazy<IStyle> _style;

		public MapColorScaleTitle(PageReportModel.MapColorScaleTitle mapColorScaleTitle,
			IExpressionEvaluatorService evaluator,
			IStyleFactory styleFactory)
		{
			// Both lambdas capture the constructor arguments. Evaluation therefore runs against
			// the evaluator as it stands when Caption or Style is first read, not when the object
			// is constructed.
			_caption = new Lazy<string>(() => (string)evaluator.Evaluate(mapColorScaleTitle.Caption));
			_style = new Lazy<IStyle>(() => styleFactory.Create(mapColorScaleTitle.Style, evaluator));
		}
		public string Caption => _caption.Value;
		public IStyle Style => _style.Value;
	}
}
