/*
 * Turns report styles into CSS declaration strings and gives each distinct string a class name per
 * page, so that the page's style block can later be written as CSS rules. GetStyle, HasStyle and
 * GetStyleForTableCell build declarations from an IStyle, its layout area and the page context.
 * GetStyleName registers a declaration string under a generated name in the shared pages map.
 * WriteStyles then emits every rule registered for the current page number, so names must be
 * requested before that page's styles are written. Border and text/background declarations go
 * through memoized helpers keyed on the style.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
	using GrapeCity.QuaveRen.Core.Rendering.Tools;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using GrapeCity.QuaveRen.ReportsCore.Tools;
	using GrapeCity.QuaveRen;
	using GrapeCity.QuaveRen.Extensibility.Rendering;
	using static GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlStyleHelper;

	internal sealed class HtmlStyleRenderer : IStyleManager
	{
		/// <summary>
		/// Twips per Point.
		/// </summary>
		private const float TwipsPerPoint = 20;

		/// <summary>
		/// Class-name layout is prefix, "style", page number, "_", index on that page, then suffix;
		/// for example prefix "r1", page 3, two names already on the page and no suffix give
		/// "r1style3_2".
		/// </summary>
		private const string _styleNamePattern = "{0}style{1}_{2}{3}";

		/// <summary>
		/// Maps a page number to that page's registry, which maps a full declaration string to its
		/// class name; GetStyleName fills it and WriteStyles reads it.
		/// </summary>
		private readonly ConcurrentDictionary<int, Dictionary<string, string>> pages = new ConcurrentDictionary<int, Dictionary<string, string>>();

		/// <summary>
		/// Class-name prefix used by GetStyleName; AddStylesPrefix grows it by prepending, and
		/// names issued earlier keep the old prefix.
		/// </summary>
		private string context = string.Empty;
		/// <summary>
		/// Splits a stored declaration string back into single declarations when the rules are
		/// written.
		/// </summary>
		private static readonly char[] StyleSeparator = { ';' };

		/// <summary>
		/// Wraps HtmlStyleHelper.GetBorders with FuncExtensions.Memoize; the predicate passed last
		/// is true only for IStyleExtended styles whose IsStatic is set.
		/// </summary>
		public Func<IStyle, HtmlBorders> GetBorders = GrapeCity.QuaveRen.Rendering.Tools.FuncExtensions.Memoize<IStyle, HtmlBorders>(
			HtmlStyleHelper.GetBorders,
			true,
			default(IEqualityComparer<IStyle>),
			style => style is IStyleExtended { IsStatic: true });

		public void WriteStyles(
			IReport report,
			HtmlWriter writer,
			IPageContext context)
		{
			writer.WriteRawContent("\r\n");

			writer.WriteRawContent(".ar-bookmarklink{\r\n\ttext-decoration:none;\r\n}\r\n");

			// We need to emulate paper sizes
			var settings = context.MainContext.HtmlSettings;
			// Units are passed to every length conversion below, so page size and margins come out
			// in the document's unit system.
			var units = context.MainContext.Units;
			// The paper size is emulated only for paginated, non-streaming output. It is taken
			// from the report's page (its first section's), so later sections with other sizes
			// don't change @page.
			if (settings is { Mode: RenderMode.Paginated } && settings.PreviewSettings.StreamingEnabled == false)
			{
				// Sizes are read in twips and then translated into the output units by
				// GetTranslatedLength.
				var width = report.PageWidth.ToTwips();
				var height = report.PageHeight.ToTwips();
				var topMargin = report.TopMargin.ToTwips();
				var rightMargin = report.RightMargin.ToTwips();
				var bottomMargin = report.BottomMargin.ToTwips();
				var leftMargin = report.LeftMargin.ToTwips();

				// With IncludePageMargins set, all four @page margins are written as "0";
				// otherwise each report margin is translated. Invariant culture keeps decimal
				// points out of locale formats.
				writer.WriteRawContent("@page{" +
						string.Format(
							CultureInfo.InvariantCulture,
							"\r\n\tsize:{0} {1};\r\n\tmargin:{2} {3} {4} {5};\r\n",
							HtmlStyleHelper.GetTranslatedLength(width, units),
							HtmlStyleHelper.GetTranslatedLength(height, units),
							settings.IncludePageMargins ? "0" : HtmlStyleHelper.GetTranslatedLength(topMargin, units),
							settings.IncludePageMargins ? "0" : HtmlStyleHelper.GetTranslatedLength(rightMargin, units),
							settings.IncludePageMargins ? "0" : HtmlStyleHelper.GetTranslatedLength(bottomMargin, units),
							settings.IncludePageMargins ? "0" : HtmlStyleHelper.GetTranslatedLength(leftMargin, units)) + "}\r\n");
			}

			// Only names registered for this page number are written; if GetStyleName was never
			// called for the page, just the fixed rules above appear.
			if (this.pages.TryGetValue(context.PageNumber, out var styles))
			{
				foreach (var key in styles.Keys)
				{
					var styleName = styles[key];
					writer.WriteRawContent("." + styleName);
					writer.WriteRawContent("{\r\n");
					// Set after a data-URL background piece so that the next piece continues on
					// the same line without a tab.
					var inlineStyle = false;
					// Empty entries are dropped, so the trailing ';' of each declaration does not
					// give a blank line.
					var lines = key.Split(StyleSeparator, StringSplitOptions.RemoveEmptyEntries);
					foreach (var line in lines)
					{
						if (!inlineStyle)
						{
							writer.WriteRawContent("\t");
						}
						inlineStyle = false;
						writer.WriteRawContent(line);

						// Splitting on ';' also cuts a data URL such as
						// "url('data:image/png;base64,...')" at its inner ';'. Writing ";" here
						// with no line break joins the two pieces again, so the URL reaches the
						// output whole.
						if (line.StartsWith(@"background-image:url('data:"))
						{
							// do not go to the new line in the middle of an url - IE issue with base64 images
							inlineStyle = true;
							writer.WriteRawContent(";");
							continue;
						}

						writer.WriteRawContent(";\r\n");
					}
					writer.WriteRawContent("}\r\n");
				}
			}
		}

		/// <summary>
		/// Returns the declaration text only; nothing is registered, so no class name exists until
		/// GetStyleName is called with this text.
		/// </summary>
		public string GetStyle(IStyle style, ILayoutArea layoutArea, IPageContext context, RenderOptions renderFlags)
		{
			return GetStyleBuilder(style, layoutArea, context, renderFlags).ToString();
		}

		/// <summary>
		/// Same as the three-argument overload with an empty suffix.
		/// </summary>
		public string GetStyleName(string preformattedStyle, int pageNumber)
		{
			return this.GetStyleName(preformattedStyle, pageNumber, string.Empty);
		}

		/// <param name="styleSuffix">Suffix to be appended to a CSS class name.</param>
		public string GetStyleName(string preformattedStyle, int pageNumber, string styleSuffix)
		{
			// A null or empty declaration gets no class and returns an empty string, so callers
			// can skip the class attribute.
			if (string.IsNullOrEmpty(preformattedStyle))
			{
				return string.Empty;
			}

			// The page registry is created on first use with an ordinal, case-insensitive
			// comparer, so declarations that differ only in letter case share one class.
			if (!this.pages.TryGetValue(pageNumber, out var styles))
			{
				styles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				this.pages[pageNumber] = styles;
			}
			// A repeated declaration on the same page returns the name it got first; any different
			// suffix in the later call is ignored.
			if (styles.TryGetValue(preformattedStyle, out var name))
			{
				return name;
			}
			// The index is the count before insertion, so names on a page number 0, 1, 2 in order
			// of first request. With prefix "", page 1, three stored styles and suffix "_c", the
			// result is "style1_3_c".
			name = string.Format(CultureInfo.InvariantCulture, _styleNamePattern, this.context, pageNumber, styles.Count, styleSuffix);

			styles[preformattedStyle] = name;
			return name;
		}

		/// <summary>
		/// Rebuilds the declaration text and checks whether it is already registered for the
		/// context's page number; empty text always reports false.
		/// </summary>
		public bool HasStyle(IStyle style, ILayoutArea layoutArea, IPageContext context, RenderOptions renderFlags)
		{
			var str = GetStyleBuilder(style, layoutArea, context, renderFlags);
			if (string.IsNullOrEmpty(str.ToString()))
			{
				return false;
			}
			return this.pages.TryGetValue(context.PageNumber, out var styles) && styles.ContainsKey(str.ToString());
		}

		/// <summary>
		/// The trimmed prefix goes in front of the current one; with "b" stored, AddStylesPrefix("
		/// a ") leaves "ab".
		/// </summary>
		public void AddStylesPrefix(string prefix)
		{
			this.context = prefix.Trim() + this.context;
		}

		public string GetStylesPrefix()
		{
			return this.context;
		}

		/// <summary>
		/// Builds the declaration for a table cell from the area's style. A missing or hidden item
		/// returns null with hasBorders false. An empty border argument is replaced by the memoized
		/// borders of the style.
		/// </summary>
		public string GetStyleForTableCell(
			ILayoutArea area,
			IPageContext context,
			bool isNestedTable,
			HtmlBorders border,
			out bool hasBorders)
		{
			hasBorders = false;
			if (area?.ReportItem == null || area.ReportItem.Hidden)
			{
				return null;
			}

			var style = area.GetStyle();

			if (border.IsEmpty)
			{
				border = GetBorders(style);
			}

			// Cells never get margins; nested tables also pass NoPagination.
			var borderAndMarginStyle = GetBorderAndMarginStyleString(
				area,
				context.MainContext.Units,
				isNestedTable ? RenderOptions.NoPagination | RenderOptions.NoMargin : RenderOptions.NoMargin,
				border);

			// True when the border-and-margin helper produced any text, before box-sizing is
			// appended.
			hasBorders = !string.IsNullOrEmpty(borderAndMarginStyle);
			var cssStyles = new StyleBuilder();
			cssStyles.Append(borderAndMarginStyle);
			cssStyles.Append("box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");

			// Background declarations are skipped for areas that IsFullSizeTable accepts; vertical
			// alignment below is still applied.
			if (!HtmlStyleHelper.IsFullSizeTable(area))
			{
				if (!string.IsNullOrEmpty(style.BackgroundColor))
				{
					cssStyles.AddStyleEntry("background-color", CssValueConverter.Color(style.BackgroundColor));
				}
				else if (context.MainContext.HtmlSettings?.Mode == RenderMode.Paginated && context.MainContext.HtmlSettings.PreviewSettings.FrozenEnabled)
				{
					var parentBackgroundColor = GetParentBackgroundColor(area);
					if (!string.IsNullOrEmpty(parentBackgroundColor))
					{
						cssStyles.AddStyleEntry("background-color", CssValueConverter.Color(parentBackgroundColor));
					}
					else if (context.MainContext.IsMailMessageMode || !HasParentBackgroundImage(area))
					{
						cssStyles.AddStyleEntry("background-color", CssValueConverter.Color("#ffffff"));
					}
				}

				// A background image counts when its value is non-null and, if a string,
				// non-empty; images are never emitted in mail mode.
				if (!context.MainContext.IsMailMessageMode && style.BackgroundImageValue != null && (!(style.BackgroundImageValue is string) || !string.IsNullOrEmpty((string)style.BackgroundImageValue)))
				{
					var imageId = context.MainContext.ImageManager.GetBackgroundImageKey(style.BackgroundImageMimeType, area, context);
					if (!string.IsNullOrEmpty(imageId))
					{
						var imageSrc = context.MainContext.ImageManager.GetImageSrc(imageId);
						cssStyles.AddStyleEntry("background-image", "url('" + imageSrc + "')");

						var imageSize = context.MainContext.ImageManager.GetImageSize(imageId);
						if (imageSize.Width > 0f && imageSize.Height > 0f)
						{
							// GetImageSize values are divided by 20 and rounded to two places, so
							// 1500 by 750 becomes "75pt 37.5pt".
							cssStyles.AddStyleEntry("background-size", string.Format(CultureInfo.InvariantCulture, "{0}pt {1}pt", Math.Round(imageSize.Width / TwipsPerPoint, 2), Math.Round(imageSize.Height / TwipsPerPoint, 2)));
						}

						cssStyles.AddStyleEntry("background-origin", "border-box");
					}
				}

				if (!string.IsNullOrEmpty(style.BackgroundRepeat))
					cssStyles.AddStyleEntry("background-repeat", MapBackgroundRepeat(style.BackgroundRepeat));
			}
			// Vertical alignment is lowercased and emitted whether or not the background was
			// handled.
			if (!string.IsNullOrEmpty(style.VerticalAlign))
				cssStyles.AddStyleEntry("vertical-align", style.VerticalAlign.ToLower(CultureInfo.InvariantCulture));

			return cssStyles.ToString();
		}

		/// <summary>
		/// Builds text and background declarations from the style alone, which lets the result be
		/// memoized. A font family from the mapper is written without a fallback, while the style's
		/// own family gets ", serif" appended. Font size is written only when valid and positive.
		/// </summary>
		private static string GetReportItemStyle(IStyle style, StyleFlags flags, Func<string, string> fontFamilyMapper)
		{
			var builder = new StyleBuilder();
			if (!string.IsNullOrEmpty(style.Color))
			{
				builder.AddStyleEntry("color", CssValueConverter.Color(style.Color));
			}
			if (!string.IsNullOrEmpty(style.Direction))
			{
				builder.AddStyleEntry("direction", style.Direction.ToLower(CultureInfo.InvariantCulture));
			}

			string fontFamily = null;
			if (fontFamilyMapper != null)
			{
				fontFamily = fontFamilyMapper(style.FontFamily);
			}

			if (!string.IsNullOrEmpty(fontFamily))
				builder.AddQuotedStyleEntry("font-family", fontFamily.CssEncode(), "");
			else if (!string.IsNullOrEmpty(style.FontFamily))
				builder.AddQuotedStyleEntry("font-family", style.FontFamily.CssEncode(), ", serif");

			var fontSize = style.FontSize;
			if (fontSize.IsValid && fontSize.ToPoints() > 0f)
			{
				builder.AddStyleEntry("font-size", fontSize.ToString());
			}
			if (!string.IsNullOrEmpty(style.FontStyle))
				builder.AddStyleEntry("font-style", CssValueConverter.FontStyle(style.FontStyle));
			if (!string.IsNullOrEmpty(style.FontWeight))
				builder.AddStyleEntry("font-weight", CssValueConverter.FontWeight(style.FontWeight));
			if (string.Equals(style.WritingMode, "tb-rl", StringComparison.InvariantCultureIgnoreCase))
			{
				builder.AddStyleEntry("writing-mode", "vertical-rl");
				builder.AddStyleEntry("-ms-writing-mode", "tb-rl");
			}
			if (string.Equals(style.Direction, "rtl", StringComparison.InvariantCultureIgnoreCase))
			{
				builder.AddStyleEntry("direction", "rtl");
			}

			// Any nonzero spacing, negative included, becomes letter-spacing.
			if (style.CharacterSpacing.ToPoints() != 0f)
				builder.AddStyleEntry("letter-spacing", style.CharacterSpacing.ToString(CultureInfo.InvariantCulture));

			// text wrap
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
			// background
			if (flags.HasFlag(StyleFlags.Background))
			{
				if (!string.IsNullOrEmpty(style.BackgroundRepeat))
					builder.AddStyleEntry(
						"background-repeat", 
						MapBackgroundRepeat(style.BackgroundRepeat));
				
				// Each gradient type maps to a CSS gradient from BackgroundColor to
				// BackgroundGradientEndColor. The two centre types return to the start color, and
				// the angles set direction: 0.25turn left to right, 0.375turn and 0.625turn
				// diagonal. Any other value gives a solid background-color.
				switch (style.BackgroundGradientType)
				{
					case "LeftRight":
						builder.AddStyleEntry("background", "linear-gradient(0.25turn," + CssValueConverter.Color(style.BackgroundColor) +
						"," + CssValueConverter.Color(style.BackgroundGradientEndColor) + ")");
						break;
					case "TopBottom":
						builder.AddStyleEntry("background", "linear-gradient(" + CssValueConverter.Color(style.BackgroundColor) + "," + CssValueConverter.Color(style.BackgroundGradientEndColor) + ")");
						break;
					case "Center":
						builder.AddStyleEntry("background", "radial-gradient(" + CssValueConverter.Color(style.BackgroundColor) + "," + CssValueConverter.Color(style.BackgroundGradientEndColor) + ")");
						break;
					case "DiagonalLeft":
						builder.AddStyleEntry("background", "linear-gradient(0.375turn," + CssValueConverter.Color(style.BackgroundColor) + "," + CssValueConverter.Color(style.BackgroundGradientEndColor) + ")");
						break;
					case "DiagonalRight":
						builder.AddStyleEntry("background", "linear-gradient(0.625turn," + CssValueConverter.Color(style.BackgroundColor) + "," + CssValueConverter.Color(style.BackgroundGradientEndColor) + ")");
						break;
					case "HorizontalCenter":
						builder.AddStyleEntry("background", "linear-gradient(" + CssValueConverter.Color(style.BackgroundColor) + "," + CssValueConverter.Color(style.BackgroundGradientEndColor) + "," + CssValueConverter.Color(style.BackgroundColor) + ")");
						break;
					case "VerticalCenter":
						builder.AddStyleEntry("background", "linear-gradient(0.25turn," + CssValueConverter.Color(style.BackgroundColor) + "," + CssValueConverter.Color(style.BackgroundGradientEndColor) + "," + CssValueConverter.Color(style.BackgroundColor) + ")");
						break;
					default:
						builder.AddStyleEntry("background-color", CssValueConverter.Color(style.BackgroundColor));
						break;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Bit flags let one memoized call carry both options; for example a text item with
		/// background gives 3.
		/// </summary>
		[Flags]
		private enum StyleFlags
		{
			None = 0,
			WordWrap = 1 << 0,
			Background = 1 << 1,
		}

		/// <summary>
		/// Memoized form of GetReportItemStyle; its predicate looks only at the style, true for
		/// IStyleExtended styles with IsStatic set.
		/// </summary>
		private readonly Func<IStyle, StyleFlags, Func<string, string>, string> GetReportItemStyleMemoized = GrapeCity.QuaveRen.Rendering.Tools.FuncExtensions.Memoize<IStyle, StyleFlags, Func<string, string>, string>(
			GetReportItemStyle,
			true,
			(s, f, fn) => s is IStyleExtended { IsStatic: true });

		/// <summary>
		/// Order of output: shape corner rounding, memoized text/background, background image,
		/// padding, borders and margins, then line-height. The render flags can drop padding
		/// output, the background and the full-size padding mode.
		/// </summary>
		private StyleBuilder GetStyleBuilder(IStyle style, ILayoutArea layoutArea, IPageContext context, RenderOptions renderFlags)
		{
			var sb = new StyleBuilder();
			// if true, there's no extra padding - to put content box at border box edges
			bool useZeroPadding = (renderFlags & RenderOptions.NoPadding) != 0;

			// if true, then do not process background image
			bool noBackground = (renderFlags & RenderOptions.NoBackground) != 0;

			bool divFullSize = (renderFlags & RenderOptions.DivFullSize) != 0;

			// process shape-specific styles
			var shape = layoutArea.ReportItem as IShape;
			if (shape != null)
			{
				// An ellipse becomes a fully rounded box whatever its size.
				if (shape.ShapeStyle == ShapeStyle.Ellipse)
				{
					// generate shape styles for ellipse
					sb.AddStyleEntry("border-radius", "50%");
				}
				else
				{
					// Corners without their own radius use the default. Each is clamped to half
					// the smaller side, so a 100pt by 40pt shape with 30pt radii gets 20pt on
					// every corner.
					var radiusDefault = shape.RoundingRadius.Default.ToPoints();
					var radiusBottomLeft = shape.RoundingRadius.BottomLeft.IsUndefined ? radiusDefault : shape.RoundingRadius.BottomLeft.ToPoints();
					var radiusBottomRight = shape.RoundingRadius.BottomRight.IsUndefined ? radiusDefault : shape.RoundingRadius.BottomRight.ToPoints();
					var radiusTopLeft = shape.RoundingRadius.TopLeft.IsUndefined ? radiusDefault : shape.RoundingRadius.TopLeft.ToPoints();
					var radiusTopRight = shape.RoundingRadius.TopRight.IsUndefined ? radiusDefault : shape.RoundingRadius.TopRight.ToPoints();
					if (radiusBottomLeft + radiusBottomRight + radiusTopLeft + radiusTopRight > 0)
					{
						var halfWidth = (float)shape.Width.ToPoints() / 2;
						var halfHeight = (float)shape.Height.ToPoints() / 2;
						// A shape with zero width and height takes its size from the layout area,
						// converted from twips.
						if (halfWidth == 0 && halfHeight == 0)
						{
							halfWidth = Length.FromTwips(layoutArea.Width, context.MainContext.Units).ToPoints() / 2f;
							halfHeight = Length.FromTwips(layoutArea.Height, context.MainContext.Units).ToPoints() / 2f;
						}
						var maxRadius = halfWidth > halfHeight ? halfHeight : halfWidth;

						if (radiusBottomLeft > maxRadius)
						{
							radiusBottomLeft = maxRadius;
						}
						if (radiusBottomRight > maxRadius)
						{
							radiusBottomRight = maxRadius;
						}
						if (radiusTopLeft > maxRadius)
						{
							radiusTopLeft = maxRadius;
						}
						if (radiusTopRight > maxRadius)
						{
							radiusTopRight = maxRadius;
						}
						// Written in CSS shorthand order: top-left, top-right, bottom-right,
						// bottom-left.
						sb.AddStyleEntry("border-radius", string.Format(CultureInfo.InvariantCulture, "{0}pt {1}pt {2}pt {3}pt", radiusTopLeft, radiusTopRight, radiusBottomRight, radiusBottomLeft));
						sb.AddStyleEntry("text-overflow", "clip");
						sb.AddStyleEntry("overflow", "hidden");
					}
				}
			}

			// Without a style, only the shape rounding entries are returned.
			if (style == null)
				return sb;

			var fontMetricsProvider = context.MainContext.MetricsProvider;
			// Without a metrics provider no mapper is passed, and the style's family is written
			// with the serif fallback.
			Func<string, string> fontFamilyMapper = fontMetricsProvider != null ? (Func<string, string>)((fontFamily) => fontMetricsProvider.GetFontFamily(fontFamily)) : null;

			sb.Append(GetReportItemStyleMemoized(style, (layoutArea.ReportItem is ITextItem ? StyleFlags.WordWrap : 0) | (noBackground ? 0 : StyleFlags.Background), fontFamilyMapper));
			if (!noBackground && !context.MainContext.IsMailMessageMode && style.BackgroundImageValue != null && (!(style.BackgroundImageValue is string) || !string.IsNullOrEmpty((string)style.BackgroundImageValue)))
			{
				var imageId = context.MainContext.ImageManager.GetBackgroundImageKey(style.BackgroundImageMimeType, layoutArea, context);
				if (!string.IsNullOrEmpty(imageId))
				{
					var imageSrc = context.MainContext.ImageManager.GetImageSrc(imageId);
					sb.AddStyleEntry("background-image", "url('" + imageSrc + "')");

					var imageSize = context.MainContext.ImageManager.GetImageSize(imageId);
					if (imageSize.Width > 0f && imageSize.Height > 0f)
					{
						sb.AddStyleEntry("background-size", string.Format(CultureInfo.InvariantCulture, "{0}pt {1}pt", Math.Round(imageSize.Width / TwipsPerPoint, 2), Math.Round(imageSize.Height / TwipsPerPoint, 2)));
					}
					sb.AddStyleEntry("background-origin", "border-box");
				}
			}

			var borders = GetBorders(style);

			var zero = Length.FromTwips(0, context.MainContext.Units);
			var paddingBottom = useZeroPadding ? zero : style.PaddingBottom;
			var paddingLeft = useZeroPadding ? zero : style.PaddingLeft;
			var paddingRight = useZeroPadding ? zero : style.PaddingRight;
			var paddingTop = useZeroPadding ? zero : style.PaddingTop;
			// Each side goes through AdjustLengthByHalfBorder with that side's border width; the
			// last argument is true for bottom and right and false for left and top.
			paddingBottom = AdjustLengthByHalfBorder(paddingBottom, borders.Widths.Bottom, divFullSize, context.MainContext.Units, true);
			paddingLeft = AdjustLengthByHalfBorder(paddingLeft, borders.Widths.Left, divFullSize, context.MainContext.Units, false);
			paddingRight = AdjustLengthByHalfBorder(paddingRight, borders.Widths.Right, divFullSize, context.MainContext.Units, true);
			paddingTop = AdjustLengthByHalfBorder(paddingTop, borders.Widths.Top, divFullSize, context.MainContext.Units, false);

			// Check boxes get extra padding for the check symbol, except in mail mode.
			if (layoutArea.ReportItem is ICheckBox checkBox && !context.MainContext.IsMailMessageMode)
				AdjustPaddingForCheckBoxSymbol(context.MainContext.Units, checkBox, borders.Styles, ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);

			// With NoPadding, nothing is emitted even though padding was computed, so check box
			// additions are dropped too.
			if (!useZeroPadding)
			{
				// Invalid or zero sides are left out rather than written as 0.
				if (paddingBottom.IsValid && !paddingBottom.IsZero)
					sb.AddStyleEntry("padding-bottom", paddingBottom.ToString(CultureInfo.InvariantCulture));
				if (paddingLeft.IsValid && !paddingLeft.IsZero)
					sb.AddStyleEntry("padding-left", paddingLeft.ToString(CultureInfo.InvariantCulture));
				if (paddingRight.IsValid && !paddingRight.IsZero)
					sb.AddStyleEntry("padding-right", paddingRight.ToString(CultureInfo.InvariantCulture));
				if (paddingTop.IsValid && !paddingTop.IsZero)
					sb.AddStyleEntry("padding-top", paddingTop.ToString(CultureInfo.InvariantCulture));
			}

			var borderAndMarginStyle = GetBorderAndMarginStyleString(layoutArea, context.MainContext.Units, renderFlags, borders);
			sb.Append(borderAndMarginStyle);
			// line-height comes from GetFontSizeString only for a positive font size outside mail
			// mode.
			if (style.FontSize.ToPoints() > 0 && !context.MainContext.IsMailMessageMode)
			{
				var lineHeight = GetFontSizeString(style, context.MainContext);
				if (!String.IsNullOrEmpty(lineHeight))
				{
					sb.AddStyleEntry("line-height", lineHeight);
				}
			}

			return sb;
		}

		/// <summary>
		/// Makes room for the check symbol: 180 twips of image plus 36 of gap, 216 in all, plus the
		/// width GetActualBorderWidth returns for that side. Horizontal alignment chooses left or
		/// right and vertical alignment chooses top or bottom. Centre and middle positions add
		/// nothing on that axis; for example MiddleLeft with a returned width of 20 adds 236 twips
		/// to the left only.
		/// </summary>
		private static void AdjustPaddingForCheckBoxSymbol(Length.Unit units, ICheckBox checkBox, Border<BorderHtmlStyle> border,
			ref Length paddingLeft, ref Length paddingTop, ref Length paddingRight, ref Length paddingBottom)
		{
			var imageSize = Length.FromTwips(180, units);
			var imagePadding = Length.FromTwips(36, units);
			var totalImagePadding = imageSize + imagePadding;

			var alignment = checkBox.CheckAlignment;
			var style = checkBox.Style;
			var defaultBorderWidth = style.DefaultBorderWidth.ToTwips();

			switch (alignment)
			{
				case CheckAlignment.TopLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.BottomLeft:
					paddingLeft += Length.FromTwips(GetActualBorderWidth(border.Left, style.LeftBorderWidth, defaultBorderWidth), units) + totalImagePadding;
					break;
				case CheckAlignment.TopCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.BottomCenter:
					break;
				case CheckAlignment.TopRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.BottomRight:
					paddingRight += Length.FromTwips(GetActualBorderWidth(border.Right, style.RightBorderWidth, defaultBorderWidth), units) + totalImagePadding;
					break;
			}

			switch (alignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					paddingBottom += Length.FromTwips(GetActualBorderWidth(border.Bottom, style.BottomBorderWidth, defaultBorderWidth), units) + totalImagePadding;
					break;
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopRight:
					paddingTop += Length.FromTwips(GetActualBorderWidth(border.Top, style.TopBorderWidth, defaultBorderWidth), units) + totalImagePadding;
					break;
			}
		}

		/// <summary>
		/// Walks up from the parent, not the area itself, and returns the nearest non-empty
		/// background color, or null past the root.
		/// </summary>
		private static string GetParentBackgroundColor(ILayoutArea area)
		{
			var p = area;
			do
			{
				p = p.Parent;
				var bgColor = p?.GetStyle()?.BackgroundColor;
				if (!string.IsNullOrEmpty(bgColor))
				{
					return bgColor;
				}
			}
			while (p != null);
			return null;
		}

		/// <summary>
		/// Only string image values count; non-string values are skipped, and continue still
		/// reaches the loop test, so the walk goes on.
		/// </summary>
		private static bool HasParentBackgroundImage(ILayoutArea area)
		{
			var p = area;
			do
			{
				p = p.Parent;
				if (!(p?.GetStyle()?.BackgroundImageValue is string bgImage))
				{
					continue;
				}

				if (!string.IsNullOrEmpty(bgImage))
				{
					return true;
				}
			}
			while (p != null);
			return false;
		}

		/// <summary>
		/// Case-insensitive; any unknown value, such as "BothXY", maps to "no-repeat".
		/// </summary>
		private static string MapBackgroundRepeat(string backgroundRepeat)
		{
			switch (backgroundRepeat.ToLower(CultureInfo.InvariantCulture))
			{
				case "repeatx":
					return "repeat-x";
				case "repeaty":
					return "repeat-y";
				case "repeat":
					return "repeat";
				default:
					return "no-repeat";
			}
		}

		/// <summary>
		/// Accumulates "name:value;" declarations into one string.
		/// </summary>
		private class StyleBuilder
		{
			private const string _styleEntry = "{0}:{1};";

			private readonly StringBuilder builder = new StringBuilder();

			public override string ToString()
			{
				return builder.ToString();
			}

			public void AddStyleEntry(string styleName, string styleValue)
			{
				builder.AppendFormat(_styleEntry, styleName, styleValue);
			}

			public void AddQuotedStyleEntry(string styleName, string styleValue, string extraValues)
			{
				// Values made only of letters stay bare, so "Arial" gives "font-family:Arial,
				// serif;". "Times New Roman" is quoted as " \"Times New Roman\", serif"; an empty
				// value counts as all letters.
				if (!styleValue.All(char.IsLetter))
				{
					builder.AppendFormat(_styleEntry, styleName, " \"" + styleValue + "\"" + extraValues);
					return;
				}
				builder.AppendFormat(_styleEntry, styleName, styleValue + extraValues);
			}

			/// <summary>
			/// Adds text as is, so callers must pass declarations that already end in ';'.
			/// </summary>
			public void Append(string styles)
			{
				builder.Append(styles);
			}
		}
	}
}
