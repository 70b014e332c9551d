/*
 * Holds the settings for a map legend's title: a text style plus caption, separator kind and
 * separator color expressions. The constructor gives the style an 8pt bold font and the separator
 * None in Gray, which match the DefaultValue attributes and the nested Defaults class.
 * GetExpressions yields the style's expressions first when a style is set, then the three title
 * expressions.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable()]
#pragma warning disable 1591
public sealed class MapLegendTitle
	{
		public MapLegendTitle()
		{
            Style = new Style
            {
                FontSize = Defaults.FontSizeDefaultValue,
                FontWeight = Defaults.FontWeightDefaultValue
            };

			// Stores the enum name "None", so the starting value agrees with the DefaultValue
			// attribute on the property.
			TitleSeparator = LegendTitleSeparator.None.ToString();
			TitleSeparatorColor = "Gray";
		}

        public Style Style { get; set; }

		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo Caption { get; set; }

		[ExpressionBaseType(typeof(LegendTitleSeparator))]
		[DefaultValue(LegendTitleSeparator.None)]
		public ExpressionInfo TitleSeparator { get; set; }

		[ExpressionBaseType(typeof(Color))]
		[DefaultValue("Gray")]
		public ExpressionInfo TitleSeparatorColor { get; set; }

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
            if (this.Style != null)
            {
                foreach (ExpressionInfo expression in Style.GetExpressions())
                {
                    yield return expression;
                }
            }
            // Caption gets no value in the constructor, so this yields null unless a caller has
            // set it.
            yield return this.Caption;
			yield return this.TitleSeparator;
			yield return this.TitleSeparatorColor;
		}

		public enum LegendTitleSeparator
		{
			None,
			Line,
			ThickLine,
			DoubleLine,
			DashLine,
			DotLine,
			GradientLine,
			ThickGradientLine
		}

		public static class Defaults
		{
			public const LegendTitleSeparator TitleSeparator = LegendTitleSeparator.None;
			public const string TitleSeparatorColor = "Gray";
			public static readonly string FontSizeDefaultValue;
			public static readonly string FontWeightDefaultValue;

            /// <summary>
            /// The static constructor fills the readonly font defaults before the first
            /// MapLegendTitle constructor reads them.
            /// </summary>
            static Defaults()
			{
				FontSizeDefaultValue = "8pt";
				FontWeightDefaultValue = FontWeight.Bold.ToString();
			}
		}
	}
}
