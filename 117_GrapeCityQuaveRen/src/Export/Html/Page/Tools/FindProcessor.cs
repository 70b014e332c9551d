/*
 * Searches the rendered text of report items across a range of pages and writes each hit as an
 * HTML link. FindString walks the chosen pages and hands each page's header, body and footer to
 * SearchLayoutArea, which recurses through child areas. For each area whose content range has an
 * owning report item, AreaContainsString renders that item's text and matches it with a regex from
 * GenerateRegexPattern. On a hit it returns the HTML-encoded text with the match wrapped in a
 * span. One counter, passed by reference through every call, numbers the links in the order they
 * are written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Page.Tools
{
    static internal class FindProcessor
    {
        static public void FindString(ILayoutTree layoutTree, SearchSettings searchSettings, XhtmlTextWriter writer)
        {
            if (layoutTree == null)
                return;

            // An empty search string writes nothing at all.
            if (searchSettings.FindString.Length == 0)
                return;

            if (writer == null)
                return;

            // Passed by reference through every page and area, so link ids run FindMatch_0,
            // FindMatch_1 and so on without repeats across the whole search.
            int _count = 0;

            int startPage = searchSettings.StartFind;
            // EndFind of -1 means search through the last page.
            int endPage = searchSettings.EndFind == -1 ? layoutTree.PageCount : searchSettings.EndFind;

            // One-based page number; both range ends are inclusive. With StartFind 2 and EndFind
            // 3, indices 1 and 2 are searched and the loop stops at the fourth page.
            int pageCount = 0;
            for (int i = 0; i < layoutTree.PageCount; i++)
            {
                ILayoutPage page = layoutTree[i];
                pageCount++;
                if (pageCount > endPage)
                    break;
                    
                if (pageCount >= startPage)
                {
                    if (page.Header != null)
                        SearchLayoutArea(page.Header, searchSettings.FindString, searchSettings.MatchCase, searchSettings.MatchWholeWord, searchSettings.MatchExact, writer, ref _count);
                    if (page.BodyArea != null)
                        SearchLayoutArea(page.BodyArea, searchSettings.FindString, searchSettings.MatchCase, searchSettings.MatchWholeWord, searchSettings.MatchExact, writer, ref _count);
                    if (page.Footer != null)
                        SearchLayoutArea(page.Footer, searchSettings.FindString, searchSettings.MatchCase, searchSettings.MatchWholeWord, searchSettings.MatchExact, writer, ref _count);
                }
            }
        }

        /// <summary>
        /// Writes at most one link for this area's own content, then searches the children
        /// depth-first with the same counter.
        /// </summary>
        static private void SearchLayoutArea(ILayoutArea area, string searchString, bool isCaseSensitive, bool findWholeWord, bool matchExact, XhtmlTextWriter xmlWriter, ref int _count)
        {
            // An area with neither content nor children has nothing to search.
            if (area == null || area.ContentRange == null && area.Children == null)
                return;

            IReportItem ro = null;
            if (area.ContentRange != null)
                ro = area.ContentRange.Owner;

            if (ro != null)
            {
                if (matchExact)
                {
                    string stringToRender;
                    if (AreaContainsString(area, searchString, isCaseSensitive, findWholeWord, out stringToRender))
                    {
                        xmlWriter.RenderBeginTag("a");
                        xmlWriter.AddAttribute("href", "#FindTarget");
                        xmlWriter.AddAttribute("class", "FindResultLink");
                        xmlWriter.AddAttribute("id", "FindMatch_" + _count);
                        xmlWriter.Write(stringToRender);
                        xmlWriter.RenderEndTag();
                        xmlWriter.RenderBeginTag("br");
                        xmlWriter.RenderEndTag();
                        _count++;
                    }
                }
                else
                {
                    // Without exact matching, each space-separated word of the query is tried on
                    // its own.
                    IList<string> words = StringToWordList(searchString);

                    foreach (string word in words)
                    {
                        string stringToRender;
                        if (AreaContainsString(area, word, isCaseSensitive, findWholeWord, out stringToRender))
                        {
                            xmlWriter.RenderBeginTag("a");
                            xmlWriter.AddAttribute("href", "#FindTarget");
                            xmlWriter.AddAttribute("class", "FindResultLink");
                            xmlWriter.AddAttribute("id", "FindMatch_" + _count);
                            xmlWriter.Write(stringToRender);
                            xmlWriter.RenderEndTag();
                            xmlWriter.RenderBeginTag("br");
                            xmlWriter.RenderEndTag();
                            _count++;
                            // Stops after the first word that matches, so an area yields one link
                            // even when several words occur. Query order decides which word gets
                            // highlighted.
                            break;
                        }
                    }
                }
            }

            // Children are searched after the area's own content, so a parent's link comes before
            // its children's links.
            if (area.Children != null)
            {
                foreach (ILayoutArea item in area.Children)
                {
                    SearchLayoutArea(item, searchString, isCaseSensitive, findWholeWord, matchExact, xmlWriter, ref _count);
                }
            }
        }

        /// <summary>
        /// Needs a non-null ContentRange; SearchLayoutArea only calls it when the range has an
        /// owner.
        /// </summary>
        static private bool AreaContainsString(ILayoutArea area, string searchString, bool isCaseSensitive, bool findWholeWord, out string value)
        {
            value = string.Empty;

            IReportItem ro = area.ContentRange.Owner;
            // Items without a text renderer never match.
            ITextRenderer textRenderer = RenderersFactory.Instance.GetRenderer<ITextRenderer>(ro);

            if (textRenderer != null)
            {
                StringWriter writer = new StringWriter();
                textRenderer.Render(writer, ro, null as IBookmarkService);
                string txt = writer.ToString();

                // On success, searchString now holds the text exactly as it appears in the
                // rendered output.
                if (SearchStringInText(ref searchString, txt, isCaseSensitive, findWholeWord))
                {
                    string str = XhtmlTextWriter.HtmlEncode(searchString);
                    txt = XhtmlTextWriter.HtmlEncode(txt);
                    // Both strings are encoded before replacing so the search text lines up with
                    // the encoded text. Replace is case-sensitive. A case-insensitive search for
                    // "abc" in "ABC abc" sets searchString to "ABC", so only "ABC" gets wrapped.
                    txt = txt.Replace(str, "<span class='FindSearchMatch'>" + str + "</span>");
                    value = txt;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Splits only on space characters and drops empty pieces. Tabs and other whitespace stay
        /// inside words.
        /// </summary>
        static private IList<string> StringToWordList(string text)
        {
            List<string> ret = new List<string>();

            text = text.Trim();
            if (text.Length == 0)
                return ret;

            int pos = 0;

            while (true)
            {
                // Searching from pos + 1 skips the separator the last piece ended on. For "foo
                // bar" this yields "foo", then a single space that trims to nothing, then "bar"
                // from the tail.
                int nextPos = text.IndexOf(" ", pos + 1);

                if (nextPos == -1)
                    break;

                string word = text.Substring(pos, nextPos - pos).Trim();
                if (word.Length > 0)
                    ret.Add(word);

                pos = nextPos;
            }

            string lastWord = text.Substring(pos).Trim();
            if (lastWord.Length > 0)
                ret.Add(lastWord);

            return ret;
        }

        static private bool SearchStringInText(ref string searchString, string text, bool isCaseSensitive, bool findWholeWord)
        {
            RegexOptions regexOptions = isCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;

            // Case sensitivity is handled by the regex option, not by the pattern.
            Regex regex = new Regex(GenerateRegexPattern(searchString, findWholeWord), regexOptions);

            // Only the first match counts; it supplies the document's spelling for highlighting.
            Match match = regex.Match(text);

            if (match.Success)
            {
                string strInDoc = match.Groups["MatchedString"].Value;
                if (!string.IsNullOrEmpty(strInDoc))
                    searchString = strInDoc;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps each escaped character in its own character class, so "a.b" becomes
        /// "(?&lt;MatchedString&gt;[a][\.][b])" and the dot matches only a literal dot.
        /// </summary>
        static private string GenerateRegexPattern(string searchString, bool findWholeWord)
        {
            StringBuilder pattern = new StringBuilder("");
            pattern.Append("(?<MatchedString>");

            foreach (char item in searchString)
            {
                pattern.Append("[");
                pattern.Append(Regex.Escape(item.ToString()));
                pattern.Append("]");
            }

            if (findWholeWord)
            {
                // The leading \b goes before the group and the trailing one inside it. Both are
                // zero-width, so the captured text is the same either way.
                pattern.Insert(0, "\\b");
                pattern.Append("\\b");
            }

            pattern.Append(")");
            return pattern.ToString();
        }
    }
}
