/*
 * Describes the title of a map legend: a caption expression, a separator kind and color
 * expression, and a text Style, with defaults kept in the nested Defaults class. GetExpressions
 * hands every expression of the title, including those of its Style, to whoever walks the report's
 * expressions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class MapLegendTitle
	{
		/// <summary>
		/// Starts the title as 8pt bold text, with separator None and separator color Gray; Caption
		/// is left null.
		/// </summary>
		public MapLegendTitle()
		{
			Style = new Style
			{
				FontSize = Defaults.FontSizeDefaultValue,
				FontWeight = Defaults.FontWeightDefaultValue
			};
			TitleSeparator = LegendTitleSeparator.None.ToString();
			TitleSeparatorColor = Color.Gray.Name;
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
			// Caption, TitleSeparator and TitleSeparatorColor are yielded even when null, so
			// consumers must handle null entries; Style is checked before its expressions are
			// added.
			yield return Caption;
			yield return TitleSeparator;
			yield return TitleSeparatorColor;
			if (Style != null)
			{
				foreach (var expr in Style.GetExpressions())
					yield return expr;
			}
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
			public static readonly string FontSizeDefaultValue = "8pt";
			public static readonly string FontWeightDefaultValue = FontWeight.Bold.ToString();
			public const LegendTitleSeparator TitleSeparator = LegendTitleSeparator.None;
			public const string TitleSeparatorColor = "Gray";
		}
	}
}
