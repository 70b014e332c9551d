/*
 * Turns report styles into CSS for HTML page export. Each style becomes a declaration string,
 * GetStyleName registers that string under a generated class name per page, and WriteStyles later
 * emits every class registered for the current page. WriteStyles writes only what GetStyleName has
 * stored, so a page's names must be requested before its stylesheet is written. The shared prefix
 * goes into every new class name. Table cells get their own builder, which adds borders, box
 * sizing, inherited background colours and background images.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using GrapeCity.QuaveRen.Export.Html.Page;
	using GrapeCity.QuaveRen.Export.Html.Page.Tools;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.PageReportModel.Tools;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using PageReportModel;
	using Renderers;
	using Rendering.Components;
	using Rendering.Tools;
	using CssConvert = GrapeCity.QuaveRen.Core.Export.Html.Page.Tools.CssConvert;

	internal sealed partial class HtmlRenderingExtensionStyleManager : IStyleManager
	{
		/// <summary>
		/// Converts image sizes to points, e.g. 1440 twips / 20 = 72pt.
		/// </summary>
		private const float TwipsPerPoint = 20f;
		/// <summary>
		/// Splits a stored declaration string back into entries when the stylesheet is written.
		/// </summary>
		private static readonly char[] StyleSeparator = new[] { ';' };
		/// <summary>
		/// The outer key is the page number. The inner dictionary maps a full declaration string to
		/// its class name and ignores case, so strings that differ only in case share one class.
		/// </summary>
		private readonly ConcurrentDictionary<int, Dictionary<string, string>> _styles = new ConcurrentDictionary<int, Dictionary<string, string>>();
		/// <summary>
		/// Every class name created after a prefix is added starts with it.
		/// </summary>
		private string _stylesPrefix = string.Empty;
		/// <summary>
		/// Arguments are prefix, page, index and suffix, e.g. prefix "r1", page 3, two earlier
		/// styles and no suffix give "r1style3_2".
		/// </summary>
		private const string _styleNamePattern = "{0}style{1}_{2}{3}";

		public void WriteStyles(IReport report, Tools.XhtmlTextWriter writer, IPageRenderingContext context)
		{
			writer.Write("\r\n");
			writer.Write(".ar-bookmarklink{\r\n\ttext-decoration:none;\r\n}\r\n");
			var settings = context.MainContext.HtmlSettings;
			var unit = context.MainContext.Units;
			// The @page rule is written only in paginated mode without streaming, and it takes its
			// size from the first report section.
			if (settings != null && settings.Mode == RenderMode.Paginated && !settings.PreviewSettings.StreamingEnabled)
			{
				var pageSection = ((ReportBase)report).ReportSections[0].Page;
				var pageWidth = pageSection.PageWidth.ToTwips();
				var pageHeight = pageSection.PageHeight.ToTwips();
				var topMargin = pageSection.TopMargin.ToTwips();
				var rightMargin = pageSection.RightMargin.ToTwips();
				var bottomMargin = pageSection.BottomMargin.ToTwips();
				var leftMargin = pageSection.LeftMargin.ToTwips();
				// With IncludePageMargins every margin is written as 0.
				writer.Write("@page{" + string.Format(CultureInfo.InvariantCulture,
							 @"
	size:{0} {1};
	margin:{2} {3} {4} {5};
",
							 HtmlUtils.GetTranslatedLength(pageWidth, unit),
							 HtmlUtils.GetTranslatedLength(pageHeight, unit),
							 settings.IncludePageMargins ? "0" : HtmlUtils.GetTranslatedLength(topMargin, unit),
							 settings.IncludePageMargins ? "0" : HtmlUtils.GetTranslatedLength(rightMargin, unit),
							 settings.IncludePageMargins ? "0" : HtmlUtils.GetTranslatedLength(bottomMargin, unit),
							 settings.IncludePageMargins ? "0" : HtmlUtils.GetTranslatedLength(leftMargin, unit)
							 ) + "}\r\n");
			}
			Dictionary<string, string> styles;
			// A page with no registered styles gets only the fixed rules above.
			if (_styles.TryGetValue(context.PageNumber, out styles))
			{
				foreach (var key in styles.Keys)
				{
					var styleName = styles[key];
					writer.Write("." + styleName);
					writer.Write("{\r\n");
					// A data-URI background image entry ends with ";" but no newline, and the next
					// entry then gets no leading tab, so it follows on the same line.
					var skippedTab = false;
					// Empty entries are dropped, so the trailing ";" does not make a blank line,
					// e.g. "color:#000;font-size:10pt;" gives two lines, each a tab, the entry and
					// ";".
					foreach (var styleEntry in key.Split(StyleSeparator, StringSplitOptions.RemoveEmptyEntries))
					{
						if (!skippedTab)
						{
							writer.Write("\t");
						}
						skippedTab = false;
						writer.Write(styleEntry);
						if (styleEntry.StartsWith("background-image:url('data:"))
						{
							skippedTab = true;
							writer.Write(";");
						}
						else
						{
							writer.Write(";\r\n");
						}
					}
					writer.Write("}\r\n");
				}
			}
		}

		/// <summary>
		/// Returns the declaration string without registering a class name.
		/// </summary>
		public string GetStyle(Extensibility.Rendering.Components.IStyle style, ILayoutArea layoutArea, IPageRenderingContext context, RenderOptions renderFlags)
		{
			return BuildStyleString(style, layoutArea, context, renderFlags).ToString();
		}

		public string GetStyleName(string preformattedStyle, int pageNumber)
		{
			return GetStyleName(preformattedStyle, pageNumber, string.Empty);
		}

		/// <summary>
		/// A null or empty style gets no class. A string already known on the page reuses its name,
		/// otherwise the name's index is the dictionary count before insertion, so names on a page
		/// run 0, 1, 2 and so on.
		/// </summary>
		public string GetStyleName(string preformattedStyle, int pageNumber, string styleSuffix)
		{
			if (string.IsNullOrEmpty(preformattedStyle))
			{
				return string.Empty;
			}

			if (!_styles.TryGetValue(pageNumber, out var styles))
			{
				styles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				_styles[pageNumber] = styles;
			}

			if (styles.TryGetValue(preformattedStyle, out var styleName))
			{
				return styleName;
			}

			styleName = string.Format(CultureInfo.InvariantCulture, _styleNamePattern, _stylesPrefix, pageNumber, styles.Count, styleSuffix);

			styles[preformattedStyle] = styleName;
			return styleName;
		}

		/// <summary>
		/// Checks whether the style's declaration string is already registered on the current page,
		/// without registering it.
		/// </summary>
		public bool HasStyle(Extensibility.Rendering.Components.IStyle style, ILayoutArea layoutArea, IPageRenderingContext context, RenderOptions renderFlags)
		{
			var styleString = BuildStyleString(style, layoutArea, context, renderFlags);
			if (string.IsNullOrEmpty(styleString.ToString()))
			{
				return false;
			}
			return _styles.TryGetValue(context.PageNumber, out var styles) && styles.ContainsKey(styleString.ToString());
		}

		public void AddStylesPrefix(string prefix)
		{
			// New prefixes go in front, so adding "a" and then "b" gives "ba".
			_stylesPrefix = prefix.Trim() + _stylesPrefix;
		}

		public string GetStylesPrefix()
		{
			return _stylesPrefix;
		}

		/// <summary>
		/// Returns null, with hasBorders false, when there is no area, no report item or the item
		/// is hidden. hasBorders is true when the border-and-margin string is non-empty.
		/// </summary>
		public string GetStyleForTableCell(ILayoutArea area, IPageRenderingContext context, bool isNestedTable, HtmlUtils.HtmlBorders border, out bool hasBorders)
		{
			hasBorders = false;
			if (area == null || area.ReportItem == null || area.ReportItem.Hidden)
			{
				return null;
			}
			var style = area.GetStyle();
			if (border.IsEmpty)
			{
				// With no borders passed in, they are derived from the area's own style through
				// the GetBorders delegate.
				border = GetBorders(style);
			}
			var borderStylesStr = HtmlUtils.GetBorderAndMarginStyleString(area, context.MainContext.Units,
											   isNestedTable ? RenderOptions.IsNestedTable | RenderOptions.CanGrow : RenderOptions.CanGrow,
											   border);
			hasBorders = !string.IsNullOrEmpty(borderStylesStr);
			var builder = new StyleBuilder();
			builder.Append(borderStylesStr);
			// Border-box sizing makes the cell's width and height include its padding and border.
			builder.Append("box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");

			// Background settings are skipped for hidden areas, but vertical-align is still
			// applied.
			if (!area.IsHidden())
			{
				if (!string.IsNullOrEmpty(style.BackgroundColor))
				{
					builder.AddStyleEntry("background-color", CssConvert.Color(style.BackgroundColor));
				}
				else if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.Mode == RenderMode.Preview && context.MainContext.HtmlSettings.PreviewSettings.FrozenEnabled)
				{
					var parentBackgroundColor = FindParentBackgroundColor(area);
					if (!string.IsNullOrEmpty(parentBackgroundColor))
					{
						builder.AddStyleEntry("background-color", CssConvert.Color(parentBackgroundColor));
					}
					else if (context.MainContext.IsMailMessageMode || !ParentHasBackgroundImage(area))
					{
						builder.AddStyleEntry("background-color", CssConvert.Color("#ffffff"));
					}
				}

				// In mail mode background images are skipped. An empty string value is also
				// skipped, while values that are not strings go on to the image manager.
				if (!context.MainContext.IsMailMessageMode && style.BackgroundImageValue != null)
				{
					if (!(style.BackgroundImageValue is string backgroundImageKey) || !string.IsNullOrEmpty(backgroundImageKey))
					{
						var imageKey = context.MainContext.ImageManager.GetBackgroundImageKey(style.BackgroundImageMimeType, area, context);

						if (!string.IsNullOrEmpty(imageKey))
						{
							var backgroundImage = context.MainContext.ImageManager.GetImageSrc(imageKey);
							builder.AddStyleEntry("background-image", $"url('{backgroundImage}')");
							var imageSize = context.MainContext.ImageManager.GetImageSize(imageKey);
							// Image size is divided by TwipsPerPoint and rounded to two decimals,
							// e.g. 2880 x 1440 gives "144pt 72pt".
							if (imageSize.Width > 0 && imageSize.Height > 0)
							{
								builder.AddStyleEntry("background-size", string.Format(CultureInfo.InvariantCulture, "{0}pt {1}pt", Math.Round(imageSize.Width / TwipsPerPoint, 2), Math.Round(imageSize.Height / TwipsPerPoint, 2)));
							}
							builder.AddStyleEntry("background-origin", "border-box");
						}
					}
				}

				if (!string.IsNullOrEmpty(style.BackgroundRepeat))
				{
					builder.AddStyleEntry("background-repeat", GetRepeatStyleValue(style.BackgroundRepeat));
				}
			}

			if (!string.IsNullOrEmpty(style.VerticalAlign))
			{
				builder.AddStyleEntry("vertical-align", style.VerticalAlign.ToLower(CultureInfo.InvariantCulture));
			}

			return builder.ToString();
		}

		/// <summary>
		/// Wraps BuildGeneralStyleString with the Memoize extension, passing a predicate that is
		/// true only for IStyleExtended styles marked IsStatic.
		/// </summary>
		private Func<Extensibility.Rendering.Components.IStyle, StyleFlags, Func<string, string>, string> GetGeneralStyleString =
			((Func<Extensibility.Rendering.Components.IStyle, StyleFlags, Func<string, string>, string>)BuildGeneralStyleString)
			.Memoize(true, (Extensibility.Rendering.Components.IStyle style, StyleFlags flags, Func<string, string> getFontFamily) => style is IStyleExtended se && se.IsStatic);

		/// <summary>
		/// Wraps HtmlUtils.GetBorders the same way, with a null comparer and the same IsStatic
		/// predicate.
		/// </summary>
		public Func<Extensibility.Rendering.Components.IStyle, HtmlUtils.HtmlBorders> GetBorders =
			((Func<Extensibility.Rendering.Components.IStyle, HtmlUtils.HtmlBorders>)HtmlUtils.GetBorders)
			.Memoize(true, (IEqualityComparer<Extensibility.Rendering.Components.IStyle>)null, (Extensibility.Rendering.Components.IStyle style) => style is IStyleExtended se && se.IsStatic);
		
		/// <summary>
		/// Bit flags that choose the optional word-wrap and background blocks in
		/// BuildGeneralStyleString.
		/// </summary>
		[Flags]
		private enum StyleFlags
		{
			None = 0,
			WordWrap = 1,
			Background = 2
		}

		/// <summary>
		/// Builds text and font declarations from the style. A font family returned by
		/// getFontFamily is used as is, while the raw family gets ", serif" appended as a fallback.
		/// </summary>
		private static string BuildGeneralStyleString(Extensibility.Rendering.Components.IStyle style, StyleFlags flags, Func<string, string> getFontFamily)
		{
			var builder = new StyleBuilder();

			if (!string.IsNullOrEmpty(style.Color))
			{
				builder.AddStyleEntry("color", CssConvert.Color(style.Color));
			}

			if (!string.IsNullOrEmpty(style.Direction))
			{
				builder.AddStyleEntry("direction", style.Direction.ToLower(CultureInfo.InvariantCulture));
			}

			string fontFamily = null;
			if (getFontFamily != null)
			{
				fontFamily = getFontFamily(style.FontFamily);
			}

			if (!string.IsNullOrEmpty(fontFamily))
			{
				builder.AddQuotedStyleEntry("font-family", fontFamily.CssEncode(), "");
			}
			else if (!string.IsNullOrEmpty(style.FontFamily))
			{
				builder.AddQuotedStyleEntry("font-family", style.FontFamily.CssEncode(), ", serif");
			}

			var fontSize = style.FontSize;
			// Font size is written only when it is valid and above zero points.
			if (fontSize.IsValid && fontSize.ToPoints() > 0)
			{
				builder.AddStyleEntry("font-size", fontSize.ToString());
			}

			if (!string.IsNullOrEmpty(style.FontStyle))
			{
				builder.AddStyleEntry("font-style", CssConvert.FontStyle(style.FontStyle));
			}

			if (!string.IsNullOrEmpty(style.FontWeight))
			{
				builder.AddStyleEntry("font-weight", CssConvert.FontWeight(style.FontWeight));
			}

			// Vertical writing is written in both the standard form and the -ms- form.
			if (string.Equals(style.WritingMode, "tb-rl", StringComparison.InvariantCultureIgnoreCase))
			{
				builder.AddStyleEntry("writing-mode", "vertical-rl");
				builder.AddStyleEntry("-ms-writing-mode", "tb-rl");
			}

			if (string.Equals(style.Direction, "rtl", StringComparison.InvariantCultureIgnoreCase))
			{
				builder.AddStyleEntry("direction", "rtl");
			}

			if (style.CharacterSpacing.ToPoints() != 0f)
			{
				builder.AddStyleEntry("letter-spacing", style.CharacterSpacing.ToString(CultureInfo.InvariantCulture));
			}

			// "wordwrap" breaks long words, "charwrap" breaks between any characters with loose
			// line breaking, and any other wrap mode adds nothing.
			if (flags.HasFlag(StyleFlags.WordWrap))
			{
				if (string.Equals("wordwrap", style.WrapMode, StringComparison.OrdinalIgnoreCase))
				{
					builder.AddStyleEntry("overflow-wrap", "break-word");
					builder.AddStyleEntry("word-wrap", "break-word");
				}
				else if (string.Equals("charwrap", style.WrapMode, StringComparison.OrdinalIgnoreCase))
				{
					builder.AddStyleEntry("word-break", "break-all");
					builder.AddStyleEntry("line-break", "loose");
				}
			}

			if (flags.HasFlag(StyleFlags.Background))
			{
				if (!string.IsNullOrEmpty(style.BackgroundRepeat))
				{
					builder.AddStyleEntry("background-repeat", GetRepeatStyleValue(style.BackgroundRepeat));
				}
				// Turn angles follow CSS, where 0.25turn runs left to right and 0.375turn and
				// 0.625turn are the diagonals. The Center and VerticalCenter cases run start, end,
				// start. An unknown or null type falls back to a plain background colour.
				switch (style.BackgroundGradientType)
				{
					case "LeftRight":
						builder.AddStyleEntry("background", $"linear-gradient(0.25turn,{CssConvert.Color(style.BackgroundColor)},{CssConvert.Color(style.BackgroundGradientEndColor)})");
						break;
					case "TopBottom":
						builder.AddStyleEntry("background", $"linear-gradient({CssConvert.Color(style.BackgroundColor)},{CssConvert.Color(style.BackgroundGradientEndColor)})");
						break;
					case "Center":
						builder.AddStyleEntry("background", $"radial-gradient({CssConvert.Color(style.BackgroundColor)},{CssConvert.Color(style.BackgroundGradientEndColor)})");
						break;
					case "DiagonalLeft":
						builder.AddStyleEntry("background", $"linear-gradient(0.375turn,{CssConvert.Color(style.BackgroundColor)},{CssConvert.Color(style.BackgroundGradientEndColor)})");
						break;
					case "DiagonalRight":
						builder.AddStyleEntry("background", $"linear-gradient(0.625turn,{CssConvert.Color(style.BackgroundColor)},{CssConvert.Color(style.BackgroundGradientEndColor)})");
						break;
					case "HorizontalCenter":
						builder.AddStyleEntry("background", $"linear-gradient({CssConvert.Color(style.BackgroundColor)},{CssConvert.Color(style.BackgroundGradientEndColor)},{CssConvert.Color(style.BackgroundColor)})");
						break;
					case "VerticalCenter":
						builder.AddStyleEntry("background", $"linear-gradient(0.25turn,{CssConvert.Color(style.BackgroundColor)},{CssConvert.Color(style.BackgroundGradientEndColor)},{CssConvert.Color(style.BackgroundColor)})");
						break;
					default:
						builder.AddStyleEntry("background-color", CssConvert.Color(style.BackgroundColor));
						break;
				}
			}

			return builder.ToString();		
		}

		/// <summary>
		/// Collects CSS entries as "name:value;" text in the order they are added.
		/// </summary>
		private class StyleBuilder
		{
			private const string _styleEntry = "{0}:{1};";

			private StringBuilder _style = new StringBuilder();

			public override string ToString()
			{
				return _style.ToString();
			}

			public void AddStyleEntry(string styleName, string styleValue)
			{
				_style.AppendFormat(_styleEntry, styleName, styleValue);
			}

			public void AddQuotedStyleEntry(string styleName, string styleValue, string extraValues)
			{
				// A value made only of letters stays unquoted, e.g. "font-family:Arial, serif;".
				// Any other value is quoted after a space, e.g. font-family: "Times New Roman",
				// serif;.
				if (styleValue.All(char.IsLetter))
				{
					_style.AppendFormat(_styleEntry, styleName, styleValue + extraValues);
				}
				else
				{
					_style.AppendFormat(_styleEntry, styleName, " \"" + styleValue + "\"" + extraValues);
				}
			}
			
			/// <summary>
			/// Adds raw text unchanged, so the caller must supply entries that already end in ";".
			/// </summary>
			public void Append(string styles)
			{
				_style.Append(styles);
			}
		}

		/// <summary>
		/// Adds room for a checkbox of 180 twips plus a 36-twip indent, along with the real border
		/// width of that side, to the padding on its aligned sides. For example, CenterLeft with a
		/// 15-twip left border adds 231 twips to the left padding and leaves the vertical padding
		/// unchanged. Center columns and rows add nothing on that axis.
		/// </summary>
		private static void ApplyExtraPaddings(Length.Unit unit, ICheckBox checkBox, HtmlUtils.Border<HtmlUtils.BorderHtmlStyle> borderStyles, ref Length paddingLeft, ref Length paddingTop, ref Length paddingRight, ref Length paddingBottom)
		{
			var checkSize = Length.FromTwips(180f, unit);
			var indent = Length.FromTwips(36f, unit);
			var sizeIndent = checkSize + indent;
			var alignment = checkBox.CheckAlignment;
			var style = checkBox.Style;
			var defaultBorderWidth = style.DefaultBorderWidth.ToTwips();
			switch (alignment)
			{
				case CheckAlignment.TopLeft:
				case CheckAlignment.CenterLeft:
				case CheckAlignment.BottomLeft:
					paddingLeft += Length.FromTwips(HtmlUtils.GetActualBorderWidth(borderStyles.Left, style.LeftBorderWidth, defaultBorderWidth), unit) + sizeIndent;
					break;
				case CheckAlignment.TopRight:
				case CheckAlignment.CenterRight:
				case CheckAlignment.BottomRight:
					paddingRight += Length.FromTwips(HtmlUtils.GetActualBorderWidth(borderStyles.Right, style.RightBorderWidth, defaultBorderWidth), unit) + sizeIndent;
					break;
			}
			switch (alignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					paddingBottom += Length.FromTwips(HtmlUtils.GetActualBorderWidth(borderStyles.Bottom, style.BottomBorderWidth, defaultBorderWidth), unit) + sizeIndent;
					break;
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopRight:
					paddingTop += Length.FromTwips(HtmlUtils.GetActualBorderWidth(borderStyles.Top, style.TopBorderWidth, defaultBorderWidth), unit) + sizeIndent;
					break;
			}
		}

		/// <summary>
		/// Walks up the ancestors and returns the first non-empty background colour found, so the
		/// nearest ancestor's colour wins.
		/// </summary>
		private static string FindParentBackgroundColor(ILayoutArea area)
		{
			var parent = area;
			do
			{
				parent = parent.Parent;
				var parentStyle = parent.GetStyle();

				if (!string.IsNullOrEmpty(parentStyle?.BackgroundColor))
				{
					return parentStyle.BackgroundColor;
				}
			} while (parent != null);
			return null;
		}

		/// <summary>
		/// Only string background image values that are not empty count as an ancestor image.
		/// </summary>
		private static bool ParentHasBackgroundImage(ILayoutArea area)
		{
			var parent = area;
			do
			{
				parent = parent.Parent;
				var parentStyle = parent.GetStyle();
				var backgroundImage = parentStyle?.BackgroundImageValue as string;
				if (backgroundImage != null && !string.IsNullOrEmpty(backgroundImage))
				{
					return true;
				}
			} while (parent != null);
			return false;
		}

		/// <summary>
		/// Matching ignores case, and any unknown value maps to "no-repeat".
		/// </summary>
		private static string GetRepeatStyleValue(string repeatValue)
		{
			switch (repeatValue.ToLower(CultureInfo.InvariantCulture))
			{
				case "repeatx":
					return "repeat-x";
				case "repeaty":
					return "repeat-y";
				case "repeat":
					return "repeat";
				case "norepeat":
				default:
					return "no-repeat";
			}
		}
	}
}
