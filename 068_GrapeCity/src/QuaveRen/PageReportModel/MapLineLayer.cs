/*
 * A vector layer that owns a list of MapLine elements plus a layer-level template and rule set,
 * all created by the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapLineLayer : MapVectorLayer
	{
		public MapLineLayer()
		{
			MapLines = new List<MapLine>();
			MapLineTemplate = new MapLineTemplate();
			MapLineRules = new MapLineRules();
		}


		public MapLineTemplate MapLineTemplate { get; set; }

		public MapLineRules MapLineRules { get; set; }

		public IList<MapLine> MapLines { get; private set; }

		/// <summary>
		/// Cast is lazy, so Elements reflects the MapLines list as it is when enumerated.
		/// </summary>
		public override IEnumerable<MapSpatialElement> Elements => MapLines.Cast<MapSpatialElement>();

		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// Base expressions first, then template, rules and each line's in list order; a null
			// template or rule set is skipped.
			return base.GetExpressions()
			.Concat(MapLineTemplate == null ? Enumerable.Empty<ExpressionInfo>() : MapLineTemplate.GetExpressions())
			.Concat(MapLineRules == null ? Enumerable.Empty<ExpressionInfo>() : MapLineRules.GetExpressions())
			.Concat(MapLines.SelectMany((MapLine l) => l.GetExpressions()));
		}
	}
}
