using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a title that will appear above a Legend of MapLegends collection.
	/// </summary>
	[Serializable]
	public sealed class MapLegendTitle
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapLegendTitle"/> class.
		/// </summary>
		public MapLegendTitle()
		{
			// The style is filled in through a local variable and only then assigned, so the Style
			// property never holds a half-set style.
			Style style = new Style();
			// Title text defaults to bold 8pt, the same size as the legend body text.
			style.FontSize = Defaults.FontSizeDefaultValue;
			style.FontWeight = Defaults.FontWeightDefaultValue;
			Style = style;

			// "None" becomes the expression text, so by default no separator is drawn, whatever
			// TitleSeparatorColor holds.
			TitleSeparator = LegendTitleSeparator.None.ToString();
			TitleSeparatorColor = Defaults.TitleSeparatorColor;
		}

		/// <summary>
		/// Gets or sets style for a legend title. 
		/// </summary>
		public Style Style { get; set; }

		/// <summary>
		/// Gets or sets a string value indicating the caption text of the legend title.
		/// </summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo Caption { get; set; }

		/// <summary>
		/// Gets or sets a string value indicating the type of separator that will be drawn underneath the MapLegendTitle.
		/// </summary>
		[ExpressionBaseType(typeof(LegendTitleSeparator))]
		[DefaultValue(LegendTitleSeparator.None)]
		public ExpressionInfo TitleSeparator { get; set; }

		/// <summary>
		/// Gets or sets a string value indicating the color to use when drawing a separator line. The value can be an RGB value (#RGB), RGB percent value (%RGB), ARGB value (#ARGB), an Html color name.
		/// </summary>
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		[DefaultValue(Defaults.TitleSeparatorColor)]
		public ExpressionInfo TitleSeparatorColor { get; set; }

		/// <summary>
		/// Caption has no default and stays null until it is set, so the first yielded value can be
		/// null; consumers need to handle that.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return Caption;
			yield return TitleSeparator;
			yield return TitleSeparatorColor;

			// A null Style contributes no expressions and raises no error; otherwise it must
			// implement IExpressionContainer or the cast throws.
			if (Style != null)
			{
				var exprs = ((IExpressionContainer)Style).GetExpressions();

				foreach (var expr in exprs)
				{
					yield return expr;
				}
			}
		}

		/// <summary>
		/// Used to set border params for MapLegendTitle.
		/// </summary>
		public enum LegendTitleSeparator
		{
			/// <summary>
			/// Don't draw separator line.
			/// </summary>
			None,

			/// <summary>
			/// Line will be single pixel width with all the edging removed.
			/// </summary>
			Line,

			/// <summary>
			/// Line will be two to three pixels width with all the edging removed.
			/// </summary>
			ThickLine,

			/// <summary>
			/// Line will be double.
			/// </summary>
			DoubleLine,

			/// <summary>
			/// Line will be with dashes instead of a solid line 
			/// </summary>
			DashLine,

			/// <summary>
			/// Line will be with dots.
			/// </summary>
			DotLine,

			/// <summary>
			/// Line will be single pixel width. Fades from Gray to Iron colors and color values  
			/// at top of screen to Iron to Gray colors and color values at bottom of screen.
			/// </summary>
			GradientLine,

			/// <summary>
			/// Line will be two to three pixels width. Fades from Gray to Iron colors 
			/// and color values at top of screen to Iron to Gray colors and color values at bottom of screen.
			/// </summary>
			ThickGradientLine
		}

		/// <summary>
		/// Defines defaults for <see cref="MapLegendTitle"/> class.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Gets title separator.
			/// </summary>
			public const LegendTitleSeparator TitleSeparator = LegendTitleSeparator.None;

			#region Defaults

			/// <summary>
			/// Gets title separator color.
			/// </summary>
			public const string TitleSeparatorColor = "Gray";
			#endregion

			/// <summary>
			/// Gets font size for a legend title. 
			/// </summary>
			public static readonly string FontSizeDefaultValue = "8pt";

			/// <summary>
			/// Gets font weight for a legend title. 
			/// </summary>
			public static readonly string FontWeightDefaultValue = FontWeight.Bold.ToString();
		}
	}
}
