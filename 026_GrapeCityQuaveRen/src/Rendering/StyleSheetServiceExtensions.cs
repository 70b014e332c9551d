/*
 * Picks the style-sheet style that applies to a report item's style. An explicit style name,
 * either constant or computed through compileExpr, comes first. Otherwise, when auto-upgrade is
 * allowed and enabled on the sheet, the item's heading level is used. In every other case the
 * result is a default style built for a line or for other items. StyleHasDynamicStyleName reports
 * whether that choice depends on expression values computed at run time.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// For internal use only.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class StyleSheetServiceExtensions
	{
		/// <summary>
		/// Evaluates style by it's externalName.
		/// </summary>
		/// <param name="styleSheetService">IStyleSheetService instance.</param>
		/// <param name="style">Style instance.</param>
		/// <param name="compileExpr">Expression evaluator.</param>
		public static Style GetExternalStyle(this IStyleSheetService styleSheetService, Style style, Func<ExpressionInfo, string> compileExpr)
		{
			// The public overload never uses the heading-level auto-upgrade path.
			return GetExternalStyle(styleSheetService, ref style, compileExpr, false);
		}

		/// <summary>
		/// Evaluates style by it's externalName.
		/// </summary>
		/// <param name="styleSheetService">IStyleSheetService instance.</param>
		/// <param name="style">Style instance.</param>
		/// <param name="compileExpr">Expression evaluator.</param>
		/// <param name="allowAutoUpgrade">Check if the style sheet allows autoupgrade.</param>
		/// <param name="isLine">Check if the control is a Line.</param>
		internal static Style GetExternalStyle(this IStyleSheetService styleSheetService, ref Style style, Func<ExpressionInfo, string> compileExpr, bool allowAutoUpgrade, bool isLine = false)
		{
			// Without a service, the item gets a plain default style.
			if (styleSheetService == null)
				return Style.CreateDefaultStyle(isLine);
			ExpressionInfo styleNameExpressionInfo = style.StyleName;
			if (!styleNameExpressionInfo.IsEmptyString)
			{
				// A constant name is used as its text. Any other expression goes through
				// compileExpr, and an empty result falls through to the heading-level path.
				string styleName = styleNameExpressionInfo.IsConstant ? styleNameExpressionInfo.ToString() : compileExpr(styleNameExpressionInfo);
				if (!String.IsNullOrEmpty(styleName))
					return styleSheetService.GetStyle(styleName);
			}

			if (allowAutoUpgrade)
			{
				var styleHeadingLevel = style.HeadingLevel;
				// Auto-upgrade applies only when the sheet enables it and the item sets its own
				// heading level.
				if (styleSheetService.StyleSheet.AutoUpgrade && !styleHeadingLevel.IsInheritedValue())
				{
					var styleHeadingLevelValue = styleHeadingLevel.IsConstant ? styleHeadingLevel.ToString() : compileExpr(styleHeadingLevel);
                    int headingLevel;
                    // If parsing fails, headingLevel stays 0 and a default style is returned. For
                    // example, "2" becomes 2, while "x" gives 0.
                    int.TryParse(styleHeadingLevelValue, out headingLevel);
					if (headingLevel <= 0)
						return Style.CreateDefaultStyle(isLine);
					Style autoUpgradeStyle = styleSheetService.GetStyle(headingLevel);
					// GetStyle(int) returns the default style when no style has that level, so the
					// heading level is compared to confirm a real match. On a match, the caller's
					// style is replaced with the shared empty style.
					if (autoUpgradeStyle.HeadingLevel.Equals((ExpressionInfo)styleHeadingLevelValue))
					{
						style = EmptyStyle;
						return autoUpgradeStyle;
					}
					return Style.CreateDefaultStyle(isLine);
				}
			}
			return Style.CreateDefaultStyle(isLine);
		}

		/// <summary>
		/// Returns true when the style name is an expression. When the name is an empty constant
		/// and the sheet auto-upgrades, the result is true only if the heading level is an
		/// expression.
		/// </summary>
		internal static bool StyleHasDynamicStyleName(this IStyleSheetService styleSheetService, Style style)
		{
			if (style == null)
				throw new ArgumentException(nameof(style));
			if (styleSheetService == null)
				return false;
			var styleHeadingLevel = style.HeadingLevel;
			var styleNameExpressionInfo = style.StyleName;
			var isAutoUpgrade = styleSheetService.StyleSheet.AutoUpgrade;
			if (!styleNameExpressionInfo.IsConstant)
				return true;
			if (isAutoUpgrade && styleNameExpressionInfo.IsEmptyString)
				return !styleHeadingLevel.IsConstant;
			else
				return false;
		}

		/// <summary>
		/// One shared instance, which every caller receives through the ref parameter on an
		/// auto-upgrade match.
		/// </summary>
		private static readonly Style EmptyStyle = new Style();
	}
}
