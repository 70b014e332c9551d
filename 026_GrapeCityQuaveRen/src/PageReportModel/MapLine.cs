/*
 * Describes one line element of a map, adding a custom-template flag and a line template to the
 * base spatial element. GetExpressions returns the flag first, then the template's expressions
 * only when a template is set.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapLine : MapSpatialElement
	{
		public const string DefaultUseCustomLineTemplate = "False";

		public MapLine(): base()
		{
			// The text "False" agrees with the DefaultValue attribute, so a new line starts with
			// the custom template off.
			UseCustomLineTemplate = DefaultUseCustomLineTemplate;
		}

		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(typeof(ExpressionInfo), DefaultUseCustomLineTemplate)]
		public ExpressionInfo UseCustomLineTemplate { get; set; }

		public MapLineTemplate MapLineTemplate { get; set; }

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			// A one-item array lets the template's expressions be joined with Concat without a
			// separate iterator method.
			var iterator = new[] { UseCustomLineTemplate }.AsEnumerable();
			if (MapLineTemplate != null)
				iterator = iterator.Concat(MapLineTemplate.GetExpressions());
			return iterator;
		}
	}
}
