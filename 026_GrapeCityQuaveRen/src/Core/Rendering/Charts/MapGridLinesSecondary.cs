/*
 * Names the secondary grid lines of a map; the constructor adds nothing and hands the definition,
 * evaluator and style factory to MapGridLinesBase.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using MapGridLines = GrapeCity.QuaveRen.PageReportModel.MapGridLines;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MapGridLinesSecondary : MapGridLinesBase
	{
		public MapGridLinesSecondary(MapGridLines definition, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory)
			: base(definition, evaluator, styleFactory)
		{
		}
	}
}
