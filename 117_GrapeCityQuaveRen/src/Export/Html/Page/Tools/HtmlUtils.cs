/*
 * Static helpers for the HTML page exporter. Their main job is to turn report style border
 * settings into CSS, and they also cover image MIME choice, paragraph line height, unit rounding,
 * link URIs, JavaScript string encoding and frozen tablix headers. Border data moves from an
 * IStyle through GetActualBorderStyles, GetActualBorderWidthsTwips and GetBorderColors into an
 * HtmlBorders value. GetAreaBorderWidths then turns those widths into side lengths, which
 * GetBorderAndMarginStyleString and GetMarginsDelta use for border declarations and compensating
 * negative margins. Grid cells take a separate path, through CalculateBorderMatrix and
 * GetBordersOverflowMatrix, which fill per-cell arrays. The only shared state is the static
 * name-to-style table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Messaging;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Tools
{
	/// <summary>
	/// Utility methods for html rendering.
	/// </summary>
	internal static class HtmlUtils
	{
		#region Methods

		/// <summary>
		/// Case-insensitive lookup from border style names to drawing styles, used by ParseStyle.
		/// "Transparent" maps to null, which ConvertBorderStyle turns into None. Several aliases
		/// share a value, such as "Dot" and "Dotted".
		/// </summary>
		private static Dictionary<string, BorderDrawingStyle?> BorderStyles = new Dictionary<string, BorderDrawingStyle?>(StringComparer.InvariantCultureIgnoreCase)
		{
			{"Transparent", null },
			{"Solid", BorderDrawingStyle.Solid },
			{"Dotted", BorderDrawingStyle.Dot },
			{"Dot", BorderDrawingStyle.Dot },
			{"Dash", BorderDrawingStyle.Dash },
			{"Dashed", BorderDrawingStyle.Dash },
			{"Double", BorderDrawingStyle.Double },
			{"Groove", BorderDrawingStyle.Groove },
			{"Ridge", BorderDrawingStyle.Ridge },
			{"Inset", BorderDrawingStyle.Inset },
			{"WindowInset", BorderDrawingStyle.WindowInset },
			{"Outset", BorderDrawingStyle.Outset },
			{"DashDot", BorderDrawingStyle.DashDot },
			{"DashDotDot", BorderDrawingStyle.DashDotDot }
		};

		/// <summary>
		/// Holds one value per side. Constructor arguments and fields follow the CSS shorthand
		/// order: top, right, bottom, left.
		/// </summary>
		public struct Border<T>
		{
			public T Top, Right, Bottom, Left;

			public Border(T top, T right, T bottom, T left)
			{
				Top = top;
				Right = right;
				Bottom = bottom;
				Left = left;
			}
		}

		/// <summary>
		/// Resolved border description for one box: CSS style, CSS color string and width in twips
		/// for each side.
		/// </summary>
		public struct HtmlBorders
		{
			public readonly Border<BorderHtmlStyle> Styles;
			public readonly Border<string> Colors;
			public readonly Border<float> Widths;
			public readonly bool IsEmpty;

			/// <summary>
			/// Only this constructor sets IsEmpty to true. Zero-initialized instances, such as
			/// fresh elements of an HtmlBorders array, have IsEmpty false and default fields.
			/// </summary>
			public HtmlBorders()
			{
				Styles = default(Border<BorderHtmlStyle>);
				Colors = default(Border<string>);
				Widths = default(Border<float>);
				IsEmpty = true;
			}

			public HtmlBorders(Border<BorderHtmlStyle> borderStyles, Border<string> borderColors, Border<float> borderWidths)
			{
				IsEmpty = false;
				Styles = borderStyles;
				Colors = borderColors;
				Widths = borderWidths;
			}
		}

		/// <summary>
		/// Per-cell left and top border extents in twips, produced by GetBordersOverflowMatrix.
		/// </summary>
		public struct HtmlBordersOverflow
		{
			public readonly float Left;
			public readonly float Top;

			public HtmlBordersOverflow(float left, float top)
			{
				Left = left;
				Top = top;
			}
		}

		/// <summary>
		/// Jagged rows-by-columns array of HtmlBorders sized from the grid. Entries start
		/// zero-initialized, and CalculateBorderMatrix fills them.
		/// </summary>
		public class BorderMatrix
		{
			public HtmlBorders[][] Cells { get; }

			public BorderMatrix(IGrid grid)
			{
				if (grid == null)
					throw new ArgumentNullException(nameof(grid));

				var rows = grid.Rows;
				var columns = grid.Columns;
				var cells = new HtmlBorders[rows][];
				for (var r = 0; r < rows; r++)
					cells[r] = new HtmlBorders[columns];
				Cells = cells;
			}
		}
		#endregion

		#region Constants

		/// <summary>
		/// 1 point equals 20 twips. Point conversions in RoundByUnits and GetParagraphStyle divide
		/// by this value directly.
		/// </summary>
		private const float TwipsPerPoint = 20f;
		/// <summary>
		/// Extra padding in twips that GetCheckBoxExtraPadding adds on the side or sides where the
		/// check mark sits.
		/// </summary>
		private const float CheckBoxCheckmarkAndAreaLength = 216f;

		public const string StickyStyle = "position:sticky;";
		public const string CellOutlineBordersStyle = "border-color:transparent !important;border-style:solid !important;";
		/// <summary>
		/// Makes padding and borders count inside the declared width and height, including for
		/// vendor-prefixed engines.
		/// </summary>
		public const string BorderBoxHack = "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";

		private const string BorderStyleNone = "none";

		#endregion

		/// <summary>
		/// SVG is chosen only when HTML settings exist, MHT output is off, the engine is not XHTML
		/// and the export is not in mail message mode. Any other combination, including missing
		/// settings, yields PNG.
		/// </summary>
		internal static string GetMimeType(IPageRenderingContext context)
		{
			var mh = context.MainContext.HtmlSettings;
			if (mh != null
				&& !mh.MhtOutput
				&& mh.RenderingEngine != HtmlRenderingEngine.Xhtml
				&& !context.MainContext.IsMailMessageMode)
			{
				return "image/svg+xml";
			}

			return "image/png";
		}

		/// <summary>
		/// Returns a CSS line height in points: the font's metric height plus the style's extra
		/// line spacing, both in twips, divided by 20 and floored to two decimals. For example, 275
		/// twips with no extra spacing gives 13.75, which becomes "13.75pt". A zero font size
		/// returns an empty string, so no line height is emitted.
		/// </summary>
		internal static string GetParagraphStyle(IStyle style, IHtmlRenderingExtensionContextInternal context)
		{
			if (style.FontSize.IsZero)
			{
				return string.Empty;
			}

			var fontSpacing = GetFontLineSpacing(style, context);
			var spacing = style.LineSpacing.ToTwips();
			return (Math.Floor((fontSpacing + spacing) / TwipsPerPoint * 100) / 100).
					ToString(CultureInfo.InvariantCulture) + "pt";
		}

		/// <summary>
		/// Uses the precomputed FontInfo when the style exposes one. Otherwise it builds one from
		/// the plain style properties, then asks the context's metrics provider for the font
		/// height.
		/// </summary>
		private static float GetFontLineSpacing(IStyle style, IHtmlRenderingExtensionContextInternal context)
		{
			FontInfo fontInfo;
			if (style is IStyleExtended styleExtended)
			{
				fontInfo = styleExtended.FontInfo;
			}
			else
			{
				fontInfo = new FontInfo(
					style.FontFamily,
					style.FontSize.ToPoints(),
					style.FontStyle,
					style.FontWeight,
					style.TextDecoration); 
			}

			var metrics = context.MetricsProvider.GetFontMetrics(fontInfo);
			return metrics.FontHeight;
		}

		/// <summary>
		/// Half the border width is rounded in the target unit, then added to or subtracted from
		/// the padding, and the result is clamped at zero. For example, with padding 100 twips, a
		/// 30-twip border, points and roundUp: the half is 15 twips, or 0.75pt, which rounds up to
		/// 0.8pt (16 twips). Subtracting gives 84 twips.
		/// </summary>
		internal static Length CalculatePaddingInLength(Length padding, float actualBorderWidth, bool add, Length.Unit units, bool roundUp)
		{
			var half = RoundByUnits(actualBorderWidth/2f, units, roundUp).ToTwips();
			return Length.FromTwips(Math.Max(padding.ToTwips() + (add ? 1 : -1) * half, 0), units);
			
		}

		/// <summary>
		/// Treats null, empty, "none" and "transparent" (in any letter case) alike, as a side that
		/// draws nothing.
		/// </summary>
		internal static bool IsNoneOrEmpty(string value)
		{
			return string.IsNullOrEmpty(value)	||
			       BorderStyleNone.Equals(value, StringComparison.InvariantCultureIgnoreCase) ||
			       "Transparent".Equals(value, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Gets the string representation of a given length argument.
		/// </summary>
		/// <param name="length">The <c>float</c> length.</param>
		/// <param name="units">The unit.</param>
		public static string GetTranslatedLength(float length, Length.Unit units)
		{
			return Length.TwipsToString(length, units);
		}

		/// <summary>
		/// Rounds any length value in twips by Ceiling or Floor for specified unit to 0.1.
		/// </summary>
		/// <param name="twips">The value to be rounded.</param>
		/// <param name="unit">The unit to be applied to the result.</param>
		/// <param name="digits">The digits after comma</param>
		/// <param name="roundUp">The direction of rounding: up if true, floor if false</param>
		public static Length RoundByUnits(float twips, Length.Unit unit, bool roundUp, float digits = 10)
		{
			float value;

			switch (unit)
			{
				case Length.Unit.Inch:
					value = Length.FromTwips(twips, unit).ToInches();
					break;
				case Length.Unit.Centimeter:
					value = Length.FromTwips(twips, unit).ToCentimeters(); 
					break;
				case Length.Unit.Millimeter:
					value = Length.FromTwips(twips, unit).ToMillimeters();
					break;
				case Length.Unit.Point:
					value = twips / TwipsPerPoint;
					break;
				case Length.Unit.Pica:
					value = Length.FromTwips(twips, unit).ToPica();
					break;
				case Length.Unit.Twips:
					value = Length.FromTwips(twips, unit).ToTwips();
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(unit));
			}

			return new Length((roundUp ? Math.Ceiling(value * digits) : Math.Floor(value * digits)) / digits, unit);
		}

		/// <summary>
		/// Calculates a width value (in percent) of a specified area that is proportional to the area's parent width.
		/// </summary>
		/// <param name="layoutArea">A layout area for which to calculate the width.</param>
		public static string GetWidthProportionalToParent(ILayoutArea layoutArea)
		{
			// The reference width is the parent's, except that a grid cell parent is skipped in
			// favour of the grandparent. With no usable parent, the area's own width is used,
			// giving 100%. For example, a width of 720 inside a 1440 parent yields "50%".
			float parentWidth = layoutArea.Width;
			if (layoutArea.Parent != null)
			{
				if (layoutArea.Parent is IGridCell)
				{
					if (layoutArea.Parent.Parent != null)
						parentWidth = layoutArea.Parent.Parent.Width;
				}
				else
					parentWidth = layoutArea.Parent.Width;
			}
			return string.Format(CultureInfo.InvariantCulture, "{0}%", layoutArea.Width / parentWidth * 100);
		}

		/// <summary>
		/// Returns a composite format string for a later string.Format, with {0} for width, {1} for
		/// height, {2} for top and {3} for left. For example, NoHeight combined with NoPositioning
		/// yields "width:{0};".
		/// </summary>
		public static string GetStyleString(RenderOptions attr)
		{
			string s = "";
			if ((attr & RenderOptions.HideOverflowStyle) != 0)
				s += "overflow:hidden;";
			if ((attr & RenderOptions.NoWidth) == 0)
				s += "width:{0};";
			if ((attr & RenderOptions.NoHeight) == 0)
				s += "height:{1};";
			if ((attr & RenderOptions.NoPositioning) == 0)
				s += "top:{2};left:{3};";

			return s;
		}

		/// <summary>
		/// Checks whether the object passed as an argument is numeric or a date.
		/// </summary>
		public static bool IsNumericOrDate(object value)
		{
			// Checks the boxed runtime type. TimeSpan counts alongside DateTime, and null is never
			// numeric.
			if (value == null)
				return false;

			return value is short || value is int || value is long || value is decimal
				|| value is ushort || value is uint || value is ulong
				|| value is float || value is double || value is DateTime || value is TimeSpan;
		}

		#region Links

		/// <summary>
		/// MHT output keeps the URI text as written. Otherwise a relative form is produced unless
		/// query strings are included and the URI is absolute, in which case the full absolute URI
		/// is returned.
		/// </summary>
		public static string GetSrcUri(Uri uri, IPageRenderingContext context)
		{
			if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.MhtOutput)
			{
				return uri.OriginalString;
			}

			if (!context.MainContext.IncludeQueryString || !uri.IsAbsoluteUri)
				return context.GetRelativeUri(uri);

			return uri.AbsoluteUri;
		}

		#endregion

		#region | Size, position and border related |

		/// <summary>
		/// Whether layout area is hidden (collapsed or whole report item is hidden).
		/// </summary>
		internal static bool IsHidden(ILayoutArea layoutarea)
		{
			// Hidden when a collapsible area is not visible, or when its report item is marked
			// hidden. Either condition alone is enough.
			var layoutAreaCollapsible = layoutarea as ILayoutAreaCollapsible;
			return (layoutAreaCollapsible != null && !layoutAreaCollapsible.Visible) ||
			       (layoutarea.ReportItem != null && layoutarea.ReportItem.Hidden);
		}

		/// <summary>
		/// Whether layout area has zero size.
		/// </summary>
		internal static bool IsZeroSize(ILayoutArea layoutArea)
		{
			// Requires both dimensions to be zero. An area with zero width but some height is not
			// reported as zero size.
			return (IsZero(layoutArea.Width) && IsZero(layoutArea.Height));
		}

		public static float GetActualBorderWidth(string borderStyle, Length borderWidth, IStyle style)
		{
			// An empty side style falls back to the style's default border style. If that resolves
			// to none or transparent, the width is 0. Otherwise the side width is used when valid,
			// else the default width, in twips.
			borderStyle = string.IsNullOrEmpty(borderStyle) ? style.DefaultBorderStyle : borderStyle;
			if (IsNoneOrEmpty(borderStyle))
				return 0;
			return borderWidth.IsValid ? borderWidth.ToTwips() : style.DefaultBorderWidth.ToTwips();
		}

		public static float GetActualBorderWidth(BorderHtmlStyle borderStyle, Length borderWidth, float defaultBorderWidthTwips)
		{
			// Only None gives zero. Undefined still gets a width.
			return borderStyle == BorderHtmlStyle.None ? 0 : (borderWidth.IsValid ? borderWidth.ToTwips() : defaultBorderWidthTwips);
		}

		public static void GetCheckBoxExtraPadding(ILayoutArea layoutArea, ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom)
		{
			// Mimic desktop. Desktop calculates the padding as checkmark width + border width
			if (!(layoutArea.ReportItem is ICheckBox checkBoxItem))
				return;

			// The two switches are independent, so corner alignments add padding on two sides. For
			// example, TopLeft adds 216 twips plus the left border width to the left padding, and
			// 216 twips plus the top border width to the top padding. Plain Top or Bottom
			// alignments change only vertical padding, and Left or Right only horizontal padding.
			var style = layoutArea.GetStyle();
			switch (checkBoxItem.CheckAlignment)
			{
				case CheckAlignment.Left:
				case CheckAlignment.BottomLeft:
				case CheckAlignment.TopLeft:
					paddingLeft += CheckBoxCheckmarkAndAreaLength + GetActualBorderWidth(style.LeftBorderStyle, style.LeftBorderWidth, style);
					break;

				case CheckAlignment.Right:
				case CheckAlignment.BottomRight:
				case CheckAlignment.TopRight:
					paddingRight += CheckBoxCheckmarkAndAreaLength + GetActualBorderWidth(style.RightBorderStyle, style.RightBorderWidth, style);
					break;
			}

			switch (checkBoxItem.CheckAlignment)
			{
				case CheckAlignment.Top:
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopRight:
					paddingTop += CheckBoxCheckmarkAndAreaLength + GetActualBorderWidth(style.TopBorderStyle, style.TopBorderWidth, style);
					break;
				case CheckAlignment.Bottom:
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomRight:
					paddingBottom += CheckBoxCheckmarkAndAreaLength + GetActualBorderWidth(style.BottomBorderStyle, style.BottomBorderWidth, style);
					break;
			}
		}

		public static bool IsReportItemSplittedInCpl(ILayoutArea layoutArea)
		{
			if (layoutArea == null)
			{
				return false;
			}

			// True when the area is only a vertical piece of its item, meaning it is not both the
			// first and the last piece. Null gives false.
			return !layoutArea.IsLastVertically || !layoutArea.IsFirstVertically;
		}

		public static BorderHtmlStyle ConvertBorderStyle(BorderDrawingStyle? lineStyle)
		{
			// Null comes from "Transparent" and means no border. CSS has no dash-dot styles, so
			// all dash variants become dashed, and WindowInset becomes inset. Any unlisted value,
			// including Undefined, returns Undefined.
			if (lineStyle == null)
				return BorderHtmlStyle.None;
			switch ((BorderDrawingStyle)lineStyle)
			{
				case BorderDrawingStyle.DashDot:
				case BorderDrawingStyle.DashDotDot:
				case BorderDrawingStyle.Dash:
					return BorderHtmlStyle.Dashed;
				case BorderDrawingStyle.Dot:
					return BorderHtmlStyle.Dotted;
				case BorderDrawingStyle.WindowInset:
				case BorderDrawingStyle.Inset:
					return BorderHtmlStyle.Inset;
				case BorderDrawingStyle.Solid:
					return BorderHtmlStyle.Solid;
				case BorderDrawingStyle.Double:
					return BorderHtmlStyle.Double;
				case BorderDrawingStyle.Groove:
					return BorderHtmlStyle.Groove;
				case BorderDrawingStyle.Ridge:
					return BorderHtmlStyle.Ridge;
				case BorderDrawingStyle.Outset:
					return BorderHtmlStyle.Outset;
				case BorderDrawingStyle.None:
					return BorderHtmlStyle.None;
				default: return BorderHtmlStyle.Undefined;
			}
		}

		public static string FixBorderLineStyle(string lineStyle)
		{
			// A border style property is a string that can have one of the following values:
			// Solid, Dashed, Dotted, Double, Groove, Ridge, None, Inset, Outset, WindowInset, Transparent, Dash, DashDot, and DashDotDot.
			// The default value is Solid. Even if the value isn't one of the named BorderStyle values,
			// but is any other non-empty value, the report item has a border. Otherwise, it doesn't.
			if (string.IsNullOrEmpty(lineStyle))
				return "solid";
			// Returns a CSS keyword. Names CSS lacks are mapped to near equivalents, and anything
			// else is returned lowercased unchanged; for example, "Groove" becomes "groove".
			if (string.Equals(lineStyle, "Transparent", StringComparison.InvariantCultureIgnoreCase))
				return BorderStyleNone;
			if (string.Equals(lineStyle, "Dash", StringComparison.InvariantCultureIgnoreCase) || string.Equals(lineStyle, "DashDot", StringComparison.InvariantCultureIgnoreCase) || string.Equals(lineStyle, "DashDotDot", StringComparison.InvariantCultureIgnoreCase))
				return "dashed";
			if (string.Equals(lineStyle, "Dot", StringComparison.InvariantCultureIgnoreCase))
				return "dotted";
			if (string.Equals(lineStyle, "WindowInset", StringComparison.InvariantCultureIgnoreCase))
				return "inset";
			return lineStyle.ToLowerInvariant();
		}

		private static Length GetBorderOffset(bool halfBorder, float borderWidth, Length.Unit units, bool roundUp)
		{
			// Zero or negative widths give a zero offset. A full width is converted as is. A half
			// width is rounded in the unit in the given direction.
			if (borderWidth <= 0)
				return Length.Zero;
			if (!halfBorder)
				return Length.FromTwips(borderWidth, units);
			return RoundByUnits(borderWidth / 2, units, roundUp);
		}

		/// <summary>
		/// Item1 of the tuple is the default style, and Items 2 to 5 are top, right, bottom and
		/// left. The extended style supplies already parsed values, and otherwise the strings are
		/// parsed. A side that resolves to Undefined takes the default style, and an Undefined
		/// default becomes None. For example, a top style "Wavy" with default "Dotted" gives a
		/// dotted top.
		/// </summary>
		public static Border<BorderHtmlStyle> GetActualBorderStyles(IStyle style)
		{
			Tuple<BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle> styles;
			if (style is IStyleExtended styleExtended)
			{
				styles = new Tuple<BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle>(
					ConvertBorderStyle(styleExtended.DefaultBorderStyleValue),
					ConvertBorderStyle(styleExtended.TopBorderStyleValue),
					ConvertBorderStyle(styleExtended.RightBorderStyleValue),
					ConvertBorderStyle(styleExtended.BottomBorderStyleValue),
					ConvertBorderStyle(styleExtended.LeftBorderStyleValue));
			}
			else
			{
				styles = new Tuple<BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle>(
					ConvertBorderStyle(ParseStyle(style.DefaultBorderStyle)),
					ConvertBorderStyle(ParseStyle(style.TopBorderStyle)),
					ConvertBorderStyle(ParseStyle(style.RightBorderStyle)),
					ConvertBorderStyle(ParseStyle(style.BottomBorderStyle)),
					ConvertBorderStyle(ParseStyle(style.LeftBorderStyle))); 
			}

			return new Border<BorderHtmlStyle>(
				styles.Item2 == BorderHtmlStyle.Undefined ? (styles.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : styles.Item1) : styles.Item2,
				styles.Item3 == BorderHtmlStyle.Undefined ? (styles.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : styles.Item1) : styles.Item3,
				styles.Item4 == BorderHtmlStyle.Undefined ? (styles.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : styles.Item1) : styles.Item4,
				styles.Item5 == BorderHtmlStyle.Undefined ? (styles.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : styles.Item1) : styles.Item5);
		}

		internal static BorderDrawingStyle? ParseStyle(string s)
		{
			// An empty name means Solid. A name in the table returns its entry, which is null for
			// Transparent. Any other name returns Undefined, which lets GetActualBorderStyles fall
			// back to the default style.
			if (string.IsNullOrEmpty(s))
				return BorderDrawingStyle.Solid;
			return BorderStyles.TryGetValue(s, out var v) ? v : BorderDrawingStyle.Undefined;
		}

		public static Border<string> GetBorderColors(IStyle style)
		{
			// Each side color is converted to CSS. A side with no color of its own uses the
			// converted default border color.
			string defBrdColor = CssConvert.Color(style.DefaultBorderColor);
			return new Border<string>(
				string.IsNullOrEmpty(style.TopBorderColor) ? defBrdColor : CssConvert.Color(style.TopBorderColor),
				string.IsNullOrEmpty(style.RightBorderColor) ? defBrdColor : CssConvert.Color(style.RightBorderColor),
				string.IsNullOrEmpty(style.BottomBorderColor) ? defBrdColor : CssConvert.Color(style.BottomBorderColor),
				string.IsNullOrEmpty(style.LeftBorderColor) ? defBrdColor : CssConvert.Color(style.LeftBorderColor));
		}

		public static Border<float> GetActualBorderWidthsTwips(IStyle style, Border<BorderHtmlStyle> borderStyles)
		{
			// Side widths depend on the resolved styles, so sides resolved to None get 0 whatever
			// width is set.
			var defaultBorderWidth = style.DefaultBorderWidth.ToTwips();
			return new Border<float>(
				GetActualBorderWidth(borderStyles.Top, style.TopBorderWidth, defaultBorderWidth),
				GetActualBorderWidth(borderStyles.Right, style.RightBorderWidth, defaultBorderWidth),
				GetActualBorderWidth(borderStyles.Bottom, style.BottomBorderWidth, defaultBorderWidth),
				GetActualBorderWidth(borderStyles.Left, style.LeftBorderWidth, defaultBorderWidth));
		}

		public static Border<Length> GetAreaBorderWidths(ILayoutArea area, Length.Unit units, bool halfBorder)
		{
			var style = area.GetStyle();
			// An area without a style has no borders, so all four sides are zero.
			if (style == null)
				return new Border<Length>(Length.Zero, Length.Zero, Length.Zero, Length.Zero);

			var borderStyles = GetActualBorderStyles(style);
			var actualBorderWidths = GetActualBorderWidthsTwips(style, borderStyles);

			return GetAreaBorderWidths(area, units, halfBorder, actualBorderWidths);
		}

		public static Border<Length> GetAreaBorderWidths(ILayoutArea area, Length.Unit units, bool halfBorder, Border<float> actualBorderWidths)
		{
			// Top and left halves are rounded down and right and bottom halves up, so an odd width
			// splits unevenly. For example, a 15-twip border halved in points gives 0.3pt on the
			// top and 0.4pt on the bottom.
			return new Border<Length>(
				// Report item has top border, if it is either not split, or first in split
				area.IsFirstVertically && (actualBorderWidths.Top > 0)
					? GetBorderOffset(halfBorder, actualBorderWidths.Top, units, false) : Length.Zero,
				actualBorderWidths.Right > 0
					? GetBorderOffset(halfBorder, actualBorderWidths.Right, units, true) : Length.Zero,
				// Report item has bottom border, if it is either not split, or last in split
				area.IsLastVertically && (actualBorderWidths.Bottom > 0)
					? GetBorderOffset(halfBorder, actualBorderWidths.Bottom, units, true) : Length.Zero,
				actualBorderWidths.Left > 0
					? GetBorderOffset(halfBorder, actualBorderWidths.Left, units, false) : Length.Zero);
		}

		public static HtmlBorders GetBorders(IStyle style)
		{
			var borderStyles = GetActualBorderStyles(style);
			var actualWidths = GetActualBorderWidthsTwips(style, borderStyles);
			var borderColors = GetBorderColors(style);
			return new HtmlBorders(borderStyles, borderColors, actualWidths);
		}

		public static string GetBorderAndMarginStyleString(ILayoutArea area, Length.Unit units, RenderOptions renderFlags, HtmlBorders border)
		{
			// NotShifted suppresses the negative margins. DivFullSize leaves out the parent's
			// border share.
			bool margins = (renderFlags & RenderOptions.NotShifted) == 0;
			bool parentDimensions = (renderFlags & RenderOptions.DivFullSize) != 0;

			var sb = new StringBuilder();

			// Create the borders' styles, for all areas which have any, even if they have zero width
			if ((renderFlags & RenderOptions.NoBorders) == 0)
			{
				// Full widths are used here, and sides with zero width are skipped. A top or
				// bottom side also disappears on pieces of a vertically split item.
				var widths = GetAreaBorderWidths(area, units, false, border.Widths);

				if (!widths.Top.IsZero)
					sb.AppendFormat("border-top:{0} {1} {2};", widths.Top, GetBorderHtmlStyleAsString(border.Styles.Top), border.Colors.Top);
				if (!widths.Right.IsZero)
					sb.AppendFormat("border-right:{0} {1} {2};", widths.Right, GetBorderHtmlStyleAsString(border.Styles.Right), border.Colors.Right);
				if (!widths.Bottom.IsZero)
					sb.AppendFormat("border-bottom:{0} {1} {2};", widths.Bottom, GetBorderHtmlStyleAsString(border.Styles.Bottom), border.Colors.Bottom);
				if (!widths.Left.IsZero)
					sb.AppendFormat("border-left:{0} {1} {2};", widths.Left, GetBorderHtmlStyleAsString(border.Styles.Left), border.Colors.Left);

			}

			// Create the negative margins, if needed (inner boxes correction)
			if (margins)
			{
				// Each margin is half the area's own border plus half the parent's border on that
				// side. For example, an own top border of 20 twips and a parent top border of 40
				// twips, in points, give 0.5pt plus 1pt, which is emitted as a margin-top of minus
				// 1.5pt.
				var borders = GetAreaBorderWidths(area, units, true, border.Widths);
				var marginBorderTop = borders.Top;
				var marginBorderLeft = borders.Left;
				var marginBorderRight = borders.Right;
				var marginBorderBottom = borders.Bottom;
				var parent = area.Parent;
				if (!parentDimensions && parent != null)
				{
					// A list content area does not carry the relevant borders, so its parent is
					// used instead.
					if (parent.ReportItem is IListContent)
						parent = parent.Parent;

					var parentBorders = GetAreaBorderWidths(parent, units, true);
					marginBorderTop += parentBorders.Top;
					marginBorderLeft += parentBorders.Left;
					marginBorderRight += parentBorders.Right;
					marginBorderBottom += parentBorders.Bottom;
				}

				if (!marginBorderTop.IsZero)
					sb.AppendFormat("margin-top:{0};", -marginBorderTop);
				if (!marginBorderLeft.IsZero)
					sb.AppendFormat("margin-left:{0};", -marginBorderLeft);
				if (!marginBorderRight.IsZero)
					sb.AppendFormat("margin-right:{0};", -marginBorderRight);
				if (!marginBorderBottom.IsZero)
					sb.AppendFormat("margin-bottom:{0};", -marginBorderBottom);
			}

			return sb.ToString();
			
		}

		private static string GetBorderHtmlStyleAsString(BorderHtmlStyle style)
		{
			// Maps the enum to its CSS keyword. Undefined becomes the literal "undefined", and
			// values outside the enum throw.
			switch (style)
			{
				case BorderHtmlStyle.Dashed: return "dashed";
				case BorderHtmlStyle.Dotted: return "dotted";
				case BorderHtmlStyle.Groove: return "groove";
				case BorderHtmlStyle.Inset: return "inset";
				case BorderHtmlStyle.Outset: return "outset";
				case BorderHtmlStyle.Ridge: return "ridge";
				case BorderHtmlStyle.Double: return "double";
				case BorderHtmlStyle.Solid: return "solid";
				case BorderHtmlStyle.Undefined: return "undefined";
				case BorderHtmlStyle.None: return BorderStyleNone;
				default: throw new ArgumentOutOfRangeException(nameof(style));
			}
		}

		/// <summary>
		/// Returns correction values for areas in order to avoid changing their outer sizes with border width changes.
		/// </summary>
		/// <param name="area">Area to calculate margins for.</param>
		public static SizeF GetMarginsDelta(ILayoutArea area, Length.Unit units, RenderOptions renderFlags, HtmlBorders border)
		{
			// Uses the same half-border sums as the margin part of GetBorderAndMarginStyleString,
			// including the list content skip, but applies them whatever the NotShifted flag is.
			// Width is left plus right and height is top plus bottom, in twips.
			var borders = GetAreaBorderWidths(area, units, true, border.Widths);
			var marginBorderTop = borders.Top;
			var marginBorderLeft = borders.Left;
			var marginBorderRight = borders.Right;
			var marginBorderBottom = borders.Bottom;
			var parentDimensions = (renderFlags & RenderOptions.DivFullSize) != 0;
			var parent = area.Parent;
			if (!parentDimensions && parent != null)
			{
				if (parent.ReportItem is IListContent)
					parent = parent.Parent;

				var parentBorders = GetAreaBorderWidths(parent, units, true);
				marginBorderTop += parentBorders.Top;
				marginBorderLeft += parentBorders.Left;
				marginBorderRight += parentBorders.Right;
				marginBorderBottom += parentBorders.Bottom;
			}

			return new SizeF(
				(marginBorderLeft + marginBorderRight).ToTwips(),
				(marginBorderTop + marginBorderBottom).ToTwips());
		}

		public static string GetAreaBackgroundColor(ILayoutArea area)
		{
			var style = area.GetStyle();
			// Returns null when the area has no style.
			return style?.BackgroundColor;
		}

		private static bool IsZero(double value)
		{
			// No double has an absolute value below double.Epsilon except zero, so this is an
			// exact zero test and NaN is not zero.
			return Math.Abs(value) < double.Epsilon;
		}

		#endregion

		/// <summary>
		/// Converts a C# string to a \"-delimited JavaScript string
		/// </summary>
		public static string EncodeJsString(string value)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("\"");
			foreach (char c in value)
			{
				switch (c)
				{
					case '\'': sb.Append("\\u0027");
						break;
					case '\"': sb.Append("\\\"");
						break;
					case '\\': sb.Append("\\\\");
						break;
					case '\b': sb.Append("\\b");
						break;
					case '\f': sb.Append("\\f");
						break;
					case '\n': sb.Append("\\n");
						break;
					case '\r': sb.Append("\\r");
						break;
					case '\t': sb.Append("\\t");
						break;
					default:
						int i = (int)c;
						if (i < 32 || i > 127)
						{
							sb.AppendFormat("\\u{0:X04}", i);
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append("\"");

			return sb.ToString();
		}

		#region | Tablix |

		/// <summary>
		/// Gets the amount of frozen rows given the layout area.
		/// </summary>
		internal static int GetFrozenRows(ILayoutArea layoutArea, RenderOptions attr)
		{
			// Frozen rows apply only to items that support freezing, only for left-to-right
			// layout, and only when an enclosing item is not already freezing rows. Otherwise the
			// result is 0.
			if (layoutArea.ReportItem is IFrozen frozenItem && !HtmlUtils.IsRTL(layoutArea) && (attr & RenderOptions.ParentFrozenRows) == 0)
				return frozenItem.FrozenRows;
			return 0;
		}
		/// <summary>
		/// Gets the amount of frozen columns given the layout area.
		/// </summary>
		internal static int GetFrozenColumns(ILayoutArea layoutArea, RenderOptions attr)
		{
			if (layoutArea.ReportItem is IFrozen frozenItem && !HtmlUtils.IsRTL(layoutArea) && (attr & RenderOptions.ParentFrozenColumns) == 0)
				return frozenItem.FrozenColumns;
			return 0;
		}
		/// <summary>
		/// Whether the layout area direction is Right To Left.
		/// </summary>
		internal static bool IsRTL(ILayoutArea layoutArea)
		{
			// A tablix uses its own layout direction. Other items compare the style's Direction
			// with "rtl" ignoring case, and a missing style counts as left-to-right.
			if (layoutArea.ReportItem is ITablix tablix)
				return tablix.LayoutDirection == TablixLayoutDirection.RightToLeft;
			var style = layoutArea.GetStyle();
			return string.Equals(style?.Direction, "rtl", StringComparison.InvariantCultureIgnoreCase);
		}

		public static HtmlBordersOverflow[][] GetBordersOverflowMatrix(IGrid grid,
			IPageRenderingContext context)
		{
			// A border at least as wide as its neighbour keeps its own width. A narrower one takes
			// the average of the two; for example, 20 against 40 gives 30, while 40 against 20
			// stays 40.
			float CalcBorderWidth(float current, float sibling)
			{
				return current >= sibling ? current : (current + sibling) / 2;
			}

			var rows = grid.Rows;
			var columns = grid.Columns;
			var borders = new HtmlBorders[rows][];
			var bordersOverflow = new HtmlBordersOverflow[rows][];

			for (var rowIndex = 0; rowIndex < rows; rowIndex++)
			{
				borders[rowIndex] = new HtmlBorders[columns];
				bordersOverflow[rowIndex] = new HtmlBordersOverflow[columns];
			}

			// Cells are visited in row-major order, so the left and upper neighbours are already
			// filled when the overflow is computed.
			for (var rowIndex = 0; rowIndex < rows; rowIndex++)
			{
				for (var columnIndex = 0; columnIndex < columns; columnIndex++)
				{
					var cell = grid.GetCellAt(rowIndex, columnIndex);
					if (cell is ILayoutArea)
					{
						var cellArea = cell.Content;
						if (cellArea != null)
						{
							var rowStyle = cellArea.GetStyle();
							if (rowStyle != null)
							{
								// Borders are read only through the HTML style manager. With any
								// other manager the entries stay zero-initialized, so all widths
								// are 0.
								if (context.MainContext.StyleManager is HtmlRenderingExtensionStyleManager styleManager)
								{
									borders[rowIndex][columnIndex] = styleManager.GetBorders(rowStyle);
									// A spanning cell copies its borders to every position it
									// covers, so neighbours to the right and below see the
									// spanning cell's borders.
									if (cell.RowSpan > 1 || cell.ColumnSpan > 1)
									{
										for (var rowSpan = 0; rowSpan < cell.RowSpan; rowSpan++)
										{
											for (var colSpan = 0; colSpan < cell.ColumnSpan; colSpan++)
											{
												borders[rowIndex + rowSpan][columnIndex + colSpan] =
													borders[rowIndex][columnIndex];
											}
										}
									}
								}
							}
						}

						// Left overflow compares this cell's left border with the right border of
						// the cell to the left. Top overflow compares its top border with the
						// bottom border of the cell above. At the grid's edge the neighbour counts
						// as 0.
						bordersOverflow[rowIndex][columnIndex] = new HtmlBordersOverflow(
							CalcBorderWidth(borders[rowIndex][columnIndex].Widths.Left, columnIndex > 0 ? borders[rowIndex][columnIndex - 1].Widths.Right : 0),
							CalcBorderWidth(borders[rowIndex][columnIndex].Widths.Top, rowIndex > 0 ? borders[rowIndex - 1][columnIndex].Widths.Bottom : 0));
					}
				}
			}

			return bordersOverflow;
		}

		/// <summary>
		/// Tells GetCorrectCellBorder which outer grid edges a cell touches. Flags combine; for
		/// example, the only cell of a one-by-one grid gets all four.
		/// </summary>
		[Flags]
		private enum CellEdges
		{
			None = 0,
			Top = 1,
			Right = 2,
			Bottom = 4,
			Left = 8
		}

		/// <summary>
		/// Member names match CSS keywords, which ParseBorderHtmlStyle relies on for
		/// case-insensitive parsing. None is 0, so a failed parse yields None.
		/// </summary>
		public enum BorderHtmlStyle
		{
			None = 0,
			Dashed = 1,
			Dotted = 2,
			Inset = 3,
			Solid = 4,
			Double = 5,
			Groove = 6,
			Ridge = 7,
			Outset = 8,
			Undefined = 9
		}

		public static BorderMatrix CalculateBorderMatrix(IGrid grid, bool isNested)
		{
			if (grid == null)
				throw new ArgumentNullException(nameof(grid));

			var rows = grid.Rows;
			var columns = grid.Columns;
			var bordersMatrix = new BorderMatrix(grid);
			if (rows < 0 || columns < 0)
				return bordersMatrix;

			for (var row = 0; row < rows; row++)
			{
				for (var column = 0; column < columns; column++)
				{
					var cell = grid.GetCellAt(row, column);
					if (cell == null)
						continue;

					// Edge flags are set from the cell's position. The first and last row get Top
					// and Bottom, and the first and last column get Left and Right.
					var cellEdge = CellEdges.None;
					if (row == 0) cellEdge |= CellEdges.Top;
					if (row == rows - 1) cellEdge |= CellEdges.Bottom;
					if (column == 0) cellEdge |= CellEdges.Left;
					if (column == columns - 1) cellEdge |= CellEdges.Right;

					// Null cells were skipped above, so their entries remain zero-initialized.
					bordersMatrix.Cells[row][column] = GetCorrectCellBorder(cell, cellEdge, isNested);
				}
			}

			return bordersMatrix;
		}

		public static Border<float> GetGridBorder(ILayoutArea gridArea)
		{
			if (gridArea == null)
				return default(Border<float>);

			// Works from the report item's raw style strings, not from resolved layout values.
			var itemStyle = gridArea.ReportItem.Style;
			var defaultBorderStyle = itemStyle.DefaultBorderStyle;
			var defaultBorderWidth = itemStyle.DefaultBorderWidth.ToTwips();

			return new Border<float>(
				GetBorderWidth(itemStyle.TopBorderStyle, itemStyle.TopBorderWidth.ToTwips(), defaultBorderStyle, defaultBorderWidth),
				GetBorderWidth(itemStyle.RightBorderStyle, itemStyle.RightBorderWidth.ToTwips(), defaultBorderStyle, defaultBorderWidth),
				GetBorderWidth(itemStyle.BottomBorderStyle, itemStyle.BottomBorderWidth.ToTwips(), defaultBorderStyle, defaultBorderWidth),
				GetBorderWidth(itemStyle.LeftBorderStyle, itemStyle.LeftBorderWidth.ToTwips(), defaultBorderStyle, defaultBorderWidth)
			);
		}

		private static float GetBorderWidth(string targetStyle, float targetWidth, string defaultStyle, float defaultWidth)
		{
			// A usable side style keeps the side width, or the default width if the side width is
			// 0. Otherwise a usable default style gives the default width. For example, a top
			// style "None" with default "Solid" at 20 twips gives 20. With neither style usable
			// the width is 0.
			if (IsCorrectBorderStyle(targetStyle))
			{
				return targetWidth != 0 ? targetWidth : defaultWidth;
			}
			else if (IsCorrectBorderStyle(defaultStyle))
			{
				return defaultWidth;
			}
			else
			{
				return 0;
			}
		}

		private static HtmlBorders GetCorrectCellBorder(IGridCell cell, CellEdges cellEdge, bool isNested)
		{
			var topBorderWidth = cell.EffectiveBorders.TopBorderWidth.ToTwips();
			var bottomBorderWidth = cell.EffectiveBorders.BottomBorderWidth.ToTwips();
			var leftBorderWidth = cell.EffectiveBorders.LeftBorderWidth.ToTwips();
			var rightBorderWidth = cell.EffectiveBorders.RightBorderWidth.ToTwips();

			// For nested grids, widths on the grid's outer edges are halved, while inner edges
			// keep full widths.
			if (isNested)
			{
				if (cellEdge.HasFlag(CellEdges.Top))
				{
					topBorderWidth /= 2;
				}
				if (cellEdge.HasFlag(CellEdges.Bottom))
				{
					bottomBorderWidth /= 2;
				}
				if (cellEdge.HasFlag(CellEdges.Left))
				{
					leftBorderWidth /= 2;
				}
				if (cellEdge.HasFlag(CellEdges.Right))
				{
					rightBorderWidth /= 2;
				}
			}

			// A side keeps its width only if its style string is non-empty and not "none".
			var correctMaxWidths = new Border<float>(
				IsCorrectBorderStyle(cell.EffectiveBorders.TopBorderStyle) ? topBorderWidth : 0,
				IsCorrectBorderStyle(cell.EffectiveBorders.RightBorderStyle) ? rightBorderWidth : 0,
				IsCorrectBorderStyle(cell.EffectiveBorders.BottomBorderStyle) ? bottomBorderWidth : 0,
				IsCorrectBorderStyle(cell.EffectiveBorders.LeftBorderStyle) ? leftBorderWidth : 0);

			// Colors are passed through as given, without CSS conversion.
			var cellBorderColors = new Border<string>(
				cell.EffectiveBorders.TopBorderColor,
				cell.EffectiveBorders.RightBorderColor,
				cell.EffectiveBorders.BottomBorderColor,
				cell.EffectiveBorders.LeftBorderColor);

			return new HtmlBorders(
				borderStyles: new Border<BorderHtmlStyle>(
					ParseBorderHtmlStyle(cell.EffectiveBorders.TopBorderStyle),
					ParseBorderHtmlStyle(cell.EffectiveBorders.RightBorderStyle),
					ParseBorderHtmlStyle(cell.EffectiveBorders.BottomBorderStyle),
					ParseBorderHtmlStyle(cell.EffectiveBorders.LeftBorderStyle)),
				borderColors: cellBorderColors,
				borderWidths: correctMaxWidths);
		}

		private static bool IsCorrectBorderStyle(string style)
		{
			// Any non-empty value other than "none" counts, including "Transparent" and unknown
			// names.
			return !(string.IsNullOrEmpty(style) || style.Equals(BorderStyleNone, StringComparison.InvariantCultureIgnoreCase));
		}

		private static BorderHtmlStyle ParseBorderHtmlStyle(string style)
		{
			// Parsing ignores case. Names that are not BorderHtmlStyle members fail and leave the
			// default None.
			Enum.TryParse(style, true, out BorderHtmlStyle htmlStyle);
			return htmlStyle;
		}
		#endregion
	}
}
