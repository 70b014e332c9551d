/*
 * Resolves a report style's border and background settings for Word export. Each side's border
 * style, color and width falls back to the style's default when the side value is empty; for
 * widths it also falls back when the value is zero or invalid. A side has a border only when its
 * resolved style is set and not "None", its color is non-empty, and its width is nonzero and
 * valid. The Actual width getters return zero for sides that fail this test.
 */
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class StyleExtensions2
	{
		public static bool HasBackground(this IStyle style)
		{
			// Empty, ContentAlignment.TransparentColor and any nine-character value starting with
			// "#00" all mean no background; e.g. "#00FF0000" gives false and "#80FF0000" gives
			// true.
			return style != null && !string.IsNullOrEmpty(style.BackgroundColor) &&
				style.BackgroundColor != ContentAlignment.TransparentColor && (style.BackgroundColor.Length != 9 || !style.BackgroundColor.StartsWith("#00"));
		}
		/// <summary>
		/// Compares resolved values, so a side left unset equals one set to the default. Colors,
		/// then widths, then styles are checked, stopping at the first mismatch. A null style
		/// returns false.
		/// </summary>
		public static bool HasDifferentBorders(this IStyle style)
		{
			if (style == null)
				return false;
			var color = style.GetLeftBorderColor();
			if (color != style.GetTopBorderColor() || color != style.GetRightBorderColor() || color != style.GetBottomBorderColor())
				return true;
			var width = style.GetLeftBorderWidth();
			if (width != style.GetTopBorderWidth() || width != style.GetRightBorderWidth() || width != style.GetBottomBorderWidth())
				return true;
			var siyle = style.GetLeftBorderStyle();
			if (siyle != style.GetTopBorderStyle() || siyle != style.GetRightBorderStyle() || siyle != style.GetBottomBorderStyle())
				return true;
			return false;
		}

		public static bool HasBorders(this IStyle style)
		{
			return style != null && (style.HasLeftBorder() || style.HasTopBorder() || style.HasRightBorder() || style.HasBottomBorder());
		}
		public static bool HasLeftBorder(this IStyle style)
		{
			// E.g. "Solid" with a color, a 0pt left width and a 1pt default width gives true,
			// since the width falls back to the default.
			var bStyle = style.GetLeftBorderStyle();
			return !string.IsNullOrEmpty(bStyle) && !bStyle.Equals("None") && !string.IsNullOrEmpty(style.GetLeftBorderColor()) &&
				!style.GetLeftBorderWidth().IsZeroOrEmpty();
		}

		public static bool HasTopBorder(this IStyle style)
		{
			var bStyle = style.GetTopBorderStyle();
			return !string.IsNullOrEmpty(bStyle) && !bStyle.Equals("None") && !string.IsNullOrEmpty(style.GetTopBorderColor()) &&
				!style.GetTopBorderWidth().IsZeroOrEmpty();
		}

		public static bool HasRightBorder(this IStyle style)
		{
			var bStyle = style.GetRightBorderStyle();
			return !string.IsNullOrEmpty(bStyle) && !bStyle.Equals("None") && !string.IsNullOrEmpty(style.GetRightBorderColor()) &&
				!style.GetRightBorderWidth().IsZeroOrEmpty();
		}

		public static bool HasBottomBorder(this IStyle style)
		{
			var bStyle = style.GetBottomBorderStyle();
			return !string.IsNullOrEmpty(bStyle) && !bStyle.Equals("None") && !string.IsNullOrEmpty(style.GetBottomBorderColor()) &&
				!style.GetBottomBorderWidth().IsZeroOrEmpty();
		}

		/// <summary>
		/// The side value wins when non-empty; otherwise the default is returned unchecked, and the
		/// Has...Border tests catch an empty result. The other style and color getters below follow
		/// the same pattern.
		/// </summary>
		public static string GetLeftBorderStyle(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.LeftBorderStyle))
				return style.LeftBorderStyle;
			return style.DefaultBorderStyle;
		}

		public static string GetTopBorderStyle(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.TopBorderStyle))
				return style.TopBorderStyle;
			return style.DefaultBorderStyle;
		}

		public static string GetRightBorderStyle(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.RightBorderStyle))
				return style.RightBorderStyle;
			return style.DefaultBorderStyle;
		}

		public static string GetBottomBorderStyle(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.BottomBorderStyle))
				return style.BottomBorderStyle;
			return style.DefaultBorderStyle;
		}

		public static string GetLeftBorderColor(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.LeftBorderColor))
				return style.LeftBorderColor;
			return style.DefaultBorderColor;
		}

		public static string GetTopBorderColor(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.TopBorderColor))
				return style.TopBorderColor;
			return style.DefaultBorderColor;
		}

		public static string GetRightBorderColor(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.RightBorderColor))
				return style.RightBorderColor;
			return style.DefaultBorderColor;
		}

		public static string GetBottomBorderColor(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.BottomBorderColor))
				return style.BottomBorderColor;
			return style.DefaultBorderColor;
		}

		/// <summary>
		/// Unlike style and color, a zero side width also falls back, so a side cannot set 0 over a
		/// nonzero default; a null style yields Length.Zero.
		/// </summary>
		public static Length GetLeftBorderWidth(this IStyle style)
		{
			if (style == null)
				return Length.Zero;
			if (!style.LeftBorderWidth.IsZeroOrEmpty())
				return style.LeftBorderWidth;
			return style.DefaultBorderWidth;
		}

		public static Length GetTopBorderWidth(this IStyle style)
		{
			if (!style.TopBorderWidth.IsZeroOrEmpty())
				return style.TopBorderWidth;
			return style.DefaultBorderWidth;
		}

		public static Length GetRightBorderWidth(this IStyle style)
		{
			if (style == null)
				return Length.Zero;
			if (!style.RightBorderWidth.IsZeroOrEmpty())
				return style.RightBorderWidth;
			return style.DefaultBorderWidth;
		}

		public static Length GetBottomBorderWidth(this IStyle style)
		{
			if (!style.BottomBorderWidth.IsZeroOrEmpty())
				return style.BottomBorderWidth;
			return style.DefaultBorderWidth;
		}

		public static Length GetActualLeftBorderWidth(this IStyle style)
		{
			if (style == null)
				return Length.Zero;
			// A width whose side has style "None" or no color counts as zero here.
			if (!style.HasLeftBorder())
				return Length.Zero;
			return style.GetLeftBorderWidth();
		}

		public static Length GetActualRightBorderWidth(this IStyle style)
		{
			if (style == null)
				return Length.Zero;
			if (!style.HasRightBorder())
				return Length.Zero;
			return style.GetRightBorderWidth();
		}

		public static Length GetActualSideBorderWidth(this IStyle style)
		{
			if (style == null)
				return Length.Zero;
			// E.g. a visible 1pt left border and a 2pt right border with style "None" give 1pt.
			return style.GetActualLeftBorderWidth() + style.GetActualRightBorderWidth();
		}

		public static string GetOoxmlFontSize(this IStyle style)
		{
			// Word sizes fonts in half-points, so points are doubled and truncated; e.g. 10.5pt
			// gives "21" and 10.3pt gives "20".
			return ((int)(style.FontSize.ToPoints() * 2)).ToString(CultureInfo.InvariantCulture);
		}
	}
}
