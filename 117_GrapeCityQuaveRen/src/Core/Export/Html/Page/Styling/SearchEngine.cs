/*
 * Searches the text of a laid-out report's pages for a query and writes each hit to HTML as a link
 * with the match highlighted. FindString walks the pages in the requested range and hands each
 * header, body and footer to SearchInArea, which recurses through child areas depth-first.
 * IsTextMatched renders an area's owning report item to text and tests it with IsStringMatched,
 * using a regex built by GetRegexFromString. SplitSearchStringForWords breaks the query into words
 * when exact matching is off. A counter passed by reference through every call numbers the emitted
 * links across the whole document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal static class SearchEngine
    {
        public static void FindString(ILayoutTree layoutTree, SearchSettings searchSettings, HtmlWriter writer)
        {
            if (layoutTree == null)
            {
                return;
            }

            if (searchSettings.FindString.Length == 0)
            {
                return;
            }

            if (writer == null)
            {
                return;
            }

            // Running count of emitted links, shared by reference with SearchInArea so that ids
            // stay unique across pages and areas (FindMatch_0, FindMatch_1, ...).
            int findNumber = 0;

            //if user had added page range
            int startFind = searchSettings.StartFind;
            // An EndFind of -1 means search to the last page; otherwise both bounds are 1-based
            // page numbers, compared against counter.
            int endFind = searchSettings.EndFind == -1 ? layoutTree.PageCount : searchSettings.EndFind;

            int counter = 0;

            for (int i = 0; i < layoutTree.PageCount; i++)
            {
                ILayoutPage page = layoutTree[i];

                // counter is the 1-based number of page i. For example, with StartFind 2 and
                // EndFind 3, pages at indexes 1 and 2 are searched, and the loop returns when
                // counter reaches 4.
                counter++;

                if (counter > endFind)
                {
                    return;
                }

                if (counter >= startFind)
                {
                    //Find results in the page header
                    if (page.Header != null)
                    {
                        SearchInArea(page.Header, searchSettings.FindString, searchSettings.MatchCase, searchSettings.MatchWholeWord, searchSettings.MatchExact,
                            writer, ref findNumber);
                    }

                    //Find results in the page contents
                    if (page.BodyArea != null)
                    {
                        SearchInArea(page.BodyArea, searchSettings.FindString, searchSettings.MatchCase, searchSettings.MatchWholeWord, searchSettings.MatchExact,
                            writer, ref findNumber);
                    }

                    //Find results in the page footer
                    if (page.Footer != null)
                    {
                        SearchInArea(page.Footer, searchSettings.FindString, searchSettings.MatchCase, searchSettings.MatchWholeWord, searchSettings.MatchExact,
                            writer, ref findNumber);
                    }
                }
            }
        }

        private static void SearchInArea(ILayoutArea area, string searchString, bool matchCase, bool matchWholeWord, bool matchExact,
            HtmlWriter writer, ref int findNumber)
        {
            // An area with neither its own content nor children has nothing to search.
            if (area == null || area.ContentRange == null && area.Children == null)
            {
                return;
            }

            IReportItem reportItem = null;

            if (area.ContentRange != null)
            {
                reportItem = area.ContentRange.Owner;
            }

            if (reportItem != null)
            {
                string foundText;

                // In exact mode the whole query must appear in the text; otherwise any single word
                // of it is enough.
                if (matchExact)
                {
                    if (IsTextMatched(area, searchString, matchCase, matchWholeWord, out foundText))
                    {
                        //add link to find
                        writer.StartElement("a");
                        // Every link points to the same fragment, and the numbered id is what
                        // tells the links apart.
                        writer.AddAttribute("href", "#FindTarget");
                        writer.AddAttribute("class", "FindResultLink");
                        writer.AddAttribute("id", "FindMatch_" + findNumber);
                        // foundText is already HTML-encoded and carries the highlight span, so it
                        // is written raw rather than encoded again.
                        writer.WriteRawContent(foundText);
                        writer.EndElement();

                        writer.StartElement("br");
                        writer.EndElement();

                        findNumber++;
                    }
                }
                else
                {
                    List<string> searchStrings = SplitSearchStringForWords(searchString);

                    foreach (var searchStringPart in searchStrings)
                    {
                        if (IsTextMatched(area, searchStringPart, matchCase, matchWholeWord, out foundText))
                        {
                            //add link to find
                            writer.StartElement("a");
                            writer.AddAttribute("href", "#FindTarget");
                            writer.AddAttribute("class", "FindResultLink");
                            writer.AddAttribute("id", "FindMatch_" + findNumber);
                            writer.WriteRawContent(foundText);
                            writer.EndElement();

                            writer.StartElement("br");
                            writer.EndElement();

                            findNumber++;
                            // Only the first matching word produces a link, so each area yields at
                            // most one result in either mode.
                            break;
                        }
                    }
                }
            }

            if (area.Children == null)
            {
                return;
            }

            // Children are searched after the area's own content, giving document order within the
            // area.
            foreach (ILayoutArea layoutElement in area.Children)
            {
                SearchInArea(layoutElement, searchString, matchCase, matchWholeWord, matchExact,
                    writer, ref findNumber);
            }
        }

        private static bool IsTextMatched(ILayoutArea area, string string2find, bool matchCase, bool matchWholeWord, out string foundText)
        {
            foundText = string.Empty;
            
            IReportItem reportItem = area.ContentRange.Owner;

            // The report item is turned into plain text by its text renderer; items with no such
            // renderer never match.
            ITextRenderer textRenderer = RenderersFactory.Instance.GetRenderer<ITextRenderer>(reportItem);

            if (textRenderer != null)
            {
                StringWriter sw = new StringWriter();

                textRenderer.Render(sw, reportItem, null);

                var strReportItem = sw.ToString();

                // string2find is replaced with the text the regex actually matched. When case is
                // ignored, this gives the exact casing found in the text, which the case-sensitive
                // Replace below needs in order to find it.
                if (IsStringMatched(ref string2find, strReportItem, matchCase, matchWholeWord))
                {
                    //in all texts in html must be encoded 
                    var encodedString2Find = HtmlWriter.HtmlEncode(string2find);

                    strReportItem = HtmlWriter.HtmlEncode(strReportItem);

                    //string with searched string in span element with highlight 
                    string searchedText = strReportItem.Replace(encodedString2Find, "<span class='FindSearchMatch'>" + encodedString2Find + "</span>");
                    
                    foundText = searchedText;
                    return true;
                }
            }

            return false;
        }

        private static List<string> SplitSearchStringForWords(string searchString)
        {
            List<string> searchStrings = new List<string>();

            // The query is trimmed so leading or trailing spaces give no empty words; an all-space
            // query returns an empty list.
            searchString = searchString.Trim();
            if (searchString.Length == 0)
            {
                return searchStrings;
            }

            int startIndex = 0;

            while (true)
            {
                // Searching from startIndex + 1 skips the space the previous piece ended on. Trace
                // for "ab cd ef": spaces are found at 2 and then 5, giving "ab" and "cd" (trimmed
                // from " cd"), and the tail " ef" becomes "ef".
                int foundSpaceIndex = searchString.IndexOf(" ", startIndex + 1);

                if (foundSpaceIndex == -1)
                {
                    break;
                }

                string piece = searchString.Substring(startIndex, foundSpaceIndex - startIndex).Trim();

                // Runs of spaces produce pieces that trim to empty; these are skipped. For "a  b",
                // the piece between the two spaces is dropped.
                if (piece.Length > 0)
                {
                    searchStrings.Add(piece);
                }

                startIndex = foundSpaceIndex;
            }

            // The text after the last space, or the whole query when it has no space, becomes the
            // final word.
            searchStrings.Add(searchString.Substring(startIndex).Trim());

            return searchStrings;
        }

        private static bool IsStringMatched(ref string searchString, string inputString, bool matchCase, bool matchWholeWord)
        {
            //matchCase true = mean RegexOptions.None

            RegexOptions regexOption = matchCase ? RegexOptions.None : RegexOptions.IgnoreCase;

            Regex regex = new Regex(GetRegexFromString(searchString, matchWholeWord), regexOption);

            Match match = regex.Match(inputString);

            if (match.Success)
            {
                // The named group holds the matched text with its real casing, which
                // IsStringMatched passes back to the caller through the ref parameter.
                string matchedString = match.Groups["MatchedString"].Value;

                if (!string.IsNullOrEmpty(matchedString))
                {
                    searchString = matchedString;
                }

                return true;
            }

            return false;
        }

        private static string GetRegexFromString(string strSource, bool matchWholeWord)
        {
            StringBuilder sbDest = new StringBuilder("");

            //regexp
            sbDest.Append("(?<MatchedString>");

            // Each character is escaped and wrapped in its own character class, so regex
            // metacharacters are matched literally. For example, "a.b" becomes
            // (?<MatchedString>[a][\.][b]).
            foreach (char s in strSource)
            {
                sbDest.Append("[");
                sbDest.Append(Regex.Escape(s.ToString()));
                sbDest.Append("]");
            }

            //add only match whole words
            if (matchWholeWord)
            {
                // With whole-word matching, one word boundary is put before the group and one
                // inside it after the last character, giving \b(?<MatchedString>[a][\.][b]\b).
                sbDest.Insert(0, "\\b");
                sbDest.Append("\\b");
            }

            sbDest.Append(")");

            return sbDest.ToString();
        }
    }
}
