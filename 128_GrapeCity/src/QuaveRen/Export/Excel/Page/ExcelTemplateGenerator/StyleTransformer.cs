/*
 * Converts a report item's style expressions into a spreadsheet Style and collects, as a string of
 * Name="apply" attributes, every property whose expression is not a constant string, so those
 * properties can be marked for conditional formatting. Convert resolves font, colors, number
 * format, wrap mode, borders or rotation, alignment and indent in turn. Each helper falls back to
 * a default when its expression is non-constant, empty or unparsable. SetBorder returns a Style
 * that the code reassigns, while alignment, indent and angle are set in place. GetBorders reuses
 * the same border fallback chain for an IStyle.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.SharpCells;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
	using Font = System.Drawing.Font;
	using FontStyle = System.Drawing.FontStyle;
	using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;

	static internal class StyleTransformer
	{
		/// <summary>
		/// Only a constant with a string result counts, so every caller treats a constant of any
		/// other result type like a non-constant expression.
		/// </summary>
		private static bool ExpressionIsConst(ExpressionInfo exp)
		{
			return exp.IsConstant && exp.ResultType == ExpressionResultType.String;
		}

		private static bool ExpressionIsEmpty(ExpressionInfo exp)
		{
            // Empty means either no text or the two-character literal of an empty quoted string.
            return exp.Expression == string.Empty || exp.Expression.Equals(string.Empty) || exp.Expression.Equals("\"\"");
        }

		private static Color ResolveColor(Color defaultColor, ExpressionInfo value, out bool conditional)
		{
			Color result;
			// The flag is assigned inside the condition, so the caller learns of a non-constant
			// expression even though the default color is returned for it; an empty constant also
			// yields the default but is not flagged.
			if ((conditional = !ExpressionIsConst(value)))
				result = defaultColor;
			else if (!ExpressionIsEmpty(value))
				result = ColorTranslator.FromHtml(value.Expression);
			else result = defaultColor;
			return result;
		}

		private static double ResolveBorderWidth(double defaultBorderWidth, ExpressionInfo value)
		{
			if (ExpressionIsConst(value) && !ExpressionIsEmpty(value))
			{
				// A Length that fails to parse falls through to the default width.
				Length length = new Length((string)value);
				if (length.IsValid)
					return length.ToPoints();
			}
			return defaultBorderWidth;
		}

		private static WrapMode ResolveWrapMode(ExpressionInfo value)
		{
			// Enum.TryParse without the ignoreCase argument is case-sensitive, so a member name in
			// different casing, like anything non-constant or empty, yields NoWrap.
			if (ExpressionIsConst(value) && !ExpressionIsEmpty(value) &&
				Enum.TryParse(value.Expression, out WrapMode mode))
				return mode;
			return WrapMode.NoWrap;
		}

		/// <summary>
		/// Overload for a width already held as a Length: an invalid Length gives the default.
		/// </summary>
		private static double ResolveBorderWidth(double defaultLineWeight, Length l)
		{
			if (l.IsValid)
				return l.ToPoints();
			return defaultLineWeight;
		}

		/// <summary>
		/// Extra border style names, looked up in ParseLineStyle before the LineStyle member names.
		/// </summary>
		internal static readonly IDictionary<string, LineStyle> AdditionalLineStyles = new Dictionary<string, LineStyle>
		{
			{ "Dash", LineStyle.Dashed },
			{ "Dot", LineStyle.Dotted }
		};

		public static Style Convert(PageReportModel.Style style, ReportItem reportItem, out string conditionalFormatting)
		{
            // Each unresolved property appends its own Name="apply" attribute, each ending in a
            // space, so the parts concatenate directly.
            conditionalFormatting = string.Empty;

            ExpressionInfo ffami = style.FontFamily;
            string ffam = FontFamily.GenericSansSerif.Name;
            if (ExpressionIsConst(ffami))
                ffam = ffami.Expression;
            else
                conditionalFormatting += "FontFamily=\"apply\" ";

            ExpressionInfo fsize = style.FontSize;
            // A constant size that is not a valid Length keeps 10 points and is not flagged as
            // conditional.
            float fs = 10f;
            if (ExpressionIsConst(fsize))
            {
                Length size = new Length(fsize.Expression);
                if (size.IsValid)
                    fs = size.ToPoints();
            }
            else
                conditionalFormatting += "FontSize=\"apply\" ";

            FontStyle fstyle = ResolveFontStyle(style.FontStyle, style.FontWeight, out string condFonts);
            conditionalFormatting += condFonts;

            // Underline and strikeout are OR-ed onto the italic and bold bits already taken from
            // FontStyle and FontWeight.
            conditionalFormatting += ResolveDecoration(style.TextDecoration, out var underline, out var lineThrough);
            if (underline)
                fstyle |= FontStyle.Underline;
            if (lineThrough)
                fstyle |= FontStyle.Strikeout;

            fstyle = ffam.ValidateStyle(fstyle);

            Font font = new Font(ffam, fs, fstyle);

            Color bgColor = ResolveColor(Color.Transparent, style.BackgroundColor, out var conditional);
            if (conditional)
                conditionalFormatting += "BackgroundColor=\"apply\" ";

            Color color = ResolveColor(Color.Black, style.Color, out conditional);
            if (conditional)
                conditionalFormatting += "Color=\"apply\" ";

            // A report item that is not a TextBox becomes null here, which ResolveNumberFormat
            // treats as never conditional.
            string numberFormat = ResolveNumberFormat(reportItem as TextBox, out conditional);
            if (conditional)
                conditionalFormatting += "NumberFormat=\"apply\" ";

            // Borders start empty and are filled below, either by the rotation branch or by
            // per-side resolution.
            Style res = new Style(font, color, bgColor, new Borders(), numberFormat, ResolveWrapMode(style.WrapMode));

            // Only text boxes get a rotation, and a non-null angle replaces the whole border
            // resolution.
            int? angle = reportItem is TextBox ? ResolveAngle(style.Angle) : null;

            if (angle != null)
            {
				// With rotated text, every side is set to LineStyle.Default and the border
				// attribute is emitted, ignoring the item's border properties.
				res = res.SetBorder(BorderIndex.Top, res.Borders[BorderIndex.Top].SetLineStyle(LineStyle.Default));
				res = res.SetBorder(BorderIndex.Right, res.Borders[BorderIndex.Right].SetLineStyle(LineStyle.Default));
				res = res.SetBorder(BorderIndex.Bottom, res.Borders[BorderIndex.Bottom].SetLineStyle(LineStyle.Default));
				res = res.SetBorder(BorderIndex.Left, res.Borders[BorderIndex.Left].SetLineStyle(LineStyle.Default));

				conditionalFormatting += "Borders=\"apply\" ";
			}
            else
            {
                // Side colors and widths fall back to the resolved defaults. For example, when the
                // default width resolves to 2 points and BorderWidth.Top is empty, Top gets 2; if
                // the default is also empty, 1.
                Color borderColor = ResolveColor(Color.Black, style.BorderColor.Default, out conditional);
                Color tbcolor = ResolveColor(borderColor, style.BorderColor.Top, out conditional);
                double tbwidth = ResolveBorderWidth(1d, style.BorderWidth.Default);

                double btwidth = ResolveBorderWidth(tbwidth, style.BorderWidth.Top);
                res = SetBorderStyleFromString(res, BorderIndex.Top, style.BorderStyle.Top, style.BorderStyle.Default, tbcolor, btwidth);

                tbcolor = ResolveColor(borderColor, style.BorderColor.Bottom, out conditional);
                btwidth = ResolveBorderWidth(tbwidth, style.BorderWidth.Bottom);
                res = SetBorderStyleFromString(res, BorderIndex.Bottom, style.BorderStyle.Bottom, style.BorderStyle.Default, tbcolor, btwidth);

                tbcolor = ResolveColor(borderColor, style.BorderColor.Left, out conditional);
                btwidth = ResolveBorderWidth(tbwidth, style.BorderWidth.Left);
                res = SetBorderStyleFromString(res, BorderIndex.Left, style.BorderStyle.Left, style.BorderStyle.Default, tbcolor, btwidth);

                tbcolor = ResolveColor(borderColor, style.BorderColor.Right, out conditional);
                btwidth = ResolveBorderWidth(tbwidth, style.BorderWidth.Right);
                res = SetBorderStyleFromString(res, BorderIndex.Right, style.BorderStyle.Right, style.BorderStyle.Default, tbcolor, btwidth);
            }

            res.HAlign = ResolveHorizontalAlign(style.TextAlign);

			res.VAlign = ResolveVerticalAlign(style.VerticalAlign);

			// The indent is computed from the font built above, so it depends on the resolved
			// family and size.
			res.IndentLevel = ResolveIndentLevel(style.PaddingLeft, font, out var condPadding);
            conditionalFormatting += condPadding;
            res.Angle = angle;

            // A leading space is added only when something was collected, so an empty result stays
            // empty.
            if (!string.IsNullOrEmpty(conditionalFormatting))
                conditionalFormatting = " " + conditionalFormatting;

            return res;
        }

		private static VAlign ResolveVerticalAlign(ExpressionInfo align)
		{
			VAlign valign = VAlign.None;
			// A non-constant alignment yields None and, unlike most properties, is not reported as
			// conditional.
			if (ExpressionIsConst(align))
			{
				string value = align.Expression;
				if (String.Compare(value, "Top", true) == 0) valign = VAlign.Top;
				// Case-insensitive match; "Middle" maps to Center, and any other text stays None.
				if (String.Compare(value, "Middle", true) == 0) valign = VAlign.Center;
				if (String.Compare(value, "Bottom", true) == 0) valign = VAlign.Bottom;
			}
			return valign;
		}

		private static int? ResolveIndentLevel(ExpressionInfo leftPadding, Font font, out string conditionalPadding)
		{
			bool isConst = ExpressionIsConst(leftPadding);
			// A non-constant padding is flagged only when its expression text is non-empty.
			conditionalPadding = !isConst && !String.IsNullOrEmpty(leftPadding.Expression) ? "PaddingLeft=\"apply\" " : String.Empty;
			if (isConst)
			{
				Length l = new Length(leftPadding.Expression);
				if (l.IsValid)
				{
					// Padding in inches times characters per inch, floored. For example, 0.5in
					// with a font fitting 12 characters per inch gives floor(6.0) = 6; an invalid
					// Length returns null.
					return (int)System.Math.Floor(l.ToInches() *
												  TemplateGenerators.Utils.CharactersPerInchX(font.Name, font.SizeInPoints));
				}
			}
			return null;
        }

		private static HAlign ResolveHorizontalAlign(ExpressionInfo align)
		{
			// A non-constant or unrecognized value stays General and is not flagged.
			HAlign halign = HAlign.General;
			if (ExpressionIsConst(align))
			{
				string value = align.Expression;
				if (String.Compare(value, nameof(Design.CrossPlatform.Drawing.TextAlign.Left), StringComparison.InvariantCultureIgnoreCase) == 0) halign = HAlign.Left;
				if (String.Compare(value, nameof(Design.CrossPlatform.Drawing.TextAlign.Right), StringComparison.InvariantCultureIgnoreCase) == 0) halign = HAlign.Right;
				if (String.Compare(value, nameof(Design.CrossPlatform.Drawing.TextAlign.Center), StringComparison.InvariantCultureIgnoreCase) == 0) halign = HAlign.Center;
				if (String.Compare(value, nameof(Design.CrossPlatform.Drawing.TextAlign.Justify), StringComparison.InvariantCultureIgnoreCase) == 0) halign = HAlign.Justify;
			}
			return halign;
		}

		private static string ResolveDecoration(ExpressionInfo decoration, out bool underline, out bool lineThrough)
		{
			string conditionalFormatting = string.Empty;
			underline = false;
			lineThrough = false;
			if (ExpressionIsConst(decoration))
			{
				// The whole value is compared to each name, so at most one flag can be set; a
				// value naming both decorations sets neither.
				string value = decoration.Expression;
				if (String.Compare(value, nameof(Design.CrossPlatform.Drawing.FontDecoration.Underline), true, CultureInfo.InvariantCulture) == 0) underline = true;
				if (String.Compare(value, nameof(Design.CrossPlatform.Drawing.FontDecoration.LineThrough), true, CultureInfo.InvariantCulture) == 0) lineThrough = true;
			}
			else
			{
				conditionalFormatting = "TextDecoration=\"apply\" ";
			}
			return conditionalFormatting;
		}
		
		private static FontStyle ResolveFontStyle(ExpressionInfo fontStyle, ExpressionInfo fontWeight, out string conditionalFormatting)
		{
			conditionalFormatting = string.Empty;
			FontStyle fs = FontStyle.Regular;
			if (!ExpressionIsConst(fontStyle))
			{
				conditionalFormatting += "FontStyle=\"apply\" ";
			}
			else if (String.Compare(fontStyle.Expression, nameof(Design.CrossPlatform.Drawing.FontStyle.Italic), true) == 0)
				fs = FontStyle.Italic;
			if (ExpressionIsConst(fontWeight))
			{
				string weightStr = fontWeight.Expression;
				// Enum.IsDefined with a string needs an exact, case-sensitive member name;
				// anything else leaves the weight regular.
				if(Enum.IsDefined(typeof(FontWeight), weightStr))
				{
					var weight = (FontWeight)Enum.Parse(typeof(FontWeight), weightStr);
					switch (weight)
					{
						// Weights from SemiBold upward make the font bold; lighter weights stay
						// regular.
						case FontWeight.SemiBold:
						case FontWeight.Bold:
						case FontWeight.ExtraBold:
						case FontWeight.Heavy:
							fs |= FontStyle.Bold;
							break;
					}
				}
			}
			else
			{
				conditionalFormatting += "FontWeight=\"apply\" ";
			}
			return fs;
		}

		private static int? ResolveAngle(ExpressionInfo angleExpressionInfo)
		{
			// Non-numeric or zero angles give null. float.TryParse uses the current culture here.
			if (float.TryParse(angleExpressionInfo.ToString(), out var angleFloatValue) && angleFloatValue != 0)
			{
				// Rounded up, then reduced modulo 360; C#'s % keeps the sign, hence the negative
				// correction below. For example, 135 becomes -225, then -45, and -30 becomes 330,
				// then -30.
				int angle = (int)Math.Ceiling(angleFloatValue) % 360;

				if (angle < 0)
				{
					angle += 360;
				}

				if (angle > 90)
				{
					angle -= 360; // from 270 .. 360 to -90 .. 0
				}

				if (angle < -90)
				{
					angle += 180; // from 180 .. 269 to 0 .. 89
				}

				// Angles that normalize to 0, such as 180 or 360, give null, so no rotation is
				// applied.
				return angle == 0 ? (int?)null : angle;
			}

			return null;
		}

		private static Style SetBorderStyleFromString(Style style, BorderIndex index, string lineStyleString, string defaultLineStyleString,
			Color color, double lineWeight)
		{
			// The side's own style wins, then the default style, then LineStyle.Default when
			// neither parses.
			LineStyle lineStyle = ParseLineStyle(lineStyleString) ?? ParseLineStyle(defaultLineStyleString) ?? LineStyle.Default;

			return SetBorderStyle(style, index, lineStyle, color, lineWeight);
		}

		private static LineStyle? ParseLineStyle(string lineStyleString)
		{
			if (AdditionalLineStyles.TryGetValue(lineStyleString, out LineStyle lineStyle))
				return lineStyle;

			// Enum.IsDefined with a string needs an exact, case-sensitive member name, so other
			// spellings return null and fall to the next choice.
			if (Enum.IsDefined(typeof(LineStyle), lineStyleString))
				return (LineStyle)Enum.Parse(typeof(LineStyle), lineStyleString);
			return null;

        }

		private static Style SetBorderStyle(Style style, BorderIndex index, LineStyle lineStyle, Color color, double lineWeight)
		{
			// Reads the current border for the side, applies style, color and weight in that
			// order, and stores it back through a new Style.
			return style.SetBorder(index, style.GetBorder(index).SetLineStyle(lineStyle).SetColor(color).SetLineWeight(lineWeight));
		}

		/// <summary>
		/// Builds a throwaway Style with no font and empty colors only to run the same per-side
		/// border fallbacks as Convert, then returns just its Borders.
		/// </summary>
		internal static Borders GetBorders(Extensibility.Rendering.Components.IStyle style)
		{
			Style res = new Style(null, Color.Empty, Color.Empty, new Borders(), "General", ResolveWrapMode(style.WrapMode));

			Color borderColor = ResolveColor(Color.Black, style.DefaultBorderColor, out var conditional);
			Color tbcolor = ResolveColor(borderColor, style.TopBorderColor, out conditional);
			double tbwidth = ResolveBorderWidth(1d, style.DefaultBorderWidth);

			double btwidth = ResolveBorderWidth(tbwidth, style.TopBorderWidth);
			res = SetBorderStyleFromString(res, BorderIndex.Top, style.TopBorderStyle, style.DefaultBorderStyle, tbcolor, btwidth);

			tbcolor = ResolveColor(borderColor, style.BottomBorderColor, out conditional);
			btwidth = ResolveBorderWidth(tbwidth, style.BottomBorderWidth);
			res = SetBorderStyleFromString(res, BorderIndex.Bottom, style.BottomBorderStyle, style.DefaultBorderStyle, tbcolor, btwidth);

			tbcolor = ResolveColor(borderColor, style.LeftBorderColor, out conditional);
			btwidth = ResolveBorderWidth(tbwidth, style.LeftBorderWidth);
			res = SetBorderStyleFromString(res, BorderIndex.Left, style.LeftBorderStyle, style.DefaultBorderStyle, tbcolor, btwidth);

			tbcolor = ResolveColor(borderColor, style.RightBorderColor, out conditional);
			btwidth = ResolveBorderWidth(tbwidth, style.RightBorderWidth);
			res = SetBorderStyleFromString(res, BorderIndex.Right, style.RightBorderStyle, style.DefaultBorderStyle, tbcolor, btwidth);

			return res.Borders;
		}

		private static string ResolveNumberFormat(TextBox textBox, out bool conditional)
		{
			// The format is always "General"; the flag is true only for a TextBox whose Value is
			// not a constant string.
			conditional = !(textBox is null) && !ExpressionIsConst(textBox.Value);
            return "General";
        }
	}
}
