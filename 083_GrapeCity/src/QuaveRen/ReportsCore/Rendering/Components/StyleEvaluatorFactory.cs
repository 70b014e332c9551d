/*
 * Factory that answers every style evaluator request with a new DesignStyle built from the given
 * style and expression evaluator service.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
	internal sealed class StyleEvaluatorFactory : IStyleEvaluatorFactory
	{
		public IStyle CreateStyleEvaluator(Style style, IExpressionEvaluatorService expressionEvaluatorService)
		{
			return new DesignStyle(style, expressionEvaluatorService);
		}
	}
}
