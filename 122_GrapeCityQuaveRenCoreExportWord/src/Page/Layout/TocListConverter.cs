/*
 * Turns a table-of-contents report item into Word content. CreateLayout wraps the item in a
 * one-cell layout table, and Render expects that wrapper back and emits a Word TOC field whose
 * cached result is one hyperlinked paragraph per entry. Render opens the field in the first
 * paragraph and places each entry's text, plus a PAGEREF page-number field, in its own paragraph.
 * It closes the field in whichever paragraph comes last. An entry's level picks both its TOC
 * paragraph style name and the level style that supplies tabs, indentation and spacing.
 */
namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Wordprocessing;
    using GrapeCity.QuaveRen.PageReportModel;

    internal static class TocListConverter
    {
        internal static LayoutTable CreateLayout(ITocList tocList)
        {
            ItemWrapper item = new ItemWrapper(tocList);
            var context = LayoutTable.OneCell(tocList, tocList.Left, tocList.Top, tocList.Width, tocList.Height);
            context.Style = tocList.Style;
            // The cell holds the ItemWrapper so that Render can cast the layout item back and
            // reach the ITocList.
            context[0, 0].Item = item;
            context.Left = tocList.Left;
            context.Bookmark = tocList.Bookmark;
            context.PageBreakBefore = tocList.PageBreakAtStart;
            context.PageBreakAfter = tocList.PageBreakAtEnd;
            context.IgnoreHeight = true;
            return context;
        }

        public static List<OpenXmlElement> Render(LayoutItem2 item, PageContext context)
        {
            IReportItem reportItem = ((ItemWrapper)item).ReportItem;
            if (!(reportItem is ITocList toc))
                throw new ArgumentException("ReportItem is not an ITocList");
            // A MaxLevel of 0 falls back to 9, so the \o switch reads "1-9"; a MaxLevel of 3 gives
            // "1-3".
            var level = reportItem.Style.MaxLevel != 0 ? reportItem.Style.MaxLevel : 9;
            // This tab stop comes from the first level's style, whatever the first entry's level
            // is, while later paragraphs take their tab stop from their own entry's level.
            Paragraph mainParagraph = new Paragraph {
                ParagraphProperties = new ParagraphProperties {
                    Tabs = new Tabs(StyleConverter.GetTabStop(toc.Levels[0].Style, reportItem.Width))

                }
            };
            // The field's Begin and Separate marks go here and its End mark is added after the
            // loop, so every entry paragraph in between forms the field's displayed result until
            // Word updates the field.
            mainParagraph.AppendChild(new Run(new FieldChar { FieldCharType = FieldCharValues.Begin, Dirty = false }));
            mainParagraph.AppendChild(new Run(new FieldCode { Space = SpaceProcessingModeValues.Default, Text = $" TOC \\o \"1-{level}\" \\h \\z \\u " }));
            mainParagraph.AppendChild(new Run(new FieldChar { FieldCharType = FieldCharValues.Separate }));
            List<OpenXmlElement> toReturn = new List<OpenXmlElement>();
            // With no entries, the main paragraph ends up holding only Begin, the code, Separate
            // and End.
            if (toc.Contents.SelectMany(j => j.ReportItems).Any())
            {
                // Each entry is later cast to ITocItem as well, so entries are expected to be text
                // boxes that also implement ITocItem.
                var tocitems = toc.Contents.SelectMany(j => j.ReportItems).Select(j => j as ITextBox).ToList();
                var firstItem = tocitems[0];
                var lastElementStyles = GetStyleFromToc(toc, firstItem);
                int levelFirstItem = ((ITocItem)firstItem).Level;
                var firstElement = GetHyperLink(tocitems[0]);
                // The first entry shares the main paragraph with the field start instead of
                // getting a paragraph of its own.
                mainParagraph.ParagraphProperties.ParagraphStyleId = new ParagraphStyleId { Val = GetTocStyleName(levelFirstItem, toc.Levels.Count) };
                SetParagraphProperties(mainParagraph.ParagraphProperties, (ItemWrapper)item, lastElementStyles);
                mainParagraph.AppendChild(firstElement);
                for (int j = 1; j < tocitems.Count; j++)
                {
                    firstItem = tocitems[j];
                    lastElementStyles = GetStyleFromToc(toc, firstItem);
                    levelFirstItem = ((ITocItem)firstItem).Level;
                    var hyperlink = GetHyperLink(firstItem);
                    Paragraph paragraph;
                    toReturn.Add(paragraph = new Paragraph(
                        new ParagraphProperties(new Tabs(StyleConverter.GetTabStop(lastElementStyles, reportItem.Width))) { ParagraphStyleId = new ParagraphStyleId { Val = GetTocStyleName(levelFirstItem, toc.Levels.Count) }},
                        hyperlink));
                    SetParagraphProperties(paragraph.ParagraphProperties, (ItemWrapper)item, lastElementStyles);
                }
            }

            var run = new Run(new FieldChar { FieldCharType = FieldCharValues.End });
            // The End mark goes into the last emitted paragraph so that the field spans all
            // entries.
            if (toReturn.Count > 0)
                toReturn.Last().AppendChild(run);
            else
                mainParagraph.AppendChild(run);
            List<OpenXmlElement> toReturnList = new List<OpenXmlElement> {mainParagraph};
            toReturnList.AddRange(toReturn);
            return toReturnList;
        }

        private static void SetParagraphProperties(ParagraphProperties properties, ItemWrapper item, IStyle style)
        {
            ParagraphRenderer.ApplyIndentation(item, style, false, false, properties);
            // Top and bottom padding become the spacing before and after the paragraph, converted
            // to twips.
            if (style.PaddingTop > Length.Zero)
                properties.SpacingBetweenLines = new SpacingBetweenLines { Before = LengthExtensions.ToDocxTwips(style.PaddingTop) };
            if (style.PaddingBottom > Length.Zero)
            {
                // The PaddingTop branch may already have created the spacing element, so it is
                // reused rather than replaced.
                if (properties.SpacingBetweenLines == null)
                    properties.SpacingBetweenLines = new SpacingBetweenLines();
                properties.SpacingBetweenLines.After = LengthExtensions.ToDocxTwips(style.PaddingBottom);
            }
        }

        private static IStyle GetStyleFromToc(ITocList tocList, ITextBox textBox)
        {
            int level = ((ITocItem)textBox).Level;
            // Levels are 1-based and levels beyond the defined list reuse the last one: with 3
            // levels, level 2 uses index 1 and level 5 uses index 2.
            int index = level > tocList.Levels.Count ? tocList.Levels.Count - 1 : level - 1;
            var lastElementStyles = tocList.Levels[index].Style;
            return lastElementStyles;
        }

        private static OpenXmlElement GetHyperLink(ITextBox textBox)
        {
            // The entry's Value is cast directly to string for the visible text.
            var text1 = new Run(new Text {Text = (string) textBox.Value});
            var hyperlink = new Hyperlink(text1) {
                History = true, 
                Anchor = textBox.Action.BookmarkLink
            };
            if (!((ITocItem)textBox).IsLicenceBanner)
            {
                // Normal entries get a tab, then a PAGEREF field to the same bookmark whose cached
                // result is "?" until Word recalculates page numbers.
                hyperlink.Append(
                    new Run(new TabChar()),
                    new Run(new FieldChar {FieldCharType = FieldCharValues.Begin}),
                    new Run(new FieldCode {Space = SpaceProcessingModeValues.Preserve, Text = $" PAGEREF {textBox.Action.BookmarkLink} \\h "}),
                    new Run(),
                    new Run(new FieldChar { FieldCharType = FieldCharValues.Separate }),
                    new Run(new Text { Text = "?" }),
                    new Run(new FieldChar { FieldCharType = FieldCharValues.End })
                );
            }
            else
            {
                // Licence banner entries get no page number; instead their text run is coloured
                // red.
                var run = hyperlink.ChildElements.First<Run>();
                run.RunProperties = new RunProperties { Color = new Color { Val = "FF0000" }};
            }

            return hyperlink;
        }

        /// <summary>
        /// The style name caps the level at the number of defined levels: level 4 with 3 levels
        /// gives "TOC3", and level 2 gives "TOC2".
        /// </summary>
        private static string GetTocStyleName(int diff, int j)
        {
            if (diff <= j)
                return "TOC" + diff;
            return "TOC" + j;
        }
     }
}
