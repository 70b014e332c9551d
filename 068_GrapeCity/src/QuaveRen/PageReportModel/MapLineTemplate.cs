using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapLineTemplate : MapSpatialElementTemplate
	{
		public MapLineTemplate()
		{
			// Width is a length string such as "3.75pt", kept as expression text rather than a
			// parsed value.
			Width = Defaults.Width;
			LabelPlacement = Defaults.LabelPlacement.ToString();
		}

		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(Defaults.Width)]
		public ExpressionInfo Width { get; set; }

		[ExpressionBaseType(typeof(LineLabelPlacement))]
		[DefaultValue(Defaults.LabelPlacement)]
		public ExpressionInfo LabelPlacement { get; set; }

		/// <summary>
		/// All settings, base template ones included, are copied, and the expression objects are
		/// shared with the source rather than duplicated. The Style is cloned.
		/// </summary>
		public override object Clone()
		{
			var obj = (MapLineTemplate)MemberwiseClone();
			if (Style != null)
				obj.Style = (Style)((System.ICloneable)Style).Clone();
			return obj;
		}

		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The template's own expressions follow those of the base template.
			return base.GetExpressions().Concat(new[] { Width, LabelPlacement });
		}

		public enum LineLabelPlacement
		{
			Above,
			Center,
			Below
		}

		public static class Defaults
		{
			public const string Width = "3.75pt";
			public const LineLabelPlacement LabelPlacement = LineLabelPlacement.Above;
		}
	}
}
