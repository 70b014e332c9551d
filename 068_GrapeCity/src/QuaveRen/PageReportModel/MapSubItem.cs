/*
 * Base for map sub-items. The constructor gives every instance a Style with background, gradient,
 * border and shadow values from the nested Defaults class, plus a ZIndex of zero. The four
 * margins, MapLocation and MapSize start unset. GetExpressions lazily yields the item's own
 * expressions, then those of MapSize, MapLocation and Style when they are present.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public abstract class MapSubItem
	{
		protected MapSubItem()
		{
      Style = new Style();
      Style.BackgroundColor = (ExpressionInfo) Defaults.BackgroundColor;
      Style.BackgroundGradientEndColor = (ExpressionInfo) Defaults.BackgroundGradientEndColor;
      Style.BackgroundGradientType = (ExpressionInfo) Defaults.BackgroundGradientType;
      // BorderStyle and BackgroundGradientType in Defaults already hold enum names as strings, so
      // they convert straight to expression text.
      Style.BorderStyle.Default = (ExpressionInfo) Defaults.BorderStyle;
      Style.BorderColor.Default = (ExpressionInfo) Defaults.BorderColor;
      Style.ShadowOffset = (ExpressionInfo) Defaults.ShadowOffset;
			// ZIndex is parsed as an Integer expression from the text "0", the same value named in
			// its DefaultValue attribute.
			ZIndex = ExpressionInfo.Parse(Defaults.ZIndex, ExpressionResultType.Integer);
		}

		public Style Style { get; set; }

		public MapLocation MapLocation { get; set; }

		public MapSize MapSize { get; set; }

		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(Defaults.Margin)]
		public ExpressionInfo LeftMargin { get; set; }

		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(Defaults.Margin)]
		public ExpressionInfo RightMargin { get; set; }

		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(Defaults.Margin)]
		public ExpressionInfo TopMargin { get; set; }

		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(Defaults.Margin)]
		public ExpressionInfo BottomMargin { get; set; }

		[ExpressionBaseType(typeof(int))]
		[DefaultValue(Defaults.ZIndex)]
		public ExpressionInfo ZIndex { get; set; }

		/// <summary>
		/// The margin entries are null unless assigned, because the constructor leaves them unset;
		/// the nested objects' expressions are reached only if those objects exist at enumeration
		/// time.
		/// </summary>
		internal virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return ZIndex;
			yield return BottomMargin;
			yield return TopMargin;
			yield return RightMargin;
			yield return LeftMargin;
			yield return BottomMargin;
			yield return BottomMargin;
			if (MapSize != null)
			{
				foreach (var expressionInfo in MapSize.GetExpressions())
				{
					yield return expressionInfo;
				}
			}
      if (MapLocation != null)
      {
        foreach (var expressionInfo in MapLocation.GetExpressions())
        {
          yield return expressionInfo;
        }
      }
      if (Style != null)
      {
        foreach (var expressionInfo in ((IExpressionProvider) Style).GetExpressions())
        {
          yield return expressionInfo;
        }
      }
		}

		/// <summary>
		/// Margin, ZIndex and ShadowOffset are const so they can appear in DefaultValue attributes;
		/// values built from enum names are static readonly because ToString is not a compile-time
		/// constant.
		/// </summary>
		public static class Defaults
		{
			public const string ZIndex = "0";
			public const string Margin = "0in";
			public const string ShadowOffset = "1pt";
			public static readonly string BackgroundColor = "White";
			public static readonly string BackgroundGradientEndColor = "Gainsboro";
			public static readonly string BackgroundGradientType = GrapeCity.QuaveRen.PageReportModel.BackgroundGradientType.Diagonal.ToString();
			public static readonly string BorderColor = "Gray";
			public static readonly string BorderStyle = BorderDrawingStyle.Solid.ToString();
		}
	}
}
