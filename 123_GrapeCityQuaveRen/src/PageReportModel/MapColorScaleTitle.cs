using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the title of the Map's Color Scale element.
	/// </summary>
	public sealed class MapColorScaleTitle
	{
		/// <summary>
		/// Initializes a new instance of the MapColorScaleTitle class.
		/// </summary>
		public MapColorScaleTitle()
		{
			// Caption starts as an expression made from an empty string rather than null, so
			// GetExpressions yields a usable expression for a new title.
			Caption = ExpressionInfo.FromString(string.Empty);
			Style = new Style
			{
				FontSize = FontSizeDefaultValue,
				FontWeight = FontWeightDefaultValue
			};
		}

		/// <summary>
		/// Gets/sets a caption of color scale title.
		/// </summary>
		public ExpressionInfo Caption { get; set; }
		/// <summary>
		/// Gets/sets a style for the color scale title.
		/// </summary>
		public Style Style { get; set; }

		/// <summary>
		/// Default FontSize value.
		/// </summary>
		public static readonly string FontSizeDefaultValue = "8pt";
		/// <summary>
		/// Default FontWeight value.
		/// </summary>
		public static readonly string FontWeightDefaultValue = FontWeight.Bold.ToString();

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return Caption;
			// The setter accepts null. A title without a style then lists only its caption.
			if (Style != null)
				foreach (var exp in ((ExpressionSource)Style).GetExpressions())
					yield return exp;
		}
	}
}
