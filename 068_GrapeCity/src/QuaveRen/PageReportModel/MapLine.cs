/*
 * Models a map line element: a boolean UseCustomLineTemplate expression defaulting to "False", and
 * an optional MapLineTemplate whose expressions GetExpressions appends.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapLine : MapSpatialElement
	{
		public const string DefaultUseCustomLineTemplate = "False";

		public MapLine ()
		{
			UseCustomLineTemplate = DefaultUseCustomLineTemplate;
		}

		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(typeof(ExpressionInfo), "False")]
		public ExpressionInfo UseCustomLineTemplate { get; set; }

		public MapLineTemplate MapLineTemplate { get; set; }

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The flag always comes first; the template, null unless assigned, adds its
			// expressions only when set.
			IEnumerable<ExpressionInfo> exprs = new[] { UseCustomLineTemplate };

			if (MapLineTemplate != null)
				exprs = exprs.Concat(MapLineTemplate.GetExpressions());

			return exprs;
		}
	}
}
