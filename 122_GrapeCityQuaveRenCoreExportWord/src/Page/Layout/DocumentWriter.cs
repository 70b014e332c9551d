/*
 * Turns a page report's styles into Word paragraph styles in a document's style part. Write adds
 * the style part and appends three groups of styles in a set order: the built-in default style,
 * then each style-sheet style that the report definition refers to by name, then "toc N" styles if
 * any report section contains a table of contents. CreateStyle maps one report style to a Word
 * style, and GetBorder and Do supply its borders and its constant properties. The TOC methods
 * expect the style part to exist already, so they run only after Write has created it.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;
using Color = DocumentFormat.OpenXml.Wordprocessing.Color;
using BorderType = DocumentFormat.OpenXml.Wordprocessing.BorderType;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using FontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;
	using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
	internal static class DocumentWriter
	{
		/// <summary>
		/// Marker string for a property that takes its value from a parent; it is compared against
		/// raw expression text.
		/// </summary>
		private const string InheritedValue = "Inherit";
		/// <summary>
		/// Name and id given to the style with no name; named styles without a parent style are
		/// based on it.
		/// </summary>
		internal const string DefaultStyleName = "DefaultHiddenStyleName";
		public static void Write(WordprocessingDocument wordDocument, IReport report, PageReportModel.Report reportDefinition, IFontNameResolver fontNameResolver)
		{
			// Creates the style part that CreateTocStyles later reaches through
			// MainDocumentPart.StyleDefinitionsPart.
			var styleDefinitionsPart = wordDocument.MainDocumentPart.AddNewPart<StyleDefinitionsPart>("rIdStyles");
			if (styleDefinitionsPart.Styles == null)
				styleDefinitionsPart.Styles = new Styles();
			// The default style is appended before all others, so any style based on
			// DefaultStyleName refers to a style that is already present.
			var defaultStyle = CreateStyle(PageReportModel.Style.DefaultStyle, fontNameResolver);
			styleDefinitionsPart.Styles.AppendChild(defaultStyle);
			GetUsedStyles(report, reportDefinition).ForEach(style =>
			{
				var styleElement = CreateStyle(style, fontNameResolver);
				styleDefinitionsPart.Styles.AppendChild(styleElement);
			});
			// Only the first table of contents found across all sections sets the TOC styles.
			var tocList = ((ReportBase)report).ReportSections.SelectMany(_ => _.Body.AllReportItems()).OfType<ITocList>().FirstOrDefault();
			if (tocList != null)
				CreateTocStyles(tocList, wordDocument, fontNameResolver);
		}

		/// <summary>
		/// Finds style names by serializing the definition to RDL and reading every StyleName
		/// element's text. Matching on local-name() finds them in any XML namespace. Returns an
		/// empty sequence when the report offers no style sheet service.
		/// </summary>
		internal static IEnumerable<PageReportModel.Style> GetUsedStyles(IReport report, PageReportModel.Report pageReport)
		{
			var reportServiceProvider = report.GetService(typeof(ResourceLocator)) as ResourceLocator;
			var rdlString = GrapeCity.QuaveRen.Rdl.Tools.ReportExtensions.ToRdlString(pageReport, reportServiceProvider ?? new DefaultResourceLocator(), null, false);
			var rdlReport = new XmlDocument();
			rdlReport.LoadXml(rdlString);
			var usedStyles = rdlReport
				.SelectNodes("//*[local-name()='StyleName']/text()")
				.Cast<XmlNode>().Select(_ => _.Value);
			var styleSheetService = report.GetService(typeof(GrapeCity.QuaveRen.Rendering.IStyleSheetService)) as GrapeCity.QuaveRen.Rendering.IStyleSheetService;
			// ToList builds the result once, so callers do not re-run the name matching each time
			// they enumerate it.
			return styleSheetService == null ? Enumerable.Empty<PageReportModel.Style>() : styleSheetService.StyleSheet.Where(_ => usedStyles.Contains(_.Name)).ToList();
		}

		internal static Style CreateStyle(PageReportModel.Style reportStyle, IFontNameResolver fontNameResolver = null)
		{
			// A nameless style becomes the hidden default: its PrimaryStyle is off and it takes
			// DefaultStyleName.
			var defaultStyle = string.IsNullOrEmpty(reportStyle.Name);
			var style = new Style
			{
				PrimaryStyle = new PrimaryStyle { Val = defaultStyle ? OnOffOnlyValues.Off : OnOffOnlyValues.On },
				Type = StyleValues.Paragraph,
			};
			// A heading level counts only when it parses as a positive integer, so "0" or
			// non-numeric text gives an ordinary style.
			var isHeading = int.TryParse(reportStyle.HeadingLevel.ToString(), out var styleHeadingLevel) && styleHeadingLevel > 0;
			style.StyleName = new StyleName() { Val = defaultStyle ? DefaultStyleName : reportStyle.Name };
			// The id is taken before a heading's rename, so a heading style keeps its report name
			// as id and shows "heading N" as its name.
			style.StyleId = style.StyleName.Val.Value;
			if (isHeading)
				style.StyleName.Val = $"heading {styleHeadingLevel}";
			style.StyleRunProperties = new StyleRunProperties();
			style.StyleParagraphProperties = new StyleParagraphProperties();
			if (reportStyle.ParentStyle != null)
				style.BasedOn = new BasedOn { Val = reportStyle.ParentStyle.Name };
			else if (!string.IsNullOrEmpty(reportStyle.Name)) style.BasedOn = new BasedOn { Val = DefaultStyleName };
			if (reportStyle.HeadingLevel.ToString() != "0")
				Do(reportStyle.HeadingLevel, value => style.StyleParagraphProperties.OutlineLevel = new OutlineLevel { Val = int.Parse(value) - 1 });
			Do(reportStyle.FontFamily, value => style.StyleRunProperties.RunFonts = FontResolver.CreateRunFonts(value, FontTypeHintValues.Default, fontNameResolver));
			// Word font sizes are in half-points, so 10.5pt becomes 21; fractions below a
			// half-point are cut off.
			Do(reportStyle.FontSize, value => style.StyleRunProperties.FontSize = new FontSize { Val = ((int)(new Length(value).ToPoints() * 2)).ToString(CultureInfo.InvariantCulture) });
			Do(reportStyle.Color, value => style.StyleRunProperties.Color = new Color { Val = StyleConverter.HexColor(value) });
			// Only Weight, Style and Decoration are read from this FontInfo.
			var fontInfo = new FontInfo((string)reportStyle.FontFamily, 10.0f,
				(string)reportStyle.FontStyle, (string)reportStyle.FontWeight,
				(string)reportStyle.TextDecoration);
			if (fontInfo.Weight >= FontWeight.SemiBold)
				style.StyleRunProperties.Bold = new Bold();
			if (fontInfo.Style == FontStyle.Italic)
				style.StyleRunProperties.Italic = new Italic();
			if ((fontInfo.Decoration & TextDecorations.Underline) != 0)
				style.StyleRunProperties.Underline = new Underline { Val = UnderlineValues.Single };
			// This comes after the single underline, so a decoration with both flags ends up as a
			// double underline.
			if ((fontInfo.Decoration & TextDecorations.Double) != 0)
				style.StyleRunProperties.Underline = new Underline { Val = UnderlineValues.Double };
			if ((fontInfo.Decoration & TextDecorations.Strikethrough) != 0)
				style.StyleRunProperties.Strike = new Strike();
			Do(reportStyle.CharacterSpacing, value => style.StyleRunProperties.Spacing = new Spacing { Val = int.Parse(new Length(value).ToDocxTwips()) });
			Do(reportStyle.TextAlign, value => style.StyleParagraphProperties.Justification = new Justification { Val = StyleConverter.GetJustification(value) });
			Do(reportStyle.LineSpacing, value => style.StyleParagraphProperties.SpacingBetweenLines = new SpacingBetweenLines { LineRule = LineSpacingRuleValues.Exact, Line = new Length(value).ToDocxTwips() });
			var borders = new OpenXmlElement[]
			{
				GetBorder<TopBorder>(reportStyle.TopBorder, reportStyle.Border),
				GetBorder<LeftBorder>(reportStyle.LeftBorder, reportStyle.Border),
				GetBorder<BottomBorder>(reportStyle.BottomBorder, reportStyle.Border),
				GetBorder<RightBorder>(reportStyle.RightBorder, reportStyle.Border)
			};
			// Sides for which GetBorder returned null are left out of the borders element.
			style.StyleParagraphProperties.ParagraphBorders = new ParagraphBorders(borders.Where(i => i != null));
			Do(reportStyle.BackgroundColor, value => { if (!string.IsNullOrEmpty(value)) style.StyleParagraphProperties.Shading = new Shading { Val = ShadingPatternValues.Clear, Fill = StyleConverter.HexColor(value) }; });
			Do(reportStyle.TextIndent, value =>
			{
				style.StyleParagraphProperties.Indentation = new Indentation
				{
					Left = new Length(reportStyle.TextIndent.ToString()).ToDocxTwips()
				};
			});
			// Numbering is set only for an explicit style other than None, and always points at
			// numbering definition 1.
			if (reportStyle.NumberingStyle.ToString() != InheritedValue)
				if (reportStyle.NumberingStyle.ToString() != PageReportModel.NumberingStyle.None.ToString())
					style.StyleParagraphProperties.NumberingProperties = new NumberingProperties { NumberingId = new NumberingId { Val = 1 } };
			return style;
		}

		/// <summary>
		/// Each side's style, color and width fall back to the general Border when empty; style
		/// also falls back when it is "None". If any resolved value is still "Inherit", no border
		/// is written for that side.
		/// </summary>
		private static T GetBorder<T>(PageReportModel.Border border, PageReportModel.Border parentBorder) where T : BorderType, new()
		{
			// The expressions are quoted constants, so the surrounding quotes are trimmed before
			// comparing and converting.
			var borderStyle = border.Style.Expression.Trim('"');
			var color = border.Color.Expression.Trim('"');
			var borderWidth = border.Width.Expression.Trim('"');
			var parentStyle = parentBorder.Style.Expression.Trim('"');
			var parentColor = parentBorder.Color.Expression.Trim('"');
			var parentBorderWidth = parentBorder.Width.Expression.Trim('"');
			var loadedBorderStyle = string.IsNullOrEmpty(borderStyle) || borderStyle == "None" ? parentStyle : borderStyle;
			var loadedColor = string.IsNullOrEmpty(color) ? parentColor : color;
			var loadedBorderWidth = string.IsNullOrEmpty(borderWidth) ? parentBorderWidth : borderWidth;
			if (loadedBorderWidth == InheritedValue || loadedColor == InheritedValue || loadedBorderStyle == InheritedValue)
				return null;
			var loadedBorderValue = StyleConverter.BorderStyleToBorderValues(loadedBorderStyle);
			var loadedHexColor = StyleConverter.HexColor(loadedColor);
			// Border size is in eighths of a point, so a 1pt width gives 8.
			var loadedSize = (uint)new Length(loadedBorderWidth).ToEighthsOfPoint();
			return new T
			{
				Val = loadedBorderValue,
				Color = loadedHexColor,
				Size = loadedSize
			};
		}

		/// <summary>
		/// Runs the action only for a constant, non-empty expression that is not inherited.
		/// Expressions evaluated at run time leave the Word property unset.
		/// </summary>
		private static void Do(ExpressionInfo expression, Action<string> action)
		{
			if (!expression.IsConstant || expression.IsEmptyString || expression.IsInheritedValue())
				return;
			action(expression.ToString());
		}

		#region // Related to TOC

		/// <summary>
		/// Creates one TOC style per level, numbered from 1. The last level's formatting then fills
		/// the remaining levels up to 8. For example, 3 levels give toc 1 to 3 from their own
		/// levels, and toc 4 to 8 copy level 3.
		/// </summary>
		public static void CreateTocStyles(ITocList tocList, WordprocessingDocument wordDocument, IFontNameResolver fontNameResolver)
		{
			var levelIndex = 0;
			tocList.Levels.ToList().ForEach(tocLevel =>
			{
				var styleElement = CreateTocStyle(tocLevel, ++levelIndex, tocList.Width, fontNameResolver);
				wordDocument.MainDocumentPart.StyleDefinitionsPart.Styles.AppendChild(styleElement);
			});
			var lastTocLevel = tocList.Levels.Last();
			// The loop stops below 9, so the highest style created is toc 8.
			for (var nextLevel = levelIndex + 1; nextLevel < 9; nextLevel++)
			{
				var styleElement = CreateTocStyle(lastTocLevel, nextLevel, tocList.Width, fontNameResolver);
				wordDocument.MainDocumentPart.StyleDefinitionsPart.Styles.AppendChild(styleElement);
			}
		}

		/// <summary>
		/// Word matches table-of-contents paragraphs by the style name "toc N" and id "TOCN".
		/// SemiHidden with UnhideWhenUsed keeps the style out of Word's style list until it is
		/// used.
		/// </summary>
		internal static Style CreateTocStyle(ITocLevel tocLevel, int headingLevel, Length pageWidth, IFontNameResolver fontNameResolver)
		{
			var fontInfo = new FontInfo(tocLevel.Style.FontFamily, 10.0f, tocLevel.Style.FontStyle, tocLevel.Style.FontWeight, tocLevel.Style.TextDecoration);
			var style = new Style(
				new StyleName { Val = $"toc {headingLevel}" },
				new BasedOn { Val = "Normal" },
				new NextParagraphStyle { Val = "Normal" },
				new SemiHidden(),
				new UnhideWhenUsed())
			{
				Type = StyleValues.Paragraph,
				StyleId = $"TOC{headingLevel}"
			};
			style.StyleParagraphProperties = new StyleParagraphProperties
			{
				Justification = new Justification { Val = StyleConverter.GetJustification(tocLevel.Style.TextJustify) },
				SpacingBetweenLines = new SpacingBetweenLines { After = "0" },
				Shading = new Shading { Val = ShadingPatternValues.Clear, Fill = StyleConverter.HexColor(tocLevel.Style.BackgroundColor) },
				Indentation = new Indentation { Left = tocLevel.Style.PaddingLeft.ToDocxTwips() },
				Tabs = new Tabs(StyleConverter.GetTabStop(tocLevel.Style, pageWidth))
			};

			style.StyleRunProperties = new StyleRunProperties
			{
				RunFonts = FontResolver.CreateRunFonts(tocLevel.Style.FontFamily, FontTypeHintValues.Default, fontNameResolver),
				FontSize = new FontSize { Val = tocLevel.Style.GetOoxmlFontSize() },
				Color = new Color { Val = StyleConverter.HexColor(tocLevel.Style.Color) },
				Bold = fontInfo.Weight >= FontWeight.SemiBold ? new Bold() : null,
				Italic = fontInfo.Style == FontStyle.Italic ? new Italic() : null,
				Underline = (fontInfo.Decoration & TextDecorations.Underline) != 0 ? new Underline { Val = UnderlineValues.Single } : 
					(fontInfo.Decoration & TextDecorations.Double) != 0 ? new Underline { Val = UnderlineValues.Double } : null,
				Strike = (fontInfo.Decoration & TextDecorations.Strikethrough) != 0 ? new Strike() : null
			};

			return style;
		}

		#endregion
	}
}
