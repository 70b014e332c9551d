/*
 * Builds the Word styles part for a report. It writes a default paragraph style, one paragraph
 * style for each stylesheet entry whose name appears in a StyleName element of the serialized
 * report definition, and, when the report holds a table-of-contents list, styles "toc 1" through
 * at least "toc 8". Write creates the part and appends these in that order. CreateTocStyles
 * reaches the part through MainDocumentPart.StyleDefinitionsPart, so it relies on Write having
 * added it first. ExportStyle turns each report style property into run or paragraph properties,
 * passing values through AppendPropertyIfNotInherited, and builds each border side through
 * InitBorder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using XmlDocument = System.Xml.XmlDocument;
using XmlNode = System.Xml.XmlNode;
using NumberingStyle = GrapeCity.QuaveRen.PageReportModel.NumberingStyle;
using OpenXmlElement = DocumentFormat.OpenXml.OpenXmlElement;
using StyleValues = DocumentFormat.OpenXml.Wordprocessing.StyleValues;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;
using Color = DocumentFormat.OpenXml.Wordprocessing.Color;

namespace GrapeCity.QuaveRen.Core.Export.Word.PartWriters
{
    internal static class ReportStylesWriter
    {
        /// <summary>
        /// Marker text compared against trimmed border expressions and the NumberingStyle text; a
        /// match means the value is left to the parent style.
        /// </summary>
        private const string InheritedValue = "Inherit";

        /// <summary>
        /// Name and id given to the style exported for an unnamed report style, and the BasedOn
        /// target of named styles that have no parent.
        /// </summary>
        internal const string DefaultStyleName = "DefaultHiddenStyleName";

        public static void Write(
            DocumentFormat.OpenXml.Packaging.WordprocessingDocument wordDocument,
            IReport report,
            PageReportModel.Report reportDefinition)
        {
            var mainDocumentPart = wordDocument.MainDocumentPart;
            // The part is registered under the fixed relationship id "rIdStyles".
            DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart part =
                mainDocumentPart.AddNewPart<DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart>("rIdStyles");
            // An empty styles root is created here so the AppendChild calls below have a parent.
            if (part.Styles == null)
            {
                part.Styles = new Styles();
            }

            // The unnamed default report style is exported first, which yields the style whose id
            // is DefaultStyleName.
            part.Styles.AppendChild(ExportStyle(PageReportModel.Style.DefaultStyle));
            GetUsedStyles(report, reportDefinition)
                .ForEach(style =>
                {
                    var st = ExportStyle(style);
                    part.Styles.AppendChild(st);
                });
            // Only the first TOC list found across all sections and their nested items is used;
            // its levels set the TOC styles for the whole document.
            var tocList =
                report.ReportSections
                    .SelectMany(x => x.Body.AllReportItems()).OfType<ITocList>().FirstOrDefault();
            if (tocList != null)
            {
                CreateTocStyles(tocList, wordDocument);
            }
        }

        internal static IEnumerable<PageReportModel.Style> GetUsedStyles(
            IReport report,
            PageReportModel.Report reportDefinition)
        {
            // When the report offers no ResourceLocator service, a DefaultResourceLocator is used
            // to serialize the definition.
            var locator = report.GetService(typeof(ResourceLocator)) as ResourceLocator;
            string rdlDoc = reportDefinition.ToRdlString(locator ?? new DefaultResourceLocator());

            var doc = new XmlDocument();
            doc.LoadXml(rdlDoc);
            // local-name() matches StyleName elements at any depth whatever their namespace. The
            // sequence is lazy, so the Contains below re-walks the node list once for each
            // stylesheet entry.
            var usedStyles =
                doc.SelectNodes("//*[local-name()='StyleName']/text()").Cast<XmlNode>().Select(x => x.Value);

            var styleSheetService = report.GetService(typeof (IStyleSheetService)) as IStyleSheetService;
            // Without a stylesheet service, no named styles are exported; only the default style
            // and any TOC styles are written.
            if (styleSheetService == null)
            {
                return Enumerable.Empty<PageReportModel.Style>();
            }

            // Result order follows the stylesheet, not the order in which names occur in the
            // report.
            var visibleStyles = styleSheetService.StyleSheet
                .Where(s => usedStyles.Contains(s.Name)).ToList();

            return visibleStyles;
        }

        internal static Style ExportStyle(PageReportModel.Style reportStyle)
        {
            // A null or empty name marks the default style: it is written as non-primary under
            // DefaultStyleName, while named styles are primary.
            var defaultStyle = string.IsNullOrEmpty(reportStyle.Name);
            var style = new Style
            {
                PrimaryStyle = new PrimaryStyle { Val = new EnumValue<OnOffOnlyValues>(defaultStyle ? OnOffOnlyValues.Off : OnOffOnlyValues.On) },
                Type = new EnumValue<StyleValues>(StyleValues.Paragraph),
                StyleName = new StyleName() { Val = defaultStyle ? DefaultStyleName : reportStyle.Name }
            };

            // HeadingLevel is read as its text; text that does not parse as an integer leaves
            // level at 0, so the style is not treated as a heading.
            int.TryParse(reportStyle.HeadingLevel.ToString(), out var level);
            bool isHeader = level > 0;

            // The id is taken before the heading rename, so a style named "Title" with heading
            // level 2 keeps id "Title" but gets the display name "heading 2".
            style.StyleId = style.StyleName.Val.Value;
            if (isHeader)
            {
                style.StyleName.Val = "heading " + level;
            }

            style.StyleRunProperties = new StyleRunProperties();
            style.StyleParagraphProperties = new StyleParagraphProperties();
            // A named style with no parent is based on the default style; the default style itself
            // gets no BasedOn.
            if (reportStyle.ParentStyle != null)
                style.BasedOn = new BasedOn() { Val = reportStyle.ParentStyle.Name };
            else if (!string.IsNullOrEmpty(reportStyle.Name))
                style.BasedOn = new BasedOn() { Val = DefaultStyleName };
            // Word outline levels start at zero, so a heading level of "3" becomes OutlineLevel 2.
            if (reportStyle.HeadingLevel.ToString() != "0")
            {
                AppendPropertyIfNotInherited(reportStyle.HeadingLevel, v =>
                    style.StyleParagraphProperties.OutlineLevel = new OutlineLevel() { Val = int.Parse(v) - 1 });
            }

            AppendPropertyIfNotInherited(reportStyle.FontFamily, v =>
            {
                style.StyleRunProperties.RunFonts = new RunFonts
                {
                    Ascii = v,
                    HighAnsi = v,
                    ComplexScript = v,
                    EastAsia = v,
                    Hint = FontTypeHintValues.EastAsia
                };
            });

            // Word font sizes are in half-points: "12pt" gives 12 × 2 = 24, and the int cast
            // truncates, so 10.75pt gives 21.5 and is written as 21.
            AppendPropertyIfNotInherited(reportStyle.FontSize,
                v => style.StyleRunProperties.FontSize = new FontSize()
                {
                    Val = ((int)(new Length(v).ToPoints() * 2f)).ToString(CultureInfo.InvariantCulture)
                });
            AppendPropertyIfNotInherited(reportStyle.Color,
                v => style.StyleRunProperties.Color = new Color() { Val = DocxTypes.HexColor(v) });

            // The fixed size of 10 is irrelevant here; FontInfo is only used to read weight, style
            // and decoration.
            var fontInfo = new FontInfo(reportStyle.FontFamily, 10f,
                reportStyle.FontStyle,
                reportStyle.FontWeight, reportStyle.TextDecoration);
            // A weight of 600 or more is written as bold; lower weights get no Bold element.
            if ((int)fontInfo.Weight >= 600)
                style.StyleRunProperties.Bold = new Bold();

            if (fontInfo.Style == FontStyle.Italic)
                style.StyleRunProperties.Italic = new Italic();

            if ((fontInfo.Decoration & TextDecoration.Underline) != TextDecoration.None)
                style.StyleRunProperties.Underline = new Underline { Val = UnderlineValues.Single };
            // Overline is written as a double underline and, being assigned later, replaces the
            // single underline when both decorations are set.
            if ((fontInfo.Decoration & TextDecoration.Overline) != TextDecoration.None)
                style.StyleRunProperties.Underline = new Underline() { Val = UnderlineValues.Double };
            if ((fontInfo.Decoration & TextDecoration.LineThrough) != TextDecoration.None)
                style.StyleRunProperties.Strike = new Strike();

            // Character spacing is converted to twips text and parsed back to an integer for the
            // Spacing value.
            AppendPropertyIfNotInherited(reportStyle.CharacterSpacing,
                v => style.StyleRunProperties.Spacing =
                    new Spacing() { Val = int.Parse(new Length(v).ToDocxTwips()) });
            AppendPropertyIfNotInherited(reportStyle.TextAlign,
                v => style.StyleParagraphProperties.Justification =
                    new Justification() { Val = DocxTypes.GetJustification(v) });

            // The exact rule fixes each line to the given height in twips, so "12pt" becomes 240.
            AppendPropertyIfNotInherited(reportStyle.LineSpacing,
                v => style.StyleParagraphProperties.SpacingBetweenLines =
                    new SpacingBetweenLines()
                    {
                        LineRule = LineSpacingRuleValues.Exact,
                        Line = new Length(v).ToDocxTwips()
                    });
            // Array order is top, left, bottom, right. A side that resolves to an inherited value
            // is null and dropped below, so ParagraphBorders is always set but may be empty.
            OpenXmlElement[] borderElements =
            {
                InitBorder<TopBorder>(reportStyle.TopBorder, reportStyle.Border),
                InitBorder<LeftBorder>(reportStyle.LeftBorder, reportStyle.Border),
                InitBorder<BottomBorder>(reportStyle.BottomBorder, reportStyle.Border),
                InitBorder<RightBorder>(reportStyle.RightBorder, reportStyle.Border),
            };

            style.StyleParagraphProperties.ParagraphBorders =
                new DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders(
                    borderElements.Where(x => x != null));

            AppendPropertyIfNotInherited(reportStyle.BackgroundColor,
                v =>
                {
                    // Guard inside the callback; an empty value leaves Shading unset.
                    if (!string.IsNullOrEmpty(v))
                    {
                        style.StyleParagraphProperties.Shading = new Shading()
                        {
                            Val = ShadingPatternValues.Clear,
                            Fill = DocxTypes.HexColor(v)
                        };
                    }
                });

            // The indent is read again from reportStyle.TextIndent rather than from v; both come
            // from the same expression text.
            AppendPropertyIfNotInherited(reportStyle.TextIndent, v =>
                style.StyleParagraphProperties.Indentation =
                    new Indentation() { Left = new Length(reportStyle.TextIndent.ToString()).ToDocxTwips() }
            );
            // Any numbering style other than inherited or None points the paragraph at numbering
            // instance 1, whichever numbering style was chosen.
            if (reportStyle.NumberingStyle.ToString() != InheritedValue)
                if (reportStyle.NumberingStyle.ToString() != NumberingStyle.None.ToString())
                    style.StyleParagraphProperties.NumberingProperties =
                        new NumberingProperties()
                        {
                            NumberingId = new NumberingId()
                            {
                                Val = 1
                            }
                        };
            return style;
        }

        /// <summary>
        /// Builds one border side from its own settings, falling back to the style's general
        /// Border. Quotes are trimmed from constant expressions. An empty side value falls back,
        /// and a side style of "None" does too, so a Solid general border with a None top border
        /// still gives a Solid top.
        /// </summary>
        private static T InitBorder<T>(PageReportModel.Border border, PageReportModel.Border defaultBorder)
            where T : BorderType, new()
        {
            string partStyle = border.Style.Expression.Trim('"');
            string partColor = border.Color.Expression.Trim('"');
            string partWidth = border.Width.Expression.Trim('"');
            string defaultPartStyle = defaultBorder.Style.Expression.Trim('"');
            string defaultPartColor = defaultBorder.Color.Expression.Trim('"');
            string defaultPartWidth = defaultBorder.Width.Expression.Trim('"');
            string style = string.IsNullOrEmpty(partStyle) || partStyle == "None" ? defaultPartStyle : partStyle;
            string color = string.IsNullOrEmpty(partColor) ? defaultPartColor : partColor;
            string width = string.IsNullOrEmpty(partWidth) ? defaultPartWidth : partWidth;

            // If any resolved part is inherited, the side is omitted so it comes from the parent
            // style.
            if (width == InheritedValue || color == InheritedValue || style == InheritedValue)
                return null;

            BorderValues docxStyle = DocxTypes.BorderStyleToBorderValues(style);
            string docxColor = DocxTypes.HexColor(color);
            // Word border sizes are in eighths of a point, so a 1pt width becomes 8.
            uint docxWidth = new Length(width).ToEighthsOfPoint();

            return new T
            {
                Val = docxStyle,
                Color = docxColor,
                Size = docxWidth
            };
        }

        /// <summary>
        /// Append property value like Line-height, TextAlign, etc. only if
        /// expression content is a non-empty constant
        /// that is not the inherited value like "=Inherit"
        /// </summary>
        private static void AppendPropertyIfNotInherited(
            ExpressionInfo expr,
            Action<string> action)
        {
            // Expressions that are not constants are skipped, so values computed at render time
            // never reach a static style.
            bool isEmptyString = expr.IsConstant && expr.IsEmptyString;

            if (!expr.IsConstant || isEmptyString || expr.IsInheritedValue())
                return;

            // The callback receives the constant's text, for example "12pt" or "Center", and
            // parses it as needed.
            action.Invoke(expr.ToString());
        }


        /// <summary>
        /// Each TOC level in list order becomes style "toc N", with N counting up from 1.
        /// </summary>
        public static void CreateTocStyles(ITocList tocList, DocumentFormat.OpenXml.Packaging.WordprocessingDocument wordDocument)
        {
            int levelIndex = 0;
            tocList.Levels.ToList().ForEach(level =>
            {
                Style tocLevelStyle = ConvertTocLevelToStyle(level, ++levelIndex, tocList.Width);
                wordDocument.MainDocumentPart.StyleDefinitionsPart.Styles.AppendChild(tocLevelStyle);
            });
            // repeat the last level style for the remaining levels up to 8
            var lastTocLevel = tocList.Levels.Last();
            // The bound of 9 fills up to "toc 8". With three levels, toc 4 through toc 8 copy
            // level 3's formatting; with eight or more levels, the loop does not run.
            for (var idx = levelIndex + 1; idx < 9; idx++)
            {
                Style tocLevelStyle = ConvertTocLevelToStyle(lastTocLevel, idx, tocList.Width);
                wordDocument.MainDocumentPart.StyleDefinitionsPart.Styles.AppendChild(tocLevelStyle);
            }
        }

        /// <summary>
        /// The id is "TOC" plus the index and the name is "toc " plus the index. SemiHidden with
        /// UnhideWhenUsed keeps the style out of Word's style gallery until a paragraph uses it.
        /// </summary>
        internal static Style ConvertTocLevelToStyle(ITocLevel level, int levelIndex, Length width)
        {
            var font = new FontInfo(level.Style.FontFamily, 10, level.Style.FontStyle, level.Style.FontWeight, level.Style.TextDecoration);

            Style tocLevelStyle = new Style(
                new StyleName
                {
                    Val = $"toc {levelIndex}"
                },
                new BasedOn
                {
                    Val = "Normal"
                },
                new NextParagraphStyle
                {
                    Val = "Normal"
                },
                new SemiHidden(),
                new UnhideWhenUsed()
            )
            {
                Type = StyleValues.Paragraph,
                StyleId = $"TOC{levelIndex}"
            };
            // Paragraph spacing after is zero. The tab stops are built by DocxTypes.GetTabStop
            // from the level style and the list width.
            tocLevelStyle.StyleParagraphProperties = new StyleParagraphProperties()
            {
                Justification = new Justification()
                {
                    Val =
                        DocxTypes.GetJustification(
                            level.Style.TextJustify)
                },
                SpacingBetweenLines = new SpacingBetweenLines()
                { After = "0" },
                Shading = new Shading()
                {
                    Val = ShadingPatternValues.Clear,
                    Fill = DocxTypes.HexColor(level.Style.BackgroundColor)
                }, 
                Indentation = new Indentation
                {
                    Left = level.Style.PaddingLeft.ToDocxTwips()
                },
                Tabs = new Tabs(DocxTypes.GetTabStop(level.Style, width))
            };
            // Bold and italic follow the same rules as ExportStyle, but here underline takes
            // precedence over overline: a level with both gets a single underline, while
            // ExportStyle would give a double one.
            tocLevelStyle.StyleRunProperties = new StyleRunProperties()
            {
                RunFonts = new RunFonts()
                {
                    Ascii = level.Style.FontFamily,
                    HighAnsi = level.Style.FontFamily,
                    ComplexScript = level.Style.FontFamily,
                    EastAsia = level.Style.FontFamily,
                    Hint = FontTypeHintValues.EastAsia
                },
                FontSize = new FontSize()
                {
                    Val =
                        level.Style.GetOoxmlFontSize()
                },
                Color = new Color()
                {
                    Val = DocxTypes.HexColor(level.Style.Color)
                },
                Bold = (int)font.Weight < 600
                    ? null
                    : new Bold(),
                Italic = font.Style != FontStyle.Italic ? null : new Italic(),
                Underline = (font.Decoration & TextDecoration.Underline) != 0 ? new Underline
                {
                    Val = UnderlineValues.Single
                }
                    : (font.Decoration & TextDecoration.Overline) != 0 ? new Underline
                    {
                        Val = UnderlineValues.Double
                    }
                    : null,
                Strike = (font.Decoration & TextDecoration.LineThrough) == 0 ? null : new Strike()
            };
            return tocLevelStyle;
        }
    }
}
