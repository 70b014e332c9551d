/*
 * Names the primary grid lines of a map; the constructor adds nothing and hands the definition,
 * evaluator and style factory to MapGridLinesBase.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using MapGridLines = GrapeCity.QuaveRen.PageReportModel.MapGridLines;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MapGridLinesPrimary : MapGridLinesBase
	{
		public MapGridLinesPrimary(MapGridLines definition, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory)
			: base(definition, evaluator, styleFactory)
		{
		}
	}
}
