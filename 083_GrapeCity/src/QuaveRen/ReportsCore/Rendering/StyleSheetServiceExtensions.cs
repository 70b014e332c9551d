/*
 * Chooses the sheet style that applies to a report item's own style. An explicit StyleName takes
 * priority. Otherwise, when auto-upgrade is allowed and the sheet enables it, the item's heading
 * level selects a heading style. Every other case returns a fresh default style. A separate check
 * reports whether that choice depends on evaluated expressions.
 */
using GrapeCity.QuaveRen.Rendering;
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
	internal static class StyleSheetServiceExtensions
	{
		/// <summary>
		/// A shared instance handed back through the ref parameter when a heading style takes over
		/// the item's styling.
		/// </summary>
		private static readonly Style EmptyStyle = new Style();

		internal static Style GetExternalStyle(this IStyleSheetService styleSheetService, Style style,
			Func<ExpressionInfo, string> compileExpr)
		{
			// Auto-upgrade is off here, so the heading branch is skipped, and the local ref copy
			// is never reassigned.
			return GetExternalStyle(styleSheetService, ref style, compileExpr, false);
		}

		internal static Style GetExternalStyle(this IStyleSheetService styleSheetService, ref Style style, Func<ExpressionInfo, string> compileExpr, bool allowAutoUpgrade, bool isLine = false)
		{
			// if styleSheetService == null there is no StyleSheet at all, so theres nothing to generate
			if (styleSheetService == null)
				return Style.CreateDefaultStyle(isLine);

			ExpressionInfo styleInfo = style.StyleName;
			if (!styleInfo.IsEmptyString)
			{
				// A constant name is used as written, and any other expression is turned into text
				// by compileExpr. An empty result falls through to the heading check.
				string styleValue = styleInfo.IsConstant ? styleInfo.ToString() : compileExpr(styleInfo);
				if (!string.IsNullOrEmpty(styleValue))
					return styleSheetService.GetStyle(styleValue);
			}

			// autoupgrade heading styling
			if (allowAutoUpgrade)
			{
				ExpressionInfo headingInfo = style.HeadingLevel;
				if (styleSheetService.StyleSheet.AutoUpgrade && !headingInfo.IsInheritedValue())
				{
					string headingValue = headingInfo.IsConstant ? headingInfo.ToString() : compileExpr(headingInfo);
					int level;
					// A failed parse leaves level at 0. So text such as "abc", "0" or a negative
					// number returns a default style.
					int.TryParse(headingValue, out level);
					if (level <= 0)
						return Style.CreateDefaultStyle(isLine);

					Style headingStyle = styleSheetService.GetStyle(level);
					// GetStyle(level) can return the default style when no heading matches. Any
					// result whose HeadingLevel differs from the requested text is rejected here.
					if (!headingStyle.HeadingLevel.Equals((ExpressionInfo)headingValue))
						return Style.CreateDefaultStyle(isLine);

					// The caller's style is replaced so that the heading style, not the item's own
					// values, supplies the formatting.
					style = EmptyStyle;
					return headingStyle;
				}
			}

			return Style.CreateDefaultStyle(isLine);
		}

		/// <summary>
		/// Returns true when StyleName is not constant. It also returns true when the name is a
		/// constant empty string, AutoUpgrade is on, and HeadingLevel is not constant. A null
		/// service returns false.
		/// </summary>
		internal static bool StyleHasDynamicStyleName(this IStyleSheetService styleSheetService, Style style)
		{
			if (style == null)
				throw new ArgumentException("style");
			if (styleSheetService == null)
				return false;

			ExpressionInfo styleInfo = style.StyleName, headingInfo = style.HeadingLevel;
			bool autoUpgrade = styleSheetService.StyleSheet.AutoUpgrade;
			if (styleInfo.IsConstant)
			{
				if (autoUpgrade && styleInfo.IsEmptyString)
					return !headingInfo.IsConstant;
				return false;
			}
			return true;
		}
	}
}
