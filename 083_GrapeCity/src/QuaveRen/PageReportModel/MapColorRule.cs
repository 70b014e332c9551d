using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a layer.
	/// </summary>
	public abstract class MapColorRule : MapAppearanceRule
	{
		/// <summary>
		/// Defines whether this color rule should be included in the color scale of the parent map.
		/// </summary>
		[DefaultValue(true)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo ShowInColorScale { get; set; }

		/// <inheritdoc />
		protected MapColorRule() => ShowInColorScale = ExpressionInfo.Parse(true.ToString(), ExpressionResultType.Boolean);

		/// <inheritdoc />
		public override IEnumerable<ExpressionInfo> GetExpressions() => base.GetExpressions().Concat(new[]
		{
			ShowInColorScale
		});
	}
}
