/*
 * A vector layer that holds map lines along with one line template and one set of line rules, all
 * created by the constructor. Elements exposes the lines as base spatial elements. GetExpressions
 * chains the base layer's expressions, then the template's and the rules' when they are set, then
 * each line's in list order.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapLineLayer : MapVectorLayer
	{
        public MapLineLayer()
        {
            this.MapLines = new List<MapLine>();
            this.MapLineTemplate = new MapLineTemplate();
            this.MapLineRules = new MapLineRules();
        }

		public MapLineTemplate MapLineTemplate { get; set; }

		public MapLineRules MapLineRules { get; set; }

		/// <summary>
		/// The setter is private, so the list is created once in the constructor and callers add
		/// lines to it rather than replace it.
		/// </summary>
		public IList<MapLine> MapLines { get; private set; }

		public override IEnumerable<MapSpatialElement> Elements => this.MapLines.Cast<MapSpatialElement>();

		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			var iterator = base.GetExpressions();
			if (MapLineTemplate != null)
				iterator = iterator.Concat(MapLineTemplate.GetExpressions());
			if (MapLineRules != null)
				iterator = iterator.Concat(MapLineRules.GetExpressions());
			// Concat and SelectMany are lazy, so lines added before the result is enumerated are
			// still included.
			return iterator.Concat(MapLines.SelectMany(l => l.GetExpressions()));
		}
	}
}
