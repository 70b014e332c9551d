/*
 * Helpers that turn report style values into the RDF page's types: fonts, text alignment, border
 * and pen styles, colors, padding and unit conversions. They also decide whether an area is hidden
 * or needs a border. Border lengths are compared in points and padding is applied in inches.
 * Unrecognized strings fall back to defaults such as Left, None, Solid or Transparent, with a
 * trace warning where parsing fails.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Document.Section;
using Font = System.Drawing.Font;

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
	internal static class Utils
	{
		/// <summary>
		/// An area is hidden if it is collapsible and not visible, or if its report item is flagged
		/// Hidden.
		/// </summary>
		internal static bool IsHidden(ILayoutArea layoutarea)
		{
			ILayoutAreaCollapsible layoutAreaCollapsible = layoutarea as ILayoutAreaCollapsible;
			return (layoutAreaCollapsible != null && !layoutAreaCollapsible.Visible)
					|| (layoutarea.ReportItem != null && layoutarea.ReportItem.Hidden);
		}

		internal static bool IsDelayedVisibilityTextBox(ILayoutArea layoutArea)
		{
			ITextBox textBox = layoutArea.ReportItem as ITextBox;
			if (textBox == null)
				return false;
			return (textBox.Characteristics & Characteristics.HasDelayedVisibility) != 0;
		}

		/// <summary>
		/// Returns null when there is no report; otherwise the device wraps the report and
		/// settings.
		/// </summary>
		internal static RdfTargetDevice GetTargetDevice(IReport report, Settings settings)
		{
			if (report == null)
				return null;
			return new RdfTargetDevice(report, settings);
		}

		/// <summary>
		/// The font style is passed through ValidateStyle for the family before the GDI Font is
		/// built, so the stored Style may differ from the one the raw style values would give.
		/// </summary>
		internal static FontEx GetFont(IStyle style)
		{
			float size = GetFontSize(style.FontSize);
			FontStyle fontStyle = GetFontStyle(style.FontStyle, style.FontWeight, style.TextDecoration);
			fontStyle = FontInfoExtensions.ValidateStyle(style.FontFamily, fontStyle);
			Font font = new Font(style.FontFamily, size, fontStyle);
			return new FontEx
			{
				Name = style.FontFamily,
				Size = size,
				Style = fontStyle,
				Font = font
			};
		}

		/// <summary>
		/// An invalid or non-positive size falls back to 10 points.
		/// </summary>
		private static float GetFontSize(Length fontSize)
		{
			const float DefaultSizeInPoints = 10f;
			if (fontSize.IsValid && fontSize.ToPoints() > 0)
				return fontSize.ToPoints();
			return DefaultSizeInPoints;
		}

		/// <summary>
		/// fontWeight and textDecoration must not be null, because they are lowercased without a
		/// check. For example, "Bold" with "Underline LineThrough" gives Bold | Underline |
		/// Strikeout. Weights such as "Medium" or numeric weights stay regular.
		/// </summary>
		private static FontStyle GetFontStyle(string strFontStyle, string fontWeight, string textDecoration)
		{
			FontStyle style = FontStyle.Regular;
			if ("italic".Equals(strFontStyle, StringComparison.InvariantCultureIgnoreCase))
				style |= FontStyle.Italic;
			string fw = fontWeight.ToLowerInvariant();
			if (fw == "bold" || fw == "semibold" || fw == "extrabold" || fw == "heavy" || fw == "bolder")
				style |= FontStyle.Bold;

			textDecoration = textDecoration.ToLowerInvariant();
			if (textDecoration.Contains("linethrough"))
				style |= FontStyle.Strikeout;
			if (textDecoration.Contains("underline"))
				style |= FontStyle.Underline;

			return style;
		}

		/// <summary>
		/// General alignment right-aligns numbers, dates and time spans and left-aligns everything
		/// else. Empty input and text that does not parse give Left, and a parse failure also
		/// traces a warning. A numeric string that matches no member falls past the switch and also
		/// gives Left.
		/// </summary>
		internal static TextAlignment GetTextAlign(string align, object textValue)
		{
			if (string.IsNullOrEmpty(align))
				return TextAlignment.Left;

			try
			{
				TextAlign textAlign = (TextAlign)Enum.Parse(typeof(TextAlign), align, true);

				switch (textAlign)
				{
					case TextAlign.General:
						{
							if (IsNumeric(textValue) || IsDate(textValue))
								return TextAlignment.Right;
							else
								return TextAlignment.Left;
						}
					case TextAlign.Left:
						return TextAlignment.Left;
					case TextAlign.Center:
						return TextAlignment.Center;
					case TextAlign.Right:
						return TextAlignment.Right;
					case TextAlign.Justify:
						return TextAlignment.Justify;
				}
			}
			catch (ArgumentException)
			{
				System.Diagnostics.Trace.TraceWarning("Unable to parse text align");
			}

			// default is left
			return TextAlignment.Left;
		}

		private enum TextAlign
		{
			General,
			Left,
			Center,
			Right,
			Justify,
		}

		/// <summary>
		/// Widths are in points here. Above 2 picks the thick variant, and only solid has a further
		/// step above 4; for example, Dashed at 3 gives ThickDash and Solid at 5 gives
		/// ExtraThickSolid. Styles with no case of their own, such as Groove or Inset, fall to the
		/// solid branch. A missing style, a fully transparent or empty color, or a zero width gives
		/// None before any parsing.
		/// </summary>
		internal static BorderLineStyle GetBorderStyle(string borderStyle, Color borderColor, float borderWidth)
		{
			if (string.IsNullOrEmpty(borderStyle) || borderColor.A == 0 || borderColor == Color.Empty
				|| borderWidth == 0 || borderStyle == "None")
				return BorderLineStyle.None;

			try
			{
				BorderDrawingStyle bd = (BorderDrawingStyle)Enum.Parse(typeof(BorderDrawingStyle), borderStyle, true);

				switch (bd)
				{
					case BorderDrawingStyle.None:
						return BorderLineStyle.None;
					case BorderDrawingStyle.Dashed:
						if (borderWidth > 2)
							return BorderLineStyle.ThickDash;
						return BorderLineStyle.Dash;
					case BorderDrawingStyle.Dotted:
						if (borderWidth > 2)
							return BorderLineStyle.ThickDot;
						return BorderLineStyle.Dot;
					case BorderDrawingStyle.Double:
						if (borderWidth > 2)
							return BorderLineStyle.ThickDouble;
						return BorderLineStyle.Double;
					default:
						if (borderWidth > 4)
							return BorderLineStyle.ExtraThickSolid;
						if (borderWidth > 2)
							return BorderLineStyle.ThickSolid;
						return BorderLineStyle.Solid;
				}
			}
			catch (ArgumentException)
			{
				System.Diagnostics.Trace.TraceWarning("Unable to parse border style");
			}
			return BorderLineStyle.None;
		}

		private enum BorderDrawingStyle
		{
			None,
			Dotted,
			Dashed,
			Solid,
			Double,
			Groove,
			Ridge,
			Inset,
			WindowInset,
			Outset
		}

		/// <summary>
		/// Each side falls back to the default color when its own color is empty or transparent,
		/// and to the default width when its width is 0. The result is true if the default or any
		/// side resolves to a style other than None.
		/// </summary>
		internal static bool NeedRenderBorder(IStyle style)
		{
			if (style == null)
				return false;

			Color defaultBorderColor = GetColor(style.DefaultBorderColor);

			Color topBorderColor = GetColor(style.TopBorderColor);
			if (topBorderColor.IsEmpty || topBorderColor.ToArgb() == Color.Transparent.ToArgb())
				topBorderColor = defaultBorderColor;

			Color leftBorderColor = GetColor(style.LeftBorderColor);
			if (leftBorderColor.IsEmpty || leftBorderColor.ToArgb() == Color.Transparent.ToArgb())
				leftBorderColor = defaultBorderColor;

			Color bottomBorderColor = GetColor(style.BottomBorderColor);
			if (bottomBorderColor.IsEmpty || bottomBorderColor.ToArgb() == Color.Transparent.ToArgb())
				bottomBorderColor = defaultBorderColor;

			Color rightBorderColor = GetColor(style.RightBorderColor);
			if (rightBorderColor.IsEmpty || rightBorderColor.ToArgb() == Color.Transparent.ToArgb())
				rightBorderColor = defaultBorderColor;

			float borderWidth = style.DefaultBorderWidth.ToPoints();
			float borderTopWidth = style.TopBorderWidth.ToPoints();
			if (borderTopWidth == 0)
				borderTopWidth = borderWidth;
			float borderLeftWidth = style.LeftBorderWidth.ToPoints();
			if (borderLeftWidth == 0)
				borderLeftWidth = borderWidth;
			float borderBottomWidth = style.BottomBorderWidth.ToPoints();
			if (borderBottomWidth == 0)
				borderBottomWidth = borderWidth;
			float borderRightWidth = style.RightBorderWidth.ToPoints();
			if (borderRightWidth == 0)
				borderRightWidth = borderWidth;

			BorderLineStyle all = GetBorderStyle(style.DefaultBorderStyle, defaultBorderColor, borderWidth);
			BorderLineStyle top = GetBorderStyle(style.TopBorderStyle, topBorderColor, borderTopWidth);
			BorderLineStyle left = GetBorderStyle(style.LeftBorderStyle, leftBorderColor, borderLeftWidth);
			BorderLineStyle bottom = GetBorderStyle(style.BottomBorderStyle, bottomBorderColor, borderBottomWidth);
			BorderLineStyle right = GetBorderStyle(style.RightBorderStyle, rightBorderColor, borderRightWidth);

			return all != BorderLineStyle.None || top != BorderLineStyle.None || left != BorderLineStyle.None ||
				   bottom != BorderLineStyle.None || right != BorderLineStyle.None;
		}

		/// <summary>
		/// Moves the origin by the left and top padding and shrinks the size by both paddings, all
		/// in inches. For example, bounds (0, 0, 2, 1) with 0.1 left and right padding become x 0.1
		/// and width 1.8. Nothing stops the width or height from going negative.
		/// </summary>
		internal static void ApplyPadding(IStyle style, ref RectangleF bounds)
		{
			float paddingLeft = style.PaddingLeft.ToInches();
			float paddingRight = style.PaddingRight.ToInches();
			float paddingTop = style.PaddingTop.ToInches();
			float paddingBottom = style.PaddingBottom.ToInches();

			bounds.Offset(paddingLeft, paddingTop);
			bounds.Width -= paddingLeft + paddingRight;
			bounds.Height -= paddingTop + paddingBottom;
		}

		internal static Color GetColor(string color)
		{
			if (!string.IsNullOrEmpty(color))
				return color.ToColor();
			return Color.Transparent;
		}

		/// <summary>
		/// Matching ignores case, and empty or null input gives Transparent. Any name not listed,
		/// including "solid", gives Solid.
		/// </summary>
		internal static PenStyles GetPenStyle(string penstyle)
		{
			if (string.IsNullOrEmpty(penstyle))
				return PenStyles.Transparent;
			switch (penstyle.ToLowerInvariant())
			{
				case "none":
				case "transparent":
					return PenStyles.Transparent;
				case "dot":
				case "dotted":
					return PenStyles.Dot;
				case "dash":
				case "dashed":
					return PenStyles.Dash;
				case "dashdot":
					return PenStyles.DashDot;
				case "dashdotdot":
					return PenStyles.DashDotDot;
				default:
					return PenStyles.Solid;
			}
		}

		/// <summary>
		/// The width is a tenth of the twips, truncated to a short; for example, 1 point is 20
		/// twips, which gives 2.
		/// </summary>
		internal static short GetPenWidth(Length length)
		{
			return (short)(length.ToTwips() / 10f);
		}

		internal static float GetRoundingRadius(Length radius)
		{
			return radius.ToInches();
		}

		/// <summary>
		/// Uses an absolute tolerance of 1e-6, so values this close count as equal at any
		/// magnitude.
		/// </summary>
		internal static bool NumberEquals(float x, float y)
		{
			const double Epsilon = 0.000001;
			return (Math.Abs(x - y) < Epsilon);
		}

		/// <summary>
		/// A null font never matches. The family name is compared case-sensitively, and the size
		/// and style are computed from the style the same way GetFont starts, but without
		/// ValidateStyle.
		/// </summary>
		internal static bool FontEquals(this FontEx font, IStyle style)
		{
			if (font == null) return false;
			string fontFamily = style.FontFamily;
			float size = Utils.GetFontSize(style.FontSize);
			FontStyle fontStyle = Utils.GetFontStyle(style.FontStyle, style.FontWeight, style.TextDecoration);

			return (font.Name.Equals(fontFamily) && font.Size == size && font.Style == fontStyle);
		}

		/// <summary>
		/// Matching ignores case; null or any other text gives Auto.
		/// </summary>
		internal static TextJustify GetTextJustity(string textJustify)
		{
			if (string.Equals(textJustify, "Distribute", StringComparison.InvariantCultureIgnoreCase))
				return TextJustify.Distribute;
			if (string.Equals(textJustify, "DistributeAllLines", StringComparison.InvariantCultureIgnoreCase))
				return TextJustify.DistributeAllLines;
			return TextJustify.Auto;
		}

		/// <summary>
		/// Only these nine numeric types count, so byte, sbyte and numeric strings are treated as
		/// not numeric.
		/// </summary>
		private static bool IsNumeric(object value)
		{
			if (value == null)
				return false;
			return (value is short || value is int || value is long || value is decimal ||
					value is ushort || value is uint || value is ulong ||
					value is float || value is double);
		}

		private static bool IsDate(object value)
		{
			if (value == null)
				return false;
			return value is DateTime || value is TimeSpan;
		}

		/// <summary>
		/// There are 1440 twips per inch, so 720 twips at 96 dpi gives 48 pixels. Convert.ToInt32
		/// rounds halves to the nearest even number.
		/// </summary>
		public static int FromTwipsToPixels(float twips, float dpi)
		{
			return Convert.ToInt32(twips * dpi / 1440);
		}
	}
}
