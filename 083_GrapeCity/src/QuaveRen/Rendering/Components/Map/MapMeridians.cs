/*
 * Meridian grid lines; the constructor only forwards its arguments to MapGridLines.
 */
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapMeridians : MapGridLines
	{
		public MapMeridians(PageReportModel.MapGridLines definition, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory)
			: base(definition, evaluator, styleFactory)
		{
		}
	}
}
