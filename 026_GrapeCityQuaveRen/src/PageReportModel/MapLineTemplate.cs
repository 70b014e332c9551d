using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
namespace GrapeCity.QuaveRen.PageReportModel {
	/// <summary>
	/// Adds a width and a label placement to the base spatial element template, starting at 3.75pt
	/// and Above through Defaults.
	/// </summary>
	public sealed class MapLineTemplate : MapSpatialElementTemplate
	{
		public MapLineTemplate()
		{
			Width = Defaults.Width;
			// The enum name "Above" is stored, which agrees with the DefaultValue attribute on
			// LabelPlacement.
			LabelPlacement = Defaults.LabelPlacement.ToString();
		}

		public static class Defaults
		{
			public const string Width = "3.75pt";
			public const LineLabelPlacement LabelPlacement = LineLabelPlacement.Above;
		}
		
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(Defaults.Width)]
		public ExpressionInfo Width { get; set; }
		
		public enum LineLabelPlacement
		{
			Above,
			Center,
			Below
		}

		[ExpressionBaseType(typeof(LineLabelPlacement))]
		[DefaultValue(Defaults.LabelPlacement)]
		public ExpressionInfo LabelPlacement { get; set; }

		/// <summary>
		/// All settings, base template ones included, are copied, and the expression objects are
		/// shared with the original rather than duplicated. The Style is cloned.
		/// </summary>
		public override object Clone()
		{
			var result = (MapLineTemplate)MemberwiseClone();
			// Without this step the copy and the original would share one Style, and a change to
			// one would show in both.
			if (Style != null)
				result.Style = (Style)((System.ICloneable)Style).Clone();
			return result;
		}

		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// Width and LabelPlacement come after all of the base template's expressions, in that
			// order.
			return base.GetExpressions().Concat(new[] { Width, LabelPlacement });
		}
	}
}
