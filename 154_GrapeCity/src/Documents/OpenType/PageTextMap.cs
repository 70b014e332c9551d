/*
 * Holds the text recognized on one PDF page: the full extracted string plus nested lists of lines,
 * paragraphs, runs, run fragments and characters that point back into ranges of that string.
 * Queries convert between string offsets, line and character positions, and page coordinates, and
 * they build multi-line fragments with their text. Recognize and RecognizeWithOperators build a
 * map and can keep the page's operator list, which ReplaceText and DeleteText require. After a
 * successful edit the map is marked invalid, and from then on every method that calls CheckValid
 * throws.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Common;
using System.Numerics;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Recognition;
using System.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
namespace GrapeCity.Documents.OpenType
{

    /// <summary>
    /// A list of recognized lines in page order, exposed through ITextMap. The text field holds the
    /// whole page string, and line positions index into it.
    /// </summary>
    internal class PageTextMap : List<TextLine2>, GrapeCity.Documents.Pdf.TextMap.ITextMap
    {
        /// <summary>
        /// Set to true by ReplaceText and DeleteText once they have rewritten the page content,
        /// because the lines no longer match the page. CheckValid reads it.
        /// </summary>
        internal bool isInvalid;

        bool GrapeCity.Documents.Pdf.TextMap.ITextMap.Invalid
        {
            get { return isInvalid;}
        }

        public readonly GrapeCity.Documents.Pdf.Page page;

        GrapeCity.Documents.Pdf.Page GrapeCity.Documents.Pdf.TextMap.ITextMap.Page
        {
            get { return page;}
        }

        /// <summary>
        /// Paragraphs group the same line objects that this list holds; the ITextMap getter checks
        /// validity before returning them.
        /// </summary>
        public readonly List<TextParagraph2> paragraphs = new List<TextParagraph2>();

        System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Pdf.TextMap.ITextParagraph> GrapeCity.Documents.Pdf.TextMap.ITextMap.Paragraphs
        {
            get
            {
                this.CheckValid();
                return paragraphs;
            }
        }

        /// <summary>
        /// The interface enumerator checks validity, unlike the public List enumerator, which
        /// callers inside this class use directly.
        /// </summary>
        System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextLine> System.Collections.Generic.IEnumerable<GrapeCity.Documents.Pdf.TextMap.ITextLine>.GetEnumerator()
        {
            this.CheckValid();
            return (System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextLine>)GetEnumerator();
        }

        public PageTextMap(GrapeCity.Documents.Pdf.Page page)
        {
            this.page = page;
        }

        /// <summary>
        /// The interface indexer checks validity; base[index] used within this class does not.
        /// </summary>
        GrapeCity.Documents.Pdf.TextMap.ITextLine System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Pdf.TextMap.ITextLine>.this[int index]
        {
            get
            {
                this.CheckValid();
                return base[index];
            }
        }

        /// <summary>
        /// Guard called at the start of most public members so that a map already used for an edit
        /// cannot be queried or edited again.
        /// </summary>
        private void CheckValid()
        {
            if (isInvalid)
            {
                throw new System.InvalidOperationException(Strings.TextMapInvalid);
            }
        }

        /// <summary>
        /// Scans count characters of one line, beginning at character index start, and returns the
        /// smallest and largest b value among them. Callers use min and max as an inclusive
        /// substring range of text. For chars with b values 10, 11 and 12 this gives min 10 and max
        /// 12, and the caller takes text.Substring(10, 3).
        /// </summary>
        private void GetTextRange(int lineIndex, int start, int count, out int min, out int max)
        {
            TextLine2 line = base[lineIndex];
            min = int.MaxValue;
            max = int.MinValue;
            for (int i = 0; i < count; i++)
            {
                TextChar ch = line.GetCharAt(start + i);
                min = System.Math.Min(min, ch.b);
                max = System.Math.Max(max, ch.b);
            }
        }

        /// <summary>
        /// Appends one line piece to the fragment. GetFragmentCore passes -1 as length for the tail
        /// of the first line of a multi-line range.
        /// </summary>
        private void AddFragment(int lineIndex, int startIndex, int length, GrapeCity.Documents.Pdf.TextMap.TextMapFragment fragment)
        {
            GrapeCity.Documents.Pdf.TextMap.TextLineFragment lineFragment = new GrapeCity.Documents.Pdf.TextMap.TextLineFragment
            {
                LineIndex = lineIndex,
                StartIndex = startIndex,
                Length = length
            };
            fragment.Add(lineFragment);
        }

        /// <summary>
        /// Records a whole line as a piece starting at character 0 with length -1. GetFragmentCore
        /// uses this for every line that lies strictly between the start and end lines.
        /// </summary>
        private void AddWholeLine(int lineIndex, GrapeCity.Documents.Pdf.TextMap.TextMapFragment fragment)
        {
            GrapeCity.Documents.Pdf.TextMap.TextLineFragment lineFragment = new GrapeCity.Documents.Pdf.TextMap.TextLineFragment
            {
                LineIndex = lineIndex,
                StartIndex = 0,
                Length = -1
            };
            fragment.Add(lineFragment);
        }

        /// <summary>
        /// Returns the part of text between the end of one line and the start of the next one. If
        /// prev ends at 5 (TextStart 0, TextLength 5) and next starts at 7, the gap is Substring(5,
        /// 2). The caller inserts it so that joined lines keep their separators.
        /// </summary>
        private string GetGapText(int prevIndex, int nextIndex)
        {
            TextLine2 prev = base[prevIndex];
            TextLine2 next = base[nextIndex];
            return text.Substring(prev.TextStart + prev.TextLength, next.TextStart - (prev.TextStart + prev.TextLength));
        }

        /// <summary>
        /// Builds a fragment and its text for an inclusive range from (startLine, startPos) to
        /// (endLine, endPos), where positions are character indices within a line. On a single line
        /// the count is clipped at the line end: with 8 chars, startPos 2 and endPos 20, count is
        /// 6. Across several lines it joins the tail of the start line, each whole middle line and
        /// the head of the end line. Gap text is added between consecutive lines.
        /// </summary>
        private void GetFragmentCore(int startLine, int startPos, int endLine, int endPos, out GrapeCity.Documents.Pdf.TextMap.TextMapFragment fragment, out string result)
        {
            fragment = new GrapeCity.Documents.Pdf.TextMap.TextMapFragment();
            int lo;
            int hi;
            int firstCount = base[startLine].CharCount();
            int count;
            if (startLine == endLine)
            {
                if (endPos >= firstCount)
                {
                    count = firstCount - startPos;
                }
                else
                {
                    count = endPos - startPos + 1;
                }
                // An empty or reversed single-line range ends here. The fragment is created but
                // stays empty, and the result is an empty string.
                if (count <= 0)
                {
                    result = string.Empty;
                    return;
                }
                this.GetTextRange(startLine, startPos, count, out lo, out hi);
                this.AddFragment(startLine, startPos, endPos - startPos + 1, fragment);
                result = text.Substring(lo, hi - lo + 1);
                return;
            }
            StringBuilder stringBuilder = new StringBuilder();
            int lastCount = base[endLine].CharCount();
            // A start position at or past the first line's character count means that the start
            // line adds nothing to the fragment or to the text.
            if (startPos < firstCount)
            {
                this.GetTextRange(startLine, startPos, firstCount - startPos, out lo, out hi);
                this.AddFragment(startLine, startPos, -1, fragment);
                stringBuilder.Append(text.Substring(lo, hi - lo + 1));
            }
            for (int i = startLine + 1; i < endLine; i++)
            {
                // Gap text is added only after some text has been written, so the result never
                // starts with the separator before a line.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(this.GetGapText(i - 1, i));
                }
                this.AddWholeLine(i, fragment);
                stringBuilder.Append(text.Substring(base[i].TextStart, base[i].TextLength));
            }
            // A negative endPos means that no character of the end line is included.
            if (endPos >= 0)
            {
                int endCount;
                // Clips the end line to its real character count. With endPos 9 on a 4-character
                // line, all 4 characters are read.
                if (endPos < lastCount)
                {
                    endCount = endPos + 1;
                }
                else
                {
                    endCount = lastCount;
                }
                this.GetTextRange(endLine, 0, endCount, out lo, out hi);
                this.AddFragment(endLine, 0, endPos + 1, fragment);
                // The gap before the end line is skipped when nothing precedes it, as in the case
                // where the start line was empty and no middle lines exist.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(this.GetGapText(endLine - 1, endLine));
                }
                stringBuilder.Append(text.Substring(lo, hi - lo + 1));
            }
            result = stringBuilder.ToString();
        }

        public string GetText()
        {
            this.CheckValid();
            return text;
        }

        /// <summary>
        /// Operator list of the page. It is null unless the map was recognized with withOperators,
        /// and ReplaceText and DeleteText throw when it is null.
        /// </summary>
        public GrapeCity.Documents.Pdf.Operators.OperatorList operators;
        /// <summary>
        /// Whole recognized page text. Every TextStart, StartIndex and range used by lines, runs
        /// and fragments is an index into this string.
        /// </summary>
        public string text;

        /// <summary>
        /// Forwards the fragment's start and length to the line it names, so a length of -1 is read
        /// by the line in the same way here and in GetPoints and GetText.
        /// </summary>
        public GrapeCity.Documents.Common.Quadrilateral GetCoords(GrapeCity.Documents.Pdf.TextMap.TextLineFragment fragment)
        {
            this.CheckValid();
            return base[fragment.LineIndex].GetCoords(fragment.StartIndex, fragment.Length);
        }

        public System.Drawing.PointF[] GetPoints(GrapeCity.Documents.Pdf.TextMap.TextLineFragment fragment)
        {
            this.CheckValid();
            return base[fragment.LineIndex].GetPoints(fragment.StartIndex, fragment.Length);
        }

        public string GetText(GrapeCity.Documents.Pdf.TextMap.TextLineFragment fragment)
        {
            this.CheckValid();
            return base[fragment.LineIndex].GetText(fragment.StartIndex, fragment.Length);
        }

        /// <summary>
        /// Tracks candidate lines while HitTest scans. The scan passes it by reference to each
        /// line's UpdateClosestEdge, and a line index of -1 means that no candidate has been found
        /// yet.
        /// </summary>
        internal struct HitTestState
        {
            public int PrevLine;

            public double PrevDistance;

            public int NextLine;

            public double NextDistance;

            public int StartLine;

            public double StartDistance;

            public double StartOffset;

            public int EndLine;

            public double EndDistance;

            public double EndOffset;

            /// <summary>
            /// Starting state in which every line slot is -1. Distances and offsets keep their
            /// default of zero.
            /// </summary>
            public static HitTestState Initial = new HitTestState
            {
                PrevLine = -1,
                NextLine = -1,
                StartLine = -1,
                EndLine = -1
            };
        }

        /// <summary>
        /// Returns the first line whose UpdateClosestEdge reports true, marked as inside and with
        /// the exact character hit. Otherwise it falls back to the nearest candidate line. The
        /// point is rotated into each line's frame, and it is recomputed only when the rotation
        /// object changes between lines, so consecutive lines that share one rotation reuse it.
        /// </summary>
        public GrapeCity.Documents.Pdf.TextMap.HitTestInfo HitTest(float x, float y)
        {
            this.CheckValid();
            GrapeCity.Documents.Pdf.TextMap.HitTestInfo result = default(GrapeCity.Documents.Pdf.TextMap.HitTestInfo);
            PageTextMap.HitTestState state = PageTextMap.HitTestState.Initial;
            System.Drawing.PointF point = System.Drawing.PointF.Empty;
            TextRotation2 rotation = null;
            for (int i = 0; i < this.Count; i++)
            {
                TextLine2 line = base[i];
                // Rotation starts as null, so the point is always computed for the first line.
                if (!ReferenceEquals(line.Rotation, rotation))
                {
                    rotation = line.Rotation;
                    float cos = (float)System.Math.Cos((double)(-rotation.Angle));
                    float sin = (float)System.Math.Sin((double)(-rotation.Angle));
                    point = BitFlags.al(x, y, cos, sin);
                }
                if (line.UpdateClosestEdge(i, point, ref state))
                {
                    result.Pos.LineIndex = i;
                    result.IsInside = true;
                    line.HitTest(point, out result.Pos.CharIndex, out result.Pos.IsTrailing, out result.Bounds);
                    return result;
                }
            }
            int lineIndex = -1;
            // If both a previous and a next candidate exist, the closer one wins. With
            // PrevDistance 3 and NextDistance 5, PrevLine is chosen. A tie also goes to PrevLine
            // because the test is strict.
            if (state.PrevLine >= 0 && state.NextLine >= 0)
            {
                lineIndex = ((state.NextDistance < state.PrevDistance) ? state.NextLine : state.PrevLine);
            }
            else if (state.PrevLine >= 0)
            {
                lineIndex = state.PrevLine;
            }
            else
            {
                lineIndex = state.NextLine;
            }
            // StartLine and then EndLine are used only when neither a previous nor a next
            // candidate was recorded.
            if (lineIndex < 0)
            {
                lineIndex = state.StartLine;
            }
            if (lineIndex < 0)
            {
                lineIndex = state.EndLine;
            }
            // The fallback hit test uses the chosen line's own rotation, and the result is
            // reported as not inside.
            if (lineIndex >= 0)
            {
                TextRotation2 lineRotation = base[lineIndex].Rotation;
                System.Drawing.PointF pointF = BitFlags.al(x, y, lineRotation.Cos, lineRotation.Sin);
                result.Pos.LineIndex = lineIndex;
                result.IsInside = false;
                base[lineIndex].HitTest(pointF, out result.Pos.CharIndex, out result.Pos.IsTrailing, out result.Bounds);
            }
            else
            {
                // No line could be chosen, so both indices are -1. IsInside stays false from the
                // default result.
                result.Pos.LineIndex = -1;
                result.Pos.CharIndex = -1;
            }
            return result;
        }

        /// <summary>
        /// Finds the run of characters around pos that share one result of CharClassifier.d, as the
        /// character at pos does. The run grows left and right until the result changes or the line
        /// ends. If characters 3 to 7 match at pos 5, start becomes 3, end becomes 8 and length
        /// becomes 5. The character at pos is always included.
        /// </summary>
        public void GetWord(GrapeCity.Documents.Pdf.TextMap.MapPos pos, out int start, out int length, out GrapeCity.Documents.Common.Quadrilateral bounds)
        {
            this.CheckValid();
            GrapeCity.Documents.Pdf.TextMap.ITextLine textLine = base[pos.LineIndex];
            int count = textLine.Count;
            bool flag = CharClassifier.d(textLine.GetText(pos.CharIndex, 1));
            // start stops one position past the boundary, or at -1, and the increment below moves
            // it back onto the first matching character.
            start = pos.CharIndex - 1;
            while (start >= 0 && CharClassifier.d(textLine.GetText(start, 1)) == flag)
            {
                start--;
            }
            start++;
            int end = pos.CharIndex + 1;
            while (end < count && CharClassifier.d(textLine.GetText(end, 1)) == flag)
            {
                end++;
            }
            bounds = textLine.GetCoords(start, end - start);
            length = end - start;
        }

        /// <summary>
        /// Maps an offset in text to a line and character index. It finds the first line whose text
        /// ends after the offset. An offset that falls before that line's start lies between lines
        /// and returns false with charIndex -1. Otherwise the line's characters are counted until
        /// one has b at or below the offset and d above it.
        /// </summary>
        public bool LocateOffset(int offset, out int lineIndex, out int charIndex)
        {
            int count = this.Count;
            lineIndex = 0;
            while (lineIndex < count)
            {
                TextLine2 line = base[lineIndex];
                if (offset < line.TextStart + line.TextLength)
                {
                    if (offset < line.TextStart)
                    {
                        charIndex = -1;
                        return false;
                    }
                    charIndex = 0;
                    // Characters are numbered across all run fragments of the line, so charIndex
                    // is a position in the whole line, not in one fragment.
                    for (int i = 0; i < line.Count; i++)
                    {
                        TextRunFragment fragment = line[i];
                        for (int j = 0; j < fragment.Count; j++)
                        {
                            TextChar ch = fragment[j];
                            if (offset >= ch.b && offset < ch.d)
                            {
                                return true;
                            }
                            charIndex++;
                        }
                    }
                }
                // If no character of this line covers the offset, the search goes on with the next
                // line, and charIndex is counted again from zero there.
                lineIndex++;
            }
            // An offset past every line reports the last character of the last line and returns
            // false.
            lineIndex = count - 1;
            charIndex = base[lineIndex].CharCount() - 1;
            return false;
        }

        /// <summary>
        /// Collects (start, length) pairs for matches in text. In regex mode findParams.Text is the
        /// pattern and MatchCase toggles IgnoreCase. In plain mode BitFlags.cc returns start
        /// offsets, and the search text length is used for each match. Each pair is mapped to
        /// lines, turned into a fragment with one quadrilateral per line piece, given its page
        /// index and passed to the callback. The callback runs once for each match that can be
        /// located.
        /// </summary>
        public void FindText(GrapeCity.Documents.Pdf.FindTextParams findParams, GrapeCity.Documents.Pdf.TextMap.FindTextCallback callback)
        {
            this.CheckValid();
            Tuple<int, int>[] ranges;
            if (findParams.Regex)
            {
                Regex regex = new Regex(findParams.Text, findParams.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
                MatchCollection matchCollection = regex.Matches(text);
                if (matchCollection == null || matchCollection.Count <= 0)
                {
                    return;
                }
                ranges = new Tuple<int, int>[matchCollection.Count];
                for (int i = 0; i < matchCollection.Count; i++)
                {
                    ranges[i] = new Tuple<int, int>(matchCollection[i].Index, matchCollection[i].Length);
                }
            }
            else
            {
                IList<int> list = BitFlags.cc(findParams.Text, text, 0, text.Length, int.MaxValue, true, findParams.MatchCase, findParams.WholeWord);
                if (list == null || list.Count <= 0)
                {
                    return;
                }
                ranges = new Tuple<int, int>[list.Count];
                for (int j = 0; j < list.Count; j++)
                {
                    ranges[j] = new Tuple<int, int>(list[j], findParams.Text.Length);
                }
            }
            for (int k = 0; k < ranges.Length; k++)
            {
                int start = ranges[k].Item1;
                int length = ranges[k].Item2;
                // Both the first and the last character of the match must be found by
                // LocateOffset. A match that begins or ends in the gap between lines is skipped.
                if (this.LocateOffset(start, out int startLine, out int startChar) && this.LocateOffset(start + length - 1, out int endLine, out int endChar))
                {
                    // On a single line the character order can run against the offset order, so
                    // the two indices are swapped to keep GetFragmentCore's range forward.
                    if (startLine == endLine && startChar > endChar)
                    {
                        BitFlags.bq(ref startChar, ref endChar);
                    }
                    this.GetFragmentCore(startLine, startChar, endLine, endChar, out GrapeCity.Documents.Pdf.TextMap.TextMapFragment textMapFragment, out string matchString);
                    BitFlags.cd(text, start, length, out string nearText, out int positionInNearText);
                    GrapeCity.Documents.Common.Quadrilateral[] bounds = new GrapeCity.Documents.Common.Quadrilateral[textMapFragment.Count];
                    for (int l = 0; l < bounds.Length; l++)
                    {
                        bounds[l] = GetCoords(textMapFragment[l]);
                    }
                    GrapeCity.Documents.Pdf.FoundPosition coordinates = new GrapeCity.Documents.Pdf.FoundPosition(nearText, positionInNearText, textMapFragment, bounds);
                    coordinates.PageIndex = page.Index;
                    callback(coordinates);
                }
            }
        }

        /// <summary>
        /// Does not call CheckValid, so it can still be used after the map has been invalidated.
        /// </summary>
        public bool IsEmpty()
        {
            return Count <= 0;
        }

        /// <summary>
        /// Orders the two positions by line and then by PosInLine before building the fragment, so
        /// either endpoint may come first.
        /// </summary>
        public void GetFragment(GrapeCity.Documents.Pdf.TextMap.MapPos startPos, GrapeCity.Documents.Pdf.TextMap.MapPos endPos, out GrapeCity.Documents.Pdf.TextMap.TextMapFragment range, out string text)
        {
            this.CheckValid();
            if (startPos.LineIndex > endPos.LineIndex || (startPos.LineIndex == endPos.LineIndex && startPos.PosInLine > endPos.PosInLine))
            {
                BitFlags.bq(ref startPos, ref endPos);
            }
            this.GetFragmentCore(startPos.LineIndex, startPos.PosInLine, endPos.LineIndex, endPos.PosInLine, out range, out text);
        }

        /// <summary>
        /// Builds the fragment from the first character of the page up to endPos.
        /// </summary>
        public void GetFragmentToPos(GrapeCity.Documents.Pdf.TextMap.MapPos endPos, out GrapeCity.Documents.Pdf.TextMap.TextMapFragment range, out string text)
        {
            this.CheckValid();
            this.GetFragmentCore(0, 0, endPos.LineIndex, endPos.PosInLine, out range, out text);
        }

        /// <summary>
        /// Ends at the last line and passes its TextLength as the end position. GetFragmentCore
        /// clips any end position at or past that line's character count to the full line.
        /// </summary>
        public void GetFragmentFromPos(GrapeCity.Documents.Pdf.TextMap.MapPos startPos, out GrapeCity.Documents.Pdf.TextMap.TextMapFragment range, out string text)
        {
            this.CheckValid();
            this.GetFragmentCore(startPos.LineIndex, startPos.PosInLine, Count - 1, base[Count - 1].TextLength, out range, out text);
        }

        /// <summary>
        /// Builds the fragment for the whole page. An empty map gives an empty string and a null
        /// range, not an empty fragment.
        /// </summary>
        public void GetFragment(out GrapeCity.Documents.Pdf.TextMap.TextMapFragment range, out string text)
        {
            this.CheckValid();
            if (Count <= 0)
            {
                text = string.Empty;
                range = null;
                return;
            }
            this.GetFragmentCore(0, 0, Count - 1, base[Count - 1].TextLength, out range, out text);
        }

        /// <summary>
        /// Rewrites the text covered by the fragment with newText and the given font and size.
        /// Nothing changes when TextEditor.c returns null. After an edit the map is marked invalid
        /// before the page content is replaced, so this map cannot be reused.
        /// </summary>
        public void ReplaceText(GrapeCity.Documents.Pdf.TextMap.TextMapFragment fragment, string newText, GrapeCity.Documents.Text.Font font, float? fontSize)
        {
            this.CheckValid();
            if (operators == null)
            {
                throw new System.ArgumentException(Strings.TextMapCantBeUsedToDeleteOrReplace);
            }
            TextEditor editor = TextEditor.c(this, fragment);
            if (editor == null)
            {
                return;
            }
            editor.ac(newText, font, fontSize);
            isInvalid = true;
            page.SetContent(this, true);
        }

        /// <summary>
        /// Removes the fragment's text. Standard and PreserveSpace call different editor methods.
        /// An unknown mode throws after the editor is created but before anything is changed or
        /// invalidated.
        /// </summary>
        public void DeleteText(GrapeCity.Documents.Pdf.TextMap.TextMapFragment fragment, GrapeCity.Documents.Pdf.TextMap.DeleteTextMode mode)
        {
            this.CheckValid();
            if (operators == null)
            {
                throw new System.ArgumentException(Strings.TextMapCantBeUsedToDeleteOrReplace);
            }
            TextEditor editor = TextEditor.c(this, fragment);
            if (editor == null)
            {
                return;
            }
            switch (mode)
            {
                case GrapeCity.Documents.Pdf.TextMap.DeleteTextMode.Standard:
                    editor.ac(null, null, null);
                    break;
                case GrapeCity.Documents.Pdf.TextMap.DeleteTextMode.PreserveSpace:
                    editor.ab();
                    break;
                default:
                    throw new System.ArgumentException("mode");
            }
            isInvalid = true;
            page.SetContent(this, true);
        }

        /// <summary>
        /// Analyzes the page directly from the page itself. Only when withOperators is true is an
        /// operator list built separately over the full render bounds and stored, which enables
        /// later edits.
        /// </summary>
        public static PageTextMap Recognize(GrapeCity.Documents.Pdf.Page page, GrapeCity.Documents.Pdf.Layers.ViewState viewState, float resolutionX, float resolutionY, ErrorMode errorMode, bool withOperators)
        {
            RecognitionOptions recognitionOptions = page.Doc.RecognitionOptions;
            TextLayoutAnalyzer analyzer = TextLayoutAnalyzer.AnalyzePage(page, viewState, resolutionX, resolutionY, errorMode, withOperators, recognitionOptions, null);
            PageTextMap result = RecognitionOptions.CreateEngine(page, analyzer, recognitionOptions);
            if (withOperators)
            {
                System.Drawing.SizeF renderSize = page.GetRenderSize(resolutionX, resolutionY);
                RectangleF bounds = new RectangleF(0f, 0f, renderSize.Width, renderSize.Height);
                result.operators = OperatorList.BuildFromPage(page, bounds, viewState, resolutionX, resolutionY, errorMode, withOperators);
            }
            return result;
        }

        /// <summary>
        /// Always builds the operator list first and runs the layout analysis on that list, but
        /// stores the list on the map only when withOperators is true.
        /// </summary>
        public static PageTextMap RecognizeWithOperators(GrapeCity.Documents.Pdf.Page page, GrapeCity.Documents.Pdf.Layers.ViewState viewState, float resolutionX, float resolutionY, ErrorMode errorMode, bool withOperators)
        {
            RecognitionOptions recognitionOptions = page.Doc.RecognitionOptions;
            System.Drawing.SizeF renderSize = page.GetRenderSize(resolutionX, resolutionY);
            RectangleF bounds = new RectangleF(0f, 0f, renderSize.Width, renderSize.Height);
            OperatorList operatorList = OperatorList.BuildFromPage(page, bounds, viewState, resolutionX, resolutionY, errorMode, withOperators);
            TextLayoutAnalyzer analyzer = TextLayoutAnalyzer.Analyze(operatorList, bounds, recognitionOptions, null);
            PageTextMap result = RecognitionOptions.CreateEngine(page, analyzer, recognitionOptions);
            if (withOperators)
            {
                result.operators = operatorList;
            }
            return result;
        }
    }

    /// <summary>
    /// A paragraph groups the same line objects that the page map holds, together with the runs of
    /// shared attributes. StartIndex and Length give its range in the page text.
    /// </summary>
    internal class TextParagraph2 : List<TextLine2>, GrapeCity.Documents.Pdf.TextMap.ITextParagraph
    {
        public PageTextMap PageText;

        GrapeCity.Documents.Pdf.TextMap.ITextMap GrapeCity.Documents.Pdf.TextMap.ITextParagraph.TextMap
        {
            get { return PageText;}
        }

        GrapeCity.Documents.Pdf.Page GrapeCity.Documents.Pdf.TextMap.ITextParagraph.Page
        {
            // Returns null when the paragraph is not attached to a page map.
            get { return PageText?.page;}
        }

        public readonly System.Collections.Generic.List<TextRun2> RunList = new System.Collections.Generic.List<TextRun2>();

        System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Pdf.TextMap.ITextRun> GrapeCity.Documents.Pdf.TextMap.ITextParagraph.Runs
        {
            get { return RunList;}
        }

        System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextLine> System.Collections.Generic.IEnumerable<GrapeCity.Documents.Pdf.TextMap.ITextLine>.GetEnumerator()
        {
            return (System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextLine>)GetEnumerator();
        }

        public int StartIndex;
        public int Length;
        public TextRotation2 Transform;

        GrapeCity.Documents.Pdf.TextMap.ITextLine System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Pdf.TextMap.ITextLine>.this[int index]
        {
            get { return base[index];}
        }

        /// <summary>
        /// Sets each fragment's TextStart and TextLength from the smallest b and largest d of its
        /// characters, and sets each run's range as the union of its fragments. Characters with (b,
        /// d) of (10, 11), (11, 12) and (12, 14) give TextStart 10 and TextLength 4. This must run
        /// before LocateRun or GetText on runs or fragments.
        /// </summary>
        internal void ComputeBounds()
        {
            foreach (TextRun2 run in this.RunList)
            {
                int val = 2147483647;
                int num = -2147483648;
                foreach (TextRunFragment fragment in run)
                {
                    int val2 = 2147483647;
                    int num2 = -2147483648;
                    foreach (TextChar ch in fragment)
                    {
                        val2 = System.Math.Min(val2, ch.b);
                        num2 = System.Math.Max(num2, ch.d);
                    }
                    fragment.TextStart = val2;
                    fragment.TextLength = num2 - val2;
                    val = System.Math.Min(val, val2);
                    num = System.Math.Max(num, num2);
                }
                run.StartIndex = val;
                run.Length = num - val;
            }
        }

        /// <summary>
        /// Maps an absolute text offset to a run and a position inside it. Offsets before the
        /// paragraph clamp to the start of the first run, and offsets at or past its end clamp to
        /// the last position of the last run. If runs start at 100 and 104, each 4 long, offset 105
        /// gives run 1 at position 1.
        /// </summary>
        private void LocateRun(int offset, out int runIndex, out int posInRun)
        {
            if (offset < this.StartIndex)
            {
                runIndex = 0;
                posInRun = 0;
                return;
            }
            if (offset >= this.StartIndex + this.Length)
            {
                runIndex = this.RunList.Count - 1;
                posInRun = this.RunList[this.RunList.Count - 1].Length - 1;
                return;
            }
            for (runIndex = 0; runIndex < this.RunList.Count; runIndex++)
            {
                TextRun2 run = this.RunList[runIndex];
                if (offset < run.StartIndex + run.Length)
                {
                    posInRun = offset - run.StartIndex;
                    return;
                }
            }
            runIndex = this.RunList.Count - 1;
            posInRun = this.RunList[this.RunList.Count - 1].Length - 1;
        }

        /// <summary>
        /// start is relative to the paragraph and is shifted by StartIndex. With StartIndex 100,
        /// start 2 and length 3, the offsets 102 and 104 are located. A negative length uses
        /// int.MaxValue, which falls into LocateRun's past-the-end branch and selects the
        /// paragraph's last run position.
        /// </summary>
        public void GetTextRuns(int start, int length, out int startRun, out int startPos, out int endRun, out int endPos)
        {
            this.LocateRun(start + this.StartIndex, out startRun, out startPos);
            this.LocateRun((length < 0) ? int.MaxValue : (start + this.StartIndex + length - 1), out endRun, out endPos);
        }

        /// <summary>
        /// Union of the Bounds of every fragment on every line, taken before rotation. GetCoords
        /// applies the paragraph Transform to this rectangle.
        /// </summary>
        public System.Drawing.RectangleF GetBounds()
        {
            float val = 3.40282347E+38f;
            float val2 = 3.40282347E+38f;
            float val3 = -3.40282347E+38f;
            float val4 = -3.40282347E+38f;
            foreach (TextLine2 line in this)
            {
                foreach (TextRunFragment fragment in line)
                {
                    val = System.Math.Min(val, fragment.Bounds.Left);
                    val2 = System.Math.Min(val2, fragment.Bounds.Top);
                    val3 = System.Math.Max(val3, fragment.Bounds.Right);
                    val4 = System.Math.Max(val4, fragment.Bounds.Bottom);
                }
            }
            return System.Drawing.RectangleF.FromLTRB(val, val2, val3, val4);
        }

        public GrapeCity.Documents.Common.Quadrilateral GetCoords()
        {
            return this.Transform.RotateRect(this.GetBounds());
        }

        public System.Collections.Generic.IList<System.Drawing.PointF[]> GetPoints()
        {
            if (this.Count <= 0)
            {
                return null;
            }
            if (this.Count == 1)
            {
                return new System.Drawing.PointF[][]
                {
                    this.BuildOutline(0, 1)
                };
            }
            System.Collections.Generic.List<System.Drawing.PointF[]> list = new System.Collections.Generic.List<System.Drawing.PointF[]>();
            int num = 0;
            for (int i = 1; i < this.Count; i++)
            {
                TextLine2 line = base[i];
                TextLine2 prevLine = base[i - 1];
                if (line.MinTop() < prevLine.MinTop())
                {
                    list.Add(this.BuildOutline(num, i - num));
                    num = i;
                }
            }
            list.Add(this.BuildOutline(num, this.Count - num));
            return list.ToArray();
        }

        public string GetText()
        {
            return this.PageText.text.Substring(this.StartIndex, this.Length);
        }

        /// <summary>
        /// Traces one closed outline around count consecutive lines. It runs along the top edges of
        /// the first line, stepping between fragments, then down the right ends of the lines, back
        /// along the bottom of the last line, and up the left starts. Between lines the steps sit
        /// halfway across the vertical gap: a bottom at 20 and a next top at 24 give y 22. Every
        /// point is converted with the fragment it belongs to.
        /// </summary>
        private System.Drawing.PointF[] BuildOutline(int start, int count)
        {
            TextParagraph2.OutlineBuilder builder;
            builder.Points = new System.Collections.Generic.List<System.Drawing.PointF>();
            TextLine2 line = base[start];
            TextRunFragment fragment = line.First;
            TextParagraph2.AddPoint(fragment, fragment.Bounds.Left, fragment.Bounds.Top, ref builder);
            for (int i = 0; i < line.Count - 1; i++)
            {
                fragment = line[i];
                TextRunFragment next = line[i + 1];
                TextParagraph2.AddPoint(fragment, next.Bounds.Left, fragment.Bounds.Top, ref builder);
                TextParagraph2.AddPoint(next, next.Bounds.Left, next.Bounds.Top, ref builder);
            }
            fragment = line.Last;
            TextParagraph2.AddPoint(fragment, fragment.Bounds.Right, fragment.Bounds.Top, ref builder);
            for (int j = 0; j < count - 1; j++)
            {
                fragment = base[start + j].Last;
                TextRunFragment below = base[start + j + 1].Last;
                float y = fragment.Bounds.Bottom + (below.Bounds.Top - fragment.Bounds.Bottom) / 2f;
                TextParagraph2.AddPoint(fragment, fragment.Bounds.Right, y, ref builder);
                TextParagraph2.AddPoint(below, below.Bounds.Right, y, ref builder);
            }
            fragment = base[start + count - 1].Last;
            TextParagraph2.AddPoint(fragment, fragment.Bounds.Right, fragment.Bounds.Bottom, ref builder);
            line = base[start + count - 1];
            for (int k = line.Count - 1; k > 0; k--)
            {
                fragment = line[k];
                TextRunFragment prev = line[k - 1];
                TextParagraph2.AddPoint(fragment, prev.Bounds.Right, fragment.Bounds.Bottom, ref builder);
                TextParagraph2.AddPoint(prev, prev.Bounds.Right, prev.Bounds.Bottom, ref builder);
            }
            fragment = base[start + count - 1].First;
            TextParagraph2.AddPoint(fragment, fragment.Bounds.Left, fragment.Bounds.Bottom, ref builder);
            for (int l = count - 1; l > 0; l--)
            {
                fragment = base[start + l].First;
                TextRunFragment above = base[start + l - 1].First;
                float y2 = above.Bounds.Bottom + (fragment.Bounds.Top - above.Bounds.Bottom) / 2f;
                TextParagraph2.AddPoint(fragment, fragment.Bounds.Left, y2, ref builder);
                TextParagraph2.AddPoint(above, above.Bounds.Left, y2, ref builder);
            }
            return builder.Points.ToArray();
        }

        /// <summary>
        /// Converts the point into page space through the fragment, and skips it when
        /// FloatCompare.f holds for both X and Y against the last point added.
        /// </summary>
        private static void AddPoint(TextRunFragment fragment, float x, float y, ref TextParagraph2.OutlineBuilder builder)
        {
            System.Drawing.PointF point = fragment.ToLocalXY(x, y);
            if (builder.Points.Count > 0)
            {
                System.Drawing.PointF last = builder.Points[builder.Points.Count - 1];
                if (FloatCompare.f(last.X, point.X) && FloatCompare.f(last.Y, point.Y))
                {
                    return;
                }
            }
            builder.Points.Add(point);
        }

        /// <summary>
        /// Wraps the point list so that AddPoint can take it by reference.
        /// </summary>
        private struct OutlineBuilder
        {
            public System.Collections.Generic.List<System.Drawing.PointF> Points;
        }
    }

    /// <summary>
    /// A run of fragments that share one set of attributes. StartIndex and Length are filled in by
    /// the paragraph's ComputeBounds.
    /// </summary>
    internal class TextRun2 : List<TextRunFragment>, GrapeCity.Documents.Pdf.TextMap.ITextRun
    {
        public TextParagraph2 OwnerParagraph;
        public TextAttributes RunAttrs;
        /// <summary>
        /// Offset of the run's first character in the page text.
        /// </summary>
        public int StartIndex;

        GrapeCity.Documents.Pdf.TextMap.ITextAttrs GrapeCity.Documents.Pdf.TextMap.ITextRun.Attrs
        {
            get { return RunAttrs;}
        }

        public int Length;

        GrapeCity.Documents.Pdf.TextMap.ITextParagraph GrapeCity.Documents.Pdf.TextMap.ITextRun.Paragraph
        {
            get { return OwnerParagraph;}
        }

        System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextRunFragment> System.Collections.Generic.IEnumerable<GrapeCity.Documents.Pdf.TextMap.ITextRunFragment>.GetEnumerator()
        {
            return (System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextRunFragment>)GetEnumerator();
        }

        GrapeCity.Documents.Pdf.TextMap.ITextRunFragment System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Pdf.TextMap.ITextRunFragment>.this[int index]
        {
            get { return base[index];}
        }

        int System.Collections.Generic.IReadOnlyCollection<GrapeCity.Documents.Pdf.TextMap.ITextRunFragment>.Count
        {
            get { return Count;}
        }

        public PageTextMap TextMap
        {
            get
            {
                return OwnerParagraph.PageText;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public string GetText()
        {
            return this.TextMap.text.Substring(this.StartIndex, this.Length);
        }
    }

    /// <summary>
    /// One piece of a line made of characters that share a run. Bounds is in the fragment's own
    /// layout space, and Matrix with the run's scales maps it to page coordinates. TextStart and
    /// TextLength are set by ComputeBounds.
    /// </summary>
    internal class TextRunFragment : List<TextChar>, GrapeCity.Documents.Pdf.TextMap.ITextRunFragment
    {
        public TextLine2 OwnerLine;
        public TextRun2 OwnerRun;

        GrapeCity.Documents.Pdf.TextMap.ITextLine GrapeCity.Documents.Pdf.TextMap.ITextRunFragment.Line
        {
            get { return OwnerLine;}
        }

        GrapeCity.Documents.Pdf.TextMap.ITextRun GrapeCity.Documents.Pdf.TextMap.ITextRunFragment.Run
        {
            get { return OwnerRun;}
        }

        System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextChar> System.Collections.Generic.IEnumerable<GrapeCity.Documents.Pdf.TextMap.ITextChar>.GetEnumerator()
        {
            return (System.Collections.Generic.IEnumerator<GrapeCity.Documents.Pdf.TextMap.ITextChar>)GetEnumerator();
        }

        int System.Collections.Generic.IReadOnlyCollection<GrapeCity.Documents.Pdf.TextMap.ITextChar>.Count
        {
            get { return Count;}
        }

        GrapeCity.Documents.Pdf.TextMap.ITextChar System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Pdf.TextMap.ITextChar>.this[int index]
        {
            get { return base[index];}
        }

        /// <summary>
        /// Reference line from which local y values are measured downward in RectToQuad and
        /// ToLocalXY.
        /// </summary>
        public float Top;
        public System.Drawing.RectangleF Bounds;
        public System.Numerics.Matrix3x2 Matrix;
        public int TextStart;
        public int TextLength;

        public PageTextMap TextMap
        {
            get
            {
                return OwnerLine?.Source;
            }
        }

        /// <summary>
        /// Null when the fragment has no run. The scaling methods below read its scales and so need
        /// a run.
        /// </summary>
        public TextAttributes Attrs
        {
            get
            {
                return OwnerRun?.RunAttrs;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public string GetText()
        {
            return this.TextMap.text.Substring(TextStart, TextLength);
        }

        /// <summary>
        /// Moves the rectangle into the fragment's local frame, then applies Matrix. X becomes the
        /// offset from Bounds.X divided by HorizontalScale: with Bounds.X 50, rect.X 60 and scale
        /// 2, the result is 5. Y is measured from Top, and dividing the height by the negative
        /// vertical scale flips the rectangle's direction.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral RectToQuad(System.Drawing.RectangleF rect)
        {
            rect.X = (rect.X - Bounds.X) / this.Attrs.HorizontalScale;
            rect.Width /= this.Attrs.HorizontalScale;
            rect.Y = (Top - rect.Top) / this.Attrs.VerticalScale;
            rect.Height /= -this.Attrs.VerticalScale;
            return GrapeCity.Documents.Drawing.Extensions.Transform(Matrix, rect);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public System.Drawing.PointF ToLocalPoint(System.Drawing.PointF point)
        {
            return this.ToLocalXY(point.X, point.Y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public System.Drawing.PointF ToLocalXY(float x, float y)
        {
            x = (x - Bounds.X) / this.Attrs.HorizontalScale;
            y = (Top - y) / this.Attrs.VerticalScale;
            return GrapeCity.Documents.Drawing.Extensions.Transform(Matrix, x, y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral GetBoundsQuad()
        {
            return this.RectToQuad(Bounds);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral GetCharQuad(int index)
        {
            return this.GetRangeQuad(index, 1);
        }

        /// <summary>
        /// Builds a rectangle over characters start to start+count-1 by adding their a values.
        /// Before start the sum moves X, and within the range it sets Width. With a values of 3, 4
        /// and 5, start 1 and count 2, the result is X = Bounds.X + 3 and Width 9. The height is
        /// always the full fragment height.
        /// </summary>
        public System.Drawing.RectangleF GetRangeRect(int start, int count)
        {
            System.Drawing.RectangleF rect = default(System.Drawing.RectangleF);
            rect.X = Bounds.X;
            for (int i = 0; i < start; i++)
            {
                rect.X += base[i].a;
            }
            for (int j = 0; j < count; j++)
            {
                rect.Width += base[j + start].a;
            }
            rect.Y = Bounds.Y;
            rect.Height = Bounds.Height;
            return rect;
        }

        /// <summary>
        /// Turns a character range into a page quadrilateral. GetCharQuad calls it with a count of
        /// 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral GetRangeQuad(int start, int count)
        {
            return this.RectToQuad(this.GetRangeRect(start, count));
        }
    }
}
