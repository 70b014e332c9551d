using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Base type for layers in a map.</summary>
	public abstract class MapLayer
	{
		/// <summary>Defines default values for MapLayer properties.</summary>
		public static class Defaults
		{
			/// <summary>The maximum zoom for a map layer.</summary>
			public const string MaximumZoom = "200";
			/// <summary>The minimum zoom for a map layer.</summary>
			public const string MinimumZoom = "50";
			/// <summary>The visibility of a map layer.</summary>
			public const string Visibility = "Visible";
			/// <summary>The transparency of a map layer.</summary>
			public const string Transparency = "0";
		}

		/// <summary>Initializes a new instance of the MapLayer class</summary>
		protected MapLayer()
		{
			// These literals repeat the Defaults constants and the DefaultValue attributes; all
			// three must change together or the defaults disagree.
			MinimumZoom = ExpressionInfo.Parse("50", ExpressionResultType.Float);
			MaximumZoom = ExpressionInfo.Parse("200", ExpressionResultType.Float);
			// Visibility is kept as a plain string expression while zoom and transparency are
			// parsed as Float expressions.
			VisibilityMode = ExpressionInfo.FromString("Visible");
			Transparency = ExpressionInfo.Parse("0", ExpressionResultType.Float);
		}

		/// <summary>Gets or sets the name of the layer. Used internally by AR Map</summary>
		public string Name { get; set; }

		/// <summary>Gets or sets one of the following values that indicates the visibility of the layer: Show, Hide or Delay.</summary>
		[ExpressionBaseType(typeof(MapVisibilityMode))]
		[DefaultValue(typeof(ExpressionInfo), "Visible")]
		public ExpressionInfo VisibilityMode { get; set; }

		/// <summary>Gets or sets minimum zoom percentage until the layer is visible.</summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), "50")]
		public ExpressionInfo MinimumZoom { get; set; }

		/// <summary>Gets or sets maximum zoom percentage until the layer is visible.</summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), "200")]
		public ExpressionInfo MaximumZoom { get; set; }

		/// <summary>Gets or sets the transparency of the map based on a percentage value.</summary>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), "0")]
		public ExpressionInfo Transparency { get; set; }

		/// <summary>
		/// Virtual so derived layers can append their own expressions; overrides are expected to
		/// include these four as well.
		/// </summary>
		internal virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return VisibilityMode;
			yield return MinimumZoom;
			yield return MaximumZoom;
			yield return Transparency;
		}
	}
}
