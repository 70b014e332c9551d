/*
 * Turns one layout item that wraps a text report item into Word Open XML paragraphs. Render builds
 * a single Paragraph in a fixed order. CreateStyles derives run and paragraph properties by
 * comparing the item's resolved style with a named report style. AppendText adds text runs, or
 * page-number fields when the value expression refers to page numbers. ApplyAction then wraps that
 * content in a HYPERLINK field, and bookmarks are inserted last. For items placed in a grid under
 * Word 2007 or Word 2010 compatibility, vertical spacing is moved out of the paragraph into
 * separate spacer paragraphs placed before and after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

using IStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using TextAlign = GrapeCity.QuaveRen.PageReportModel.TextAlign;
using WrapMode = GrapeCity.QuaveRen.PageReportModel.WrapMode;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using DocumentMap = GrapeCity.QuaveRen.PageReportModel.DocumentMap;
using NumberingStyle = GrapeCity.QuaveRen.PageReportModel.NumberingStyle;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;


namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
	using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;
    /// <summary>
    /// Stateless helpers. The only shared data are the constant field instructions and cached
    /// alignment strings below.
    /// </summary>
    internal static class ParagraphRenderer
    {
        /// <summary>
        /// Instruction text for a Word PAGE field; the MERGEFORMAT switch keeps the result's
        /// formatting when Word updates the field.
        /// </summary>
        internal const string PageNumberInstruction = " PAGE   \\* MERGEFORMAT ";
        internal const string TotalPagesInstruction = " NUMPAGES   \\* MERGEFORMAT ";
        /// <summary>
        /// Cached string forms of the alignment enum members, so the string-typed item style can be
        /// compared against them directly.
        /// </summary>
        private static readonly string TextAlignGeneral = TextAlign.General.ToString();
        private static readonly string TextAlignRight = TextAlign.Right.ToString();
        private static readonly string TextAlignLeft = TextAlign.Left.ToString();
        private static readonly string TextAlignJustify = TextAlign.Justify.ToString();

        /// <summary>
        /// Returns a list whose first or only element is the text paragraph; spacer paragraphs may
        /// be added around it. A non-ItemWrapper item fails the cast, and a report item that is not
        /// an ITextItem throws ArgumentException.
        /// </summary>
        public static List<OpenXmlElement> Render(LayoutItem2 item, PageContext context)
        {
            ItemWrapper text = (ItemWrapper)item;
            IReportItem reportItem = text.ReportItem;
            ITextItem textItem = reportItem as ITextItem;
            if (textItem == null)
            {
                throw new System.ArgumentException("ReportItem is not an ITextBox");
            }

            Paragraph para = new Paragraph();
            // Styles come first because AppendText attaches the returned run properties to every
            // run it creates.
            RunProperties style = CreateStyles(text, textItem, para, context);
            AppendText(textItem, para, style);
            // Must follow AppendText, because ApplyAction inserts field runs around the
            // paragraph's existing content runs.
            ApplyAction(LayoutGeometry.GetAction(text), para);
            BookmarkWriter.InsertBookmark(reportItem.Bookmark, para);
            UnderlineFactory.ApplyBookmarkLink(para, context);

            // An item anchored in a table of contents gets a second bookmark for its anchor, in
            // addition to its own bookmark.
            var tocItem = reportItem as ITocAnchoredItem;
            if (tocItem != null)
                BookmarkWriter.InsertBookmark(tocItem.Anchor, para);

            var elements = new List<OpenXmlElement>() { para };
            // Spacer paragraphs are only used for grid items when targeting the Word 2007 or Word
            // 2010 compatibility modes.
            if (LayoutGeometry.IsInGrid(text) && context != null
                && (context.WordSettings.DocumentCompatibilityVersion == DocumentCompatibilityVersion.Word2007
                    || context.WordSettings.DocumentCompatibilityVersion == DocumentCompatibilityVersion.Word2010))
                AddEmptyParagraphOnTopAndBottomForCompatibility(elements);
            return elements;
        }

        /// <summary>
        /// Moves the main paragraph's Before/After spacing, plus the space of its top and bottom
        /// borders, into separate empty paragraphs whose exact line height equals that amount.
        /// Example: Before "60" and a top border space of 3 gives a leading spacer with Line = 60 +
        /// 3 × TwipsPerPoint. It returns without changes when the paragraph has no top or bottom
        /// border.
        /// </summary>
        private static void AddEmptyParagraphOnTopAndBottomForCompatibility(List<OpenXmlElement> elements)
        {
            var paragraph = (Paragraph)elements[0];
            var borders = paragraph.ParagraphProperties?.ParagraphBorders;
            if (borders is null)
                return;

            var topBorder = borders.GetFirstChild<TopBorder>();
            var bottomBorder = borders.GetFirstChild<BottomBorder>();
            if (topBorder is null && bottomBorder is null)
                return;

            // Parsing requires Before and After to be present. CreateParagraphProperties always
            // creates SpacingBetweenLines with both set, starting at "0".
            var spacingContainerParagraphTwips = long.Parse(paragraph.ParagraphProperties.SpacingBetweenLines.Before);
            if (topBorder != null)
            {
                spacingContainerParagraphTwips += (uint)topBorder.Space * ContentAlignment.TwipsPerPoint;
                // Zeroing the border space keeps the gap from being applied twice, once by the
                // spacer and once by the border.
                topBorder.Space = 0;
            }
            // Before is reset even when there is no top border, because its value now lives in the
            // spacer paragraph.
            paragraph.ParagraphProperties.SpacingBetweenLines.Before = "0";

            var spacingAfterParagraphTwips = long.Parse(paragraph.ParagraphProperties.SpacingBetweenLines.After);
            if (bottomBorder != null)
            {
                spacingAfterParagraphTwips += (uint)bottomBorder.Space * ContentAlignment.TwipsPerPoint;
                bottomBorder.Space = 0;
            }
            paragraph.ParagraphProperties.SpacingBetweenLines.After = "0";

            if (spacingContainerParagraphTwips > 0)
            {
                // The clone is taken after spacing and border spaces were zeroed, so the spacer
                // keeps the borders, shading and indentation but adds no spacing of its own. Its
                // LineRule is whatever the original had: Exact when a positive LineSpacing was
                // set, otherwise unset.
                var spacingContainerParagraph = new Paragraph
                {
                    ParagraphProperties = (ParagraphProperties)paragraph.ParagraphProperties.Clone()
                };
                spacingContainerParagraph.ParagraphProperties.SpacingBetweenLines.Line = spacingContainerParagraphTwips.ToString(CultureInfo.InvariantCulture);
                // Inserted at index 0 so it comes before the main paragraph in the returned list.
                elements.Insert(0, spacingContainerParagraph);
            }

            if (spacingAfterParagraphTwips > 0)
            {
                var spacingAfterParagraph = new Paragraph
                {
                    ParagraphProperties = (ParagraphProperties)paragraph.ParagraphProperties.Clone()
                };
                spacingAfterParagraph.ParagraphProperties.SpacingBetweenLines.Line = spacingAfterParagraphTwips.ToString(CultureInfo.InvariantCulture);
                elements.Add(spacingAfterParagraph);
            }
        }

        /// <summary>
        /// Returns the run properties for the text and stores the paragraph properties on the given
        /// paragraph. The report item must implement IServiceProvider, or the cast throws; without
        /// a style sheet service, a default Style is used as the baseline.
        /// </summary>
        private static RunProperties CreateStyles(ItemWrapper item, ITextItem textItem, Paragraph paragraph, PageContext context)
        {
            var renderingStyle = ((System.IServiceProvider)item.ReportItem).GetService(typeof(IStyleSheetService)) as IStyleSheetService;
            var reportStyle = renderingStyle != null ? renderingStyle.GetStyle(textItem.StyleName) : Style.CreateDefaultStyle(false);

            // When the item names a style, properties are only written where they differ from that
            // style, so the Word paragraph style supplies the rest. When it has no style name,
            // every condition passes and all properties are written explicitly.
            var reportItemHasStyleName = !string.IsNullOrEmpty(textItem.StyleName) && textItem.StyleName != ContentAlignment.EmptyStyleValue;

            Func<Func<bool>, bool> changedOnly;
            if (reportItemHasStyleName)
                changedOnly = condition => condition();
            else
                changedOnly = condition => true;

            var runProperties = CreateRunProperties(item.Style, reportStyle, changedOnly, context);

            var paragraphProperties = CreateParagraphProperties(item, textItem, reportStyle, changedOnly);
            // The paragraph mark gets copies of the same run formatting so that an empty line is
            // sized like the text. Copies are needed because an Open XML element can belong to
            // only one parent.
            paragraphProperties.ParagraphMarkRunProperties = new ParagraphMarkRunProperties(runProperties.ChildElements.Select(x => (OpenXmlElement)x.Clone()));

            paragraph.ParagraphProperties = paragraphProperties;
            return runProperties;
        }

        /// <summary>
        /// Builds paragraph-level formatting. The property-by-property comparisons go through
        /// changedOnly, so with a named style only differing values are emitted.
        /// </summary>
        private static ParagraphProperties CreateParagraphProperties(ItemWrapper item, ITextItem textItem, Style reportStyle, Func<Func<bool>, bool> changedOnly)
        {
            var args = new { style = reportStyle, itemStyle = item.Style };

            ParagraphProperties paragraphProperties = new ParagraphProperties();
            var reportItemHasCustomStyle = !string.IsNullOrEmpty(textItem.StyleName) && textItem.StyleName != ContentAlignment.EmptyStyleValue;
            // The style id is only set when the item has a style name that is neither empty nor
            // the empty-style marker.
            paragraphProperties.ParagraphStyleId = !reportItemHasCustomStyle ? null : new ParagraphStyleId() { Val = textItem.StyleName };

            if (args.itemStyle.Direction == ContentAlignment.RTL)
                paragraphProperties.AppendChild(new BiDi());

            // Word outline levels are zero-based, so HeadingLevel 2 becomes OutlineLevel 1. The
            // level is only written when it differs from the named style's heading level.
            if (args.itemStyle.HeadingLevel > 0 && args.itemStyle.HeadingLevel != int.Parse(args.style.HeadingLevel.ToString()))
                paragraphProperties.OutlineLevel = new OutlineLevel() { Val = args.itemStyle.HeadingLevel - 1 };

            // Every heading is linked to numbering instance 1, at the list level equal to its
            // heading level minus one.
            if (args.itemStyle.HeadingLevel > 0)
                paragraphProperties.NumberingProperties = new NumberingProperties(new NumberingLevelReference { Val = args.itemStyle.HeadingLevel - 1 }, new NumberingId { Val = 1 });

            // The item's grandparent is checked; when it is a table or tablix report item, no
            // paragraph shading is written.
            var container = item.Parent?.Parent as LayoutTable;
            var containerItem = container?.ReportItem;

            if (!(containerItem is ITable) && !(containerItem is ITablix) && (reportItemHasCustomStyle || StyleExtensions2.HasBackground(args.itemStyle)) && changedOnly.Invoke(() => args.itemStyle.BackgroundColor != args.style.BackgroundColor.ToString()))
                paragraphProperties.Shading = new Shading { Val = ShadingPatternValues.Clear, Fill = StyleConverter.HexColor(args.itemStyle.BackgroundColor) };

            var textAlign = args.itemStyle.TextAlign;

            // General alignment is resolved from the value's runtime type. For example, an int 42
            // aligns Right, and the string "42" aligns Left.
            if (textAlign == TextAlignGeneral)
                textAlign = IsNumericOrDate(textItem.Value) ? TextAlignRight : TextAlignLeft;

            if (!string.IsNullOrEmpty(textAlign) && changedOnly.Invoke(() => textAlign != args.style.TextAlign.ToString()))
                paragraphProperties.Justification = new Justification() { Val = StyleConverter.GetJustification(textAlign) };

            // When the resolved alignment is Justify and TextJustify differs from the style, this
            // replaces the justification set just above with the one derived from TextJustify.
            if (changedOnly.Invoke(() => args.itemStyle.TextJustify != args.style.TextJustify.ToString()) && textAlign == TextAlignJustify)
                paragraphProperties.Justification = new Justification() { Val = StyleConverter.GetJustification(args.itemStyle.TextJustify) };

            // Passing true lets the text indent apply, but only when a document map with numbering
            // is available.
            ApplyIndentation(item, args.itemStyle, reportItemHasCustomStyle, true, paragraphProperties);

            if (changedOnly.Invoke(() => (ExpressionInfo)args.itemStyle.WrapMode != args.style.WrapMode) && args.itemStyle.WrapMode == WrapMode.NoWrap.ToString())
                paragraphProperties.WordWrap = new WordWrap { Val = false };

            // With positive line spacing, the line height is exact and equals font size plus line
            // spacing; for example, 10pt text with 2pt spacing gives an exact 12pt line. Before
            // and After start at "0", and the padding below may replace them.
            paragraphProperties.SpacingBetweenLines = args.itemStyle.LineSpacing.ToPoints() <= 0
                ? new SpacingBetweenLines { After = "0", Before = "0" }
                : new SpacingBetweenLines { After = "0", Before = "0", Line = (args.itemStyle.FontSize + args.itemStyle.LineSpacing).ToDocxTwips(), LineRule = new EnumValue<LineSpacingRuleValues>(LineSpacingRuleValues.Exact) };

            ApplyBorders(reportItemHasCustomStyle, args.itemStyle, args.style, paragraphProperties, changedOnly);

            // Top padding becomes spacing before only when there is no top border; with a border,
            // ApplyBorders passes the padding as the border's space instead.
            if (!StyleExtensions2.HasTopBorder(args.itemStyle) && args.itemStyle.PaddingTop > Length.Zero)
                paragraphProperties.SpacingBetweenLines.Before = args.itemStyle.PaddingTop.ToDocxTwips();

            if (!StyleExtensions2.HasBottomBorder(args.itemStyle) && args.itemStyle.PaddingBottom > Length.Zero)
                paragraphProperties.SpacingBetweenLines.After = args.itemStyle.PaddingBottom.ToDocxTwips();

            return paragraphProperties;
        }

        /// <summary>
        /// Computes left and right indentation in twips from text indent, border widths, padding
        /// and the item's position within its parent. For example, with a parent width of 6000,
        /// Left 1000 and Width 4000, the right indent gains 6000 − 1000 − 4000 = 1000 plus the side
        /// border width.
        /// </summary>
        internal static void ApplyIndentation(ItemWrapper item, IStyle style, bool reportItemHasStyleName, bool useTextIndent, ParagraphProperties paragraphProperties)
        {
            // Floors used only when the matching border exists; they raise a positive indent and
            // never create one by themselves.
            var minLeftIndent = StyleExtensions2.HasLeftBorder(style) ? 55f : 0f;
            var minRightIndent = StyleExtensions2.HasRightBorder(style) ? 80f : 0f;
            var documentMap = ((System.IServiceProvider)item.ReportItem).GetService(typeof(DocumentMap)) as DocumentMap;
            // Text indent is counted only when the caller asks for it and the document map
            // numbering style is not None; otherwise the left indent starts at zero.
            var leftIndent = useTextIndent && documentMap != null && documentMap.NumberingStyle != NumberingStyle.None ? style.TextIndent.ToTwips() : 0f;
            var rightIndent = 0f;

            if (StyleExtensions2.HasLeftBorder(style))
                leftIndent += StyleExtensions2.GetLeftBorderWidth(style).ToTwips();

            if (StyleExtensions2.HasRightBorder(style))
                rightIndent += StyleExtensions2.GetRightBorderWidth(style).ToTwips();

            if (!LengthExtensions.IsZeroOrEmpty(style.PaddingRight))
                rightIndent += style.PaddingRight.ToTwips() + minLeftIndent;

            if (!LengthExtensions.IsZeroOrEmpty(style.PaddingLeft))
                leftIndent += style.PaddingLeft.ToTwips() + minLeftIndent;

            // Only items with a parent are offset by their horizontal position and by the parent's
            // remaining width on the right.
            if (item.Parent != null)
            {
                leftIndent += item.Left.ToTwips();
                rightIndent += item.Parent.Width.ToTwips() - item.Left.ToTwips() - item.Width.ToTwips() + StyleExtensions2.GetActualSideBorderWidth(style).ToTwips();
            }

            // Zero or negative results are left as they are; only positive values are raised to
            // the floor.
            if (leftIndent > 0f)
                leftIndent = Math.Max(leftIndent, minLeftIndent);

            if (rightIndent > 0f)
                rightIndent = Math.Max(rightIndent, minRightIndent);

            // With a style name, the indentation is written even when both sides are 0, so it
            // overrides any indentation from the named style. Values are truncated to whole twips.
            if (reportItemHasStyleName || leftIndent > 0f || rightIndent > 0f)
                paragraphProperties.Indentation = new Indentation
                {
                    Left = ((int)leftIndent).ToString(CultureInfo.InvariantCulture),
                    Right = ((int)rightIndent).ToString(CultureInfo.InvariantCulture)
                };
        }

        /// <summary>
        /// Adds one border per side whose color, style or width differs from the named style, when
        /// there is a style name or the item actually has that border. Each side's padding is
        /// passed along as that border's space.
        /// </summary>
        private static void ApplyBorders(bool reportItemHasStyleName, IStyle itemStyle, Style style, ParagraphProperties paragraphProperties, Func<Func<bool>, bool> changedOnly)
        {
            var args = new { itemStyle, style };

            var list = new List<OpenXmlElement>(4);
            if (changedOnly.Invoke(() => args.itemStyle.BottomBorderColor != args.style.BottomBorder.Color.ToString()
                                      || args.itemStyle.BottomBorderStyle != args.style.BottomBorder.Style.ToString()
                                      || args.itemStyle.BottomBorderWidth != args.style.BottomBorder.Width.ToString()))
            {
                if (reportItemHasStyleName || StyleExtensions2.HasBottomBorder(args.itemStyle))
                    list.Add(StyleConverter.InitBorder<BottomBorder>(StyleExtensions2.GetBottomBorderStyle(args.itemStyle), StyleExtensions2.GetBottomBorderColor(args.itemStyle), StyleExtensions2.GetBottomBorderWidth(args.itemStyle), args.itemStyle.PaddingBottom));
            }

            if (changedOnly.Invoke(() => args.itemStyle.LeftBorderColor != args.style.LeftBorder.Color.ToString()
                                      || args.itemStyle.LeftBorderStyle != args.style.LeftBorder.Style.ToString()
                                      || args.itemStyle.LeftBorderWidth != args.style.LeftBorder.Width.ToString()))
            {
                if (reportItemHasStyleName || StyleExtensions2.HasLeftBorder(args.itemStyle))
                    list.Add(StyleConverter.InitBorder<LeftBorder>(StyleExtensions2.GetLeftBorderStyle(args.itemStyle), StyleExtensions2.GetLeftBorderColor(args.itemStyle), StyleExtensions2.GetLeftBorderWidth(args.itemStyle), args.itemStyle.PaddingLeft));
            }

            if (changedOnly.Invoke(() => args.itemStyle.TopBorderColor != args.style.TopBorder.Color.ToString()
                                      || args.itemStyle.TopBorderStyle != args.style.TopBorder.Style.ToString()
                                      || args.itemStyle.TopBorderWidth != args.style.TopBorder.Width.ToString()))
            {
                if (reportItemHasStyleName || StyleExtensions2.HasTopBorder(args.itemStyle))
                    list.Add(StyleConverter.InitBorder<TopBorder>(StyleExtensions2.GetTopBorderStyle(args.itemStyle), StyleExtensions2.GetTopBorderColor(args.itemStyle), StyleExtensions2.GetTopBorderWidth(args.itemStyle), args.itemStyle.PaddingTop));
            }

            if (changedOnly.Invoke(() => args.itemStyle.RightBorderColor != args.style.RightBorder.Color.ToString()
                                      || args.itemStyle.RightBorderStyle != args.style.RightBorder.Style.ToString()
                                      || args.itemStyle.RightBorderWidth != args.style.RightBorder.Width.ToString()))
            {
                if (reportItemHasStyleName || StyleExtensions2.HasRightBorder(args.itemStyle))
                    list.Add(StyleConverter.InitBorder<RightBorder>(StyleExtensions2.GetRightBorderStyle(args.itemStyle), StyleExtensions2.GetRightBorderColor(args.itemStyle), StyleExtensions2.GetRightBorderWidth(args.itemStyle), args.itemStyle.PaddingRight));
            }

            // ParagraphBorders is only created when at least one side was added; this keeps the
            // null check in AddEmptyParagraphOnTopAndBottomForCompatibility meaningful.
            if (list.Count > 0)
                paragraphProperties.ParagraphBorders = new ParagraphBorders(list);
        }

        /// <summary>
        /// Builds character formatting. Run fonts are always written; every other property goes
        /// through changedOnly.
        /// </summary>
        private static RunProperties CreateRunProperties(IStyle itemStyle, Style reportStyle, Func<Func<bool>, bool> changedOnly, PageContext context)
        {
            var args = new { itemStyle, style = reportStyle };

            RunProperties runProperties = new RunProperties();

            // Font names are mapped through the context's resolver, so a PageContext is required
            // here.
            runProperties.RunFonts = FontResolver.CreateRunFonts(args.itemStyle.FontFamily, FontTypeHintValues.Default, context.FontNameResolver);

            if (changedOnly.Invoke(() => args.itemStyle.FontWeight != args.style.FontWeight.ToString()))
                runProperties.Bold = args.itemStyle.FontWeight == "Bold" ? new Bold() : null;

            if (changedOnly.Invoke(() => args.itemStyle.FontStyle != args.style.FontStyle.ToString()))
                runProperties.Italic = args.itemStyle.FontStyle == "Italic" ? new Italic() : null;

            if (changedOnly.Invoke(() => args.itemStyle.Color != args.style.Color.ToString()))
                runProperties.Color = new Color()
                {
                    Val = StyleConverter.HexColor(args.itemStyle.Color)
                };

            if (changedOnly.Invoke(() => args.itemStyle.FontSize != args.style.FontSize.ToString()))
            {
                // Word font sizes are in half-points, and the cast truncates: 10.5pt gives 21 and
                // 10.75pt also gives 21. An undefined size falls back to 20, which is 10pt.
                var sz = args.itemStyle.FontSize.IsUndefined ? 20 : (int)(args.itemStyle.FontSize.ToPoints() * 2);
                runProperties.FontSize = new FontSize { Val = sz.ToString(CultureInfo.InvariantCulture) };
            }
            if (changedOnly.Invoke(() => args.itemStyle.TextDecoration != args.style.TextDecoration.ToString()))
            {
                // Both properties are reset together, so switching from LineThrough to Underline
                // also removes the strike.
                runProperties.Underline = UnderlineFactory.GetUnderline(args.itemStyle.TextDecoration);
                runProperties.Strike = args.itemStyle.TextDecoration == "LineThrough" ? new Strike() : null;
            }

            if (changedOnly.Invoke(() => args.itemStyle.CharacterSpacing != args.style.CharacterSpacing.ToString()))
            {
                var twips = itemStyle.CharacterSpacing.ToTwipsInt();
                // Zero spacing removes the element instead of writing a zero value.
                runProperties.Spacing = (twips == 0) ? null : new Spacing { Val = twips };
            }

            return runProperties;
        }

        /// <summary>
        /// True only for boxed numeric types from short up, plus DateTime and TimeSpan. byte, sbyte
        /// and numeric strings return false.
        /// </summary>
        public static bool IsNumericOrDate(object value)
        {
            if (value == null)
                return false;
            return value is short
                || value is int
                || value is long
                || value is decimal
                || value is ushort
                || value is uint
                || value is ulong
                || value is float
                || value is double
                || value is DateTime
                || value is TimeSpan;
        }

        internal static string CreateHyperlinkInstruction(string hyperLink)
        {
            // Field code for an external link; the URL is placed in double quotes as given.
            return "HYPERLINK \"" + hyperLink + "\"";
        }

        internal static string CreateBookmarkInstruction(string bookmarkLink)
        {
            // The \l switch makes the HYPERLINK field point to a bookmark inside the document.
            return "HYPERLINK \\l \"" + bookmarkLink + "\"";
        }

        /// <summary>
        /// Wraps all existing content runs in a complex field: Begin and the instruction go before
        /// them, Separate comes between, so the runs form the field result, and End follows them. A
        /// null action or any other action type leaves the paragraph unchanged.
        /// </summary>
        private static void ApplyAction(IAction action, Paragraph p)
        {
            if (action != null)
            {
                string hyperlink = null;
                if (action.ActionType == ActionType.HyperLink)
                    hyperlink = CreateHyperlinkInstruction(action.HyperLink);
                if (action.ActionType == ActionType.BookmarkLink)
                    hyperlink = CreateBookmarkInstruction(action.BookmarkLink);
                if (action.ActionType == ActionType.BookmarkLink || action.ActionType == ActionType.HyperLink)
                {
                    Run run = new Run(new OpenXmlElement[] { new FieldChar() { FieldCharType = FieldCharValues.Begin } });
                    Run run1 = new Run(new OpenXmlElement[] { new FieldCode() { Space = SpaceProcessingModeValues.Preserve, Text = hyperlink } });
                    Run run2 = new Run(new OpenXmlElement[] { new FieldChar() { FieldCharType = FieldCharValues.Separate } });
                    Run run3 = new Run(new OpenXmlElement[] { new FieldChar() { FieldCharType = FieldCharValues.End } });
                    // The field begins before the first run. Each InsertBeforeSelf returns the
                    // inserted run, so the chain builds Begin, Code, Separate from the end
                    // backwards. This needs at least one content element in the paragraph, and
                    // AppendText always adds one.
                    p.ChildElements.First(e => !(e is ParagraphProperties)).InsertBeforeSelf(run2).InsertBeforeSelf(run1).InsertBeforeSelf(run);
                    // End is appended after the text runs; bookmarks are added later by Render,
                    // outside the field.
                    p.LastChild.InsertAfterSelf(run3);
                }
            }
        }

        /// <summary>
        /// Fills the paragraph with runs that all share the given run properties. At least one run
        /// is always added, which ApplyAction relies on.
        /// </summary>
        private static void AppendText(ITextItem textItem, Paragraph paragraph, RunProperties style)
        {
            var textBox = textItem as ITextBox;
            if (textBox != null && textBox.ValueExpression != null && IsDynamicPageNumber(textBox.ValueExpression))
            {
                AppendDynamicPageNumber(textBox, style, paragraph);
                return;
            }
            // A string Value is preferred; for a non-string Value, the content value is used
            // instead.
            var textboxText = textItem.Value as string ?? textItem.ContentValue;
            if (textboxText != null)
            {
                // Empty entries are dropped, so "a\n\nb" yields two parts separated by a single
                // break, and blank lines disappear.
                var textParts = textboxText.EscapeInvalidXmlChars().Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (textParts.Length == 0)
                    textParts = new[] { string.Empty };

                for (var i = 0; i < textParts.Length; i++)
                {
                    // Every part after the first begins with a line break, placed on that part's
                    // first run (index 0) so it appears once per line.
                    var requiredBreak = i > 0;
                    textParts[i].SplitOoxmlText(style, false).ForEach((j, run) =>
                    {
                        if (requiredBreak)
                        {
                            if (j == 0)
                                run.PrependChild(new Break());
                        }
                        paragraph.AppendChild(run);
                    });
                }
            }
            else
            {
                // A null text still gets an empty run, so the paragraph has content and carries
                // the run formatting.
                Run run = new Run(new OpenXmlElement[] {new Text()});
                run.RunProperties = style;
                paragraph.AppendChild(run);
            }
        }

        /// <summary>
        /// Returns the input unchanged unless it holds characters that XML does not allow. The
        /// builder is only created at the first such character, and the text before it is copied
        /// over. Valid surrogate pairs are kept as they are. Each invalid character is replaced by
        /// its XmlConvert.EncodeName form; for example, U+0001 becomes "_x0001_".
        /// </summary>
        private static string EscapeInvalidXmlChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            StringBuilder sb = null;
            for (int i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                if (XmlConvert.IsXmlChar(ch))
                {
                    sb?.Append(ch);
                }
                else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], ch))
                {
                    i++;
                    sb?.Append(ch).Append(text[i]);
                }
                else
                {
                    if (sb == null)
                    {
                        sb = new StringBuilder(text.Length);
                        sb.Append(text, 0, i);
                    }
                    sb.Append(XmlConvert.EncodeName(ch.ToString()));
                }
            }
            return sb != null ? sb.ToString() : text;
        }

        /// <summary>
        /// Splits the expression into the same parts as IsDynamicPageNumber. For example, ="Page "
        /// &amp; Globals!PageNumber gives the literal part "Page  " and " Globals!PageNumber".
        /// Literal parts become runs that keep their spaces, and page parts become fields.
        /// </summary>
        private static void AppendDynamicPageNumber(ITextBox textBox, RunProperties style, Paragraph paragraph)
        {
            string[] expressions = textBox.ValueExpression.Trim('=').Replace("\"", "").Split('&');
            foreach (var expr in expressions)
            {
                if (IsPageExpressionPart(expr))
                {
                    // When the expression has several parts, the field's cached result is "?",
                    // because the evaluated Value covers the whole expression; a single-part
                    // expression shows that evaluated Value until Word updates the field.
                    paragraph.AppendChild(CreatePageField(expressions.Length > 1 ? "?" : ((ITextItem)textBox).Value.ToString(), expr.Trim(), style));
                }
                else
                {
                    expr.SplitOoxmlText(style, true).ForEach(
                        r => paragraph.AppendChild(r));
                }
            }
        }

        /// <summary>
        /// Strips '=' from both ends, removes every double quote, and splits on '&amp;'. The
        /// expression counts as dynamic when any part ends with PageNumber or TotalPages.
        /// </summary>
        private static bool IsDynamicPageNumber(string executionTimeValue)
        {
            var expression = executionTimeValue.Trim('=').Replace("\"", "").Split('&');
            return expression.Any(IsPageExpressionPart);
        }

        private static bool IsPageExpressionPart(string expressionPart)
        {
            // Matching is by suffix only, after trimming whitespace.
            var trimmed = expressionPart.Trim();
            return trimmed.EndsWith("PageNumber") || trimmed.EndsWith("TotalPages");
        }

        /// <summary>
        /// Callers only pass parts that passed IsPageExpressionPart, so either the PageNumber or
        /// the TotalPages branch applies and the throw is not reached from them.
        /// </summary>
        private static OpenXmlElement CreatePageField(string value, string expr, RunProperties style)
        {
            if (expr.EndsWith("PageNumber"))
                return CreatePageNumberField(value, style, PageNumberInstruction);
            if (expr.EndsWith("TotalPages"))
                return CreateTotalPagesField(style);

            throw new ArgumentException(string.Format("Expression of type {0} is not supported.", expr));
        }

        private static SimpleField CreatePageNumberField(string value, RunProperties style, string instruction)
        {
            // A simple field whose runs from the value serve as the shown result until Word
            // recalculates the field.
            return new SimpleField(value.SplitOoxmlText(style, false).Cast<OpenXmlElement>().ToArray())
            {
                //example " PAGE   \* MERGEFORMAT "
                Instruction = instruction
            };
        }

        /// <summary>
        /// Builds the total-pages value as an "=" formula field made of nested fields: NUMPAGES +
        /// PAGEREF − 1. The PAGEREF operand names a fixed bookmark. All field characters and codes
        /// share one run, and the result stays empty until Word updates the fields.
        /// </summary>
        private static OpenXmlElement CreateTotalPagesField(RunProperties style)
        {
            return new Run(
                new OpenXmlElement[]
                {
                    new FieldChar {FieldCharType = FieldCharValues.Begin},
                    new FieldCode { Space = SpaceProcessingModeValues.Preserve, Text = " = "},
                    new FieldChar {FieldCharType = FieldCharValues.Begin},
                    new FieldCode { Text = "NUMPAGES"},
                    new FieldChar {FieldCharType = FieldCharValues.End},
                    new FieldCode { Space = SpaceProcessingModeValues.Preserve, Text = " + "},
                    new FieldChar {FieldCharType = FieldCharValues.Begin},
                    new FieldCode { Text = "PAGEREF A4077B1411954AA08F418DC4532AB007"},
                    new FieldChar {FieldCharType = FieldCharValues.Separate},
                    new FieldChar {FieldCharType = FieldCharValues.End},
                    new FieldCode { Space = SpaceProcessingModeValues.Preserve, Text = " - 1"},
                    new FieldChar {FieldCharType = FieldCharValues.Separate},
                    new FieldChar {FieldCharType = FieldCharValues.End}
                })
            {
                // Cloned because the same run properties object may already be attached to other
                // runs, and an element can have only one parent.
                RunProperties = (RunProperties)style.Clone()
            };
        }
    }
}
