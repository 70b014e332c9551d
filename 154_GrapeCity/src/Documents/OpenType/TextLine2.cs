/*
 * Represents one laid-out line of page text as an ordered list of run fragments, each holding
 * characters, and exposes those characters as one flat sequence across fragment boundaries. Locate
 * turns a flat line index into a fragment and character position, and GetCharAt, GetCoords,
 * GetPoints, GetText and the read-only list indexer build on it. UpdateClosestEdge and HitTest
 * serve point hit testing: the first records in a shared state how far a point lies from this line
 * when an edge check fires, and the second picks a character by walking fragment bounds and
 * per-character values. Geometry comes from fragment bounds and character quads, and text is read
 * from the page source string reached through Paragraph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.OpenType
{
    internal class TextLine2 : List<TextRunFragment>, ITextLine, IReadOnlyList<ITextChar>, IEnumerable<ITextChar>, IEnumerable, IReadOnlyCollection<ITextChar>
    {
        /// <summary>
        /// Walks characters fragment by fragment; charIndex starts at -1, so the first MoveNext
        /// lands on character 0 of fragment 0, and Current throws before that call or once the
        /// fragments are used up.
        /// </summary>
        private class CharEnumerator : IEnumerator<ITextChar>, IEnumerator, IDisposable
        {
            private TextLine2 line;

            private int runIndex;

            private int charIndex = -1;

            public ITextChar Current
            {
                get
                {
                    if ((charIndex < 0 || runIndex >= line.Count))
                    {
                        throw new InvalidOperationException();
                    }
                    return line[runIndex][charIndex];
                }
            }

            object IEnumerator.Current => Current;

            public CharEnumerator(TextLine2 line)
            {
                this.line = line;
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                if ((runIndex >= line.Count))
                {
                    return false;
                }
                // Stepping past a fragment's last character moves to character 0 of the next one;
                // e.g. fragments of 2 and 1 characters yield (0,0), (0,1), (1,0), then false.
                charIndex++;
                if ((charIndex >= line[runIndex].Count))
                {
                    charIndex = 0;
                    runIndex++;
                }
                return runIndex < line.Count;
            }

            public void Reset()
            {
                runIndex = 0;
                charIndex = -1;
            }
        }

        /// <summary>
        /// Rotation, Source and Text all read this; only Rotation tolerates null, through the
        /// null-conditional access.
        /// </summary>
        public TextParagraph2 Paragraph;

        /// <summary>
        /// TextStart and TextLength select the slice of the page source string that Text returns.
        /// </summary>
        public int TextStart;

        public int TextLength;

        public TextRotation2 Rotation => Paragraph?.Transform;

        /// <summary>
        /// First and Last index directly, so both need at least one fragment.
        /// </summary>
        public TextRunFragment First => this[0];

        public TextRunFragment Last => this[Count - 1];

        /// <summary>
        /// Starts from fragment 0's top, so the line must hold at least one fragment.
        /// </summary>
        public float MinTop()
        {
            float top = this[0].Bounds.Top;
            for (int i = 1; i < Count; i++)
            {
                top = Math.Min(top, this[i].Bounds.Top);
            }
            return top;
        }

        /// <summary>
        /// Recomputed on every call, including each read of the explicit ITextChar Count.
        /// </summary>
        public int CharCount()
        {
            int count = 0;
            for (int i = 0; i < Count; i++)
            {
                count += this[i].Count;
            }
            return count;
        }

        /// <summary>
        /// Returns true only when none of the four edge checks below fires, leaving state
        /// unchanged; otherwise it offers this line as a candidate for the End, Start, Prev or Next
        /// slot of state and returns false.
        /// </summary>
        public bool UpdateClosestEdge(int lineIndex, PointF point, ref PageTextMap.HitTestState state)
        {
            float left = First.Bounds.Left;
            float right = Last.Bounds.Right;
            float top, bottom;
            int runIndex;
            // Chooses whose top and bottom are tested: the first fragment, the last, or the
            // fragment found by the scan; the values -1 and Count given to runIndex are not read
            // afterwards.
            if ((FloatCompare.l(point.X, left)))
            {
                runIndex = -1;
                top = First.Bounds.Top;
                bottom = First.Bounds.Bottom;
            }
            else if ((FloatCompare.n(point.X, right)))
            {
                runIndex = Count;
                top = Last.Bounds.Top;
                bottom = Last.Bounds.Bottom;
            }
            else
            {
                runIndex = 0;
                // Advances while FloatCompare.n holds for point.X against each fragment's right
                // edge and stops at the first fragment where it fails.
                for (; runIndex < Count && FloatCompare.n(point.X, this[runIndex].Bounds.Right); runIndex++)
                {
                }
                top = this[runIndex].Bounds.Top;
                bottom = this[runIndex].Bounds.Bottom;
            }
            if ((FloatCompare.l(point.Y, top)))
            {
                // HorizontalDistance is 0 when neither edge check on point.X fires, so such a
                // candidate is ranked by its vertical gap alone.
                float dx = HorizontalDistance();
                float dy = top - point.Y;
                // A slot value of -1 means nothing is recorded yet; otherwise the distances are
                // compared with FloatCompare, and the horizontal offset is consulted only in the
                // second clause.
                if ((state.EndLine == -1 || FloatCompare.o(state.EndDistance, dy)) || (FloatCompare.g(state.EndDistance, dy) && FloatCompare.o(state.EndOffset, dx)))
                {
                    state.EndLine = lineIndex;
                    state.EndDistance = dy;
                    state.EndOffset = dx;
                }
                return false;
            }
            // Mirrors the branch above with the gap point.Y - bottom, filling the Start slot.
            if ((FloatCompare.n(point.Y, bottom)))
            {
                float dx = HorizontalDistance();
                float dy = point.Y - bottom;
                if ((state.StartLine == -1 || FloatCompare.o(state.StartDistance, dy)) || (FloatCompare.g(state.StartDistance, dy) && FloatCompare.o(state.StartOffset, dx)))
                {
                    state.StartLine = lineIndex;
                    state.StartDistance = dy;
                    state.StartOffset = dx;
                }
                return false;
            }
            // Vertical checks passed, so only the horizontal gap is stored for the Prev and Next
            // slots.
            if ((FloatCompare.l(point.X, left)))
            {
                float distance = left - point.X;
                if ((state.PrevLine == -1 || FloatCompare.o(state.PrevDistance, distance)))
                {
                    state.PrevLine = lineIndex;
                    state.PrevDistance = distance;
                }
                return false;
            }
            if ((FloatCompare.n(point.X, right)))
            {
                float distance = point.X - right;
                if ((state.NextLine == -1 || FloatCompare.o(state.NextDistance, distance)))
                {
                    state.NextLine = lineIndex;
                    state.NextDistance = distance;
                }
                return false;
            }
            return true;

            float HorizontalDistance()
            {
                if ((FloatCompare.l(point.X, left)))
                {
                    return left - point.X;
                }
                if ((FloatCompare.n(point.X, right)))
                {
                    return point.X - right;
                }
                return 0f;
            }
        }

        /// <summary>
        /// charIndex receives the flat line index of the chosen character, after whether the second
        /// width check decided it, and quad that character's quadrilateral from its fragment.
        /// </summary>
        public void HitTest(PointF point, out int charIndex, out bool after, out Quadrilateral quad)
        {
            float x;
            float width = 0f;
            int run, ch;
            if ((FloatCompare.h(point.X, First.Bounds.X)))
            {
                charIndex = 0;
                after = false;
                run = 0;
                ch = 0;
            }
            else
            {
                run = 0;
                charIndex = 0;
                // Adds the character counts of skipped fragments, so charIndex becomes the flat
                // index of the found fragment's first character.
                for (; run < Count && FloatCompare.n(point.X, this[run].Bounds.Right); run++)
                {
                    charIndex = charIndex + base[run].Count;
                }
                // When no fragment stops the scan, the result is the line's last character with
                // after set.
                if ((run >= Count))
                {
                    charIndex = CharCount() - 1;
                    after = true;
                    run = Count - 1;
                    ch = base[run].Count - 1;
                }
                else
                {
                    TextRunFragment fragment = base[run];
                    x = fragment.Bounds.X;
                    after = false;
                    ch = 0;
                    // Moves x from the fragment's left X by each character's value a; charIndex
                    // rises only for characters passed, so it names the character where the loop
                    // breaks, tested first against x + width / 2 and then x + width.
                    for (; ch < fragment.Count; ch++)
                    {
                        width = fragment[ch].a;
                        if ((FloatCompare.h(point.X, x + width / 2f)))
                        {
                            after = false;
                            break;
                        }
                        if ((FloatCompare.h(point.X, x + width)))
                        {
                            after = true;
                            break;
                        }
                        x += width;
                        charIndex = charIndex + 1;
                    }
                }
            }
            quad = base[run].GetCharQuad(ch);
        }

        public TextChar GetCharAt(int index)
        {
            int runIndex;
            int charIndex;
            if ((Locate(index, out runIndex, out charIndex)))
            {
                return base[runIndex][charIndex];
            }
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Linear count across fragments; e.g. with fragments of 3 and 2 characters, index 4 gives
        /// runIndex 1 and charIndex 1. A negative index gives (0,0) and false.
        /// </summary>
        public bool Locate(int index, out int runIndex, out int charIndex)
        {
            if ((index < 0))
            {
                runIndex = 0;
                charIndex = 0;
                return false;
            }
            int current = 0;
            for (runIndex = 0; runIndex < Count; runIndex = runIndex + 1)
            {
                TextRunFragment fragment = base[runIndex];
                for (charIndex = 0; charIndex < fragment.Count; charIndex = charIndex + 1)
                {
                    if (current == index)
                    {
                        return true;
                    }
                    current++;
                }
            }
            // An index at or past the end gives the last character's position and false;
            // GetCoords, GetPoints and GetText ignore the result and work on that position.
            runIndex = Count - 1;
            charIndex = base[runIndex].Count - 1;
            return false;
        }

        /// <summary>
        /// Joins A and B of the first character's quad with C and D of the last character's quad; a
        /// negative count becomes CharCount.
        /// </summary>
        public Quadrilateral GetCoords(int startCharIndex, int count)
        {
            Locate(startCharIndex, out int startRun, out int startChar);
            if ((count < 0))
            {
                count = CharCount();
            }
            Locate(startCharIndex + count - 1, out int endRun, out int endChar);
            Quadrilateral startQuad = this[startRun].GetCharQuad(startChar);
            Quadrilateral endQuad = this[endRun].GetCharQuad(endChar);
            return new Quadrilateral(startQuad.A, startQuad.B, endQuad.C, endQuad.D);
        }

        /// <summary>
        /// Same join over the whole line: first character of fragment 0 to last character of the
        /// final fragment.
        /// </summary>
        public Quadrilateral GetCoords()
        {
            Quadrilateral startQuad = this[0].GetCharQuad(0);
            Quadrilateral endQuad = this[Count - 1].GetCharQuad(this[Count - 1].Count - 1);
            return new Quadrilateral(startQuad.A, startQuad.B, endQuad.C, endQuad.D);
        }

        /// <summary>
        /// Builds one quad per touched fragment, then lists B and C of each quad forward and D and
        /// A of each quad backward, giving a polygon that runs along one side and returns along the
        /// other.
        /// </summary>
        public PointF[] GetPoints(int startCharIndex, int count)
        {
            Locate(startCharIndex, out int startRun, out int startChar);
            if ((count < 0))
            {
                count = CharCount();
            }
            Locate(startCharIndex + count - 1, out int endRun, out int endChar);
            List<Quadrilateral> quads = new List<Quadrilateral>();
            if ((startRun == endRun))
            {
                quads.Add(base[startRun].GetRangeQuad(startChar, endChar - startChar + 1));
            }
            else
            {
                // Across fragments, each segment starts where the previous one ended, the first at
                // the left X of the first selected character, so neighbouring segments share an
                // edge.
                float left = base[startRun].GetRangeRect(startChar, 1).X;
                int run = startRun;
                while (run <= endRun)
                {
                    TextRunFragment fragment = base[run];
                    RectangleF rect = GetRunRect(run);
                    float right;
                    if ((run == endRun))
                    {
                        right = rect.Right;
                    }
                    else
                    {
                        RectangleF nextRect = GetRunRect(run + 1);
                        // Between fragments the boundary is the next fragment's left unless this
                        // one is taller; e.g. heights 12 and 10 give this fragment's Right,
                        // heights 10 and 12 give the next fragment's Left.
                        right = ((!(rect.Height > nextRect.Height)) ? nextRect.Left : rect.Right);
                    }
                    RectangleF segment = RectangleF.FromLTRB(left, rect.Top, right, rect.Bottom);
                    // The segment takes this fragment's top and bottom and is converted by the
                    // fragment's own RectToQuad.
                    quads.Add(fragment.RectToQuad(segment));
                    left = right;
                    run++;
                }
            }
            List<PointF> points = new List<PointF>();
            for (int i = 0; i < quads.Count; i++)
            {
                AddPoint(quads[i].B);
                AddPoint(quads[i].C);
            }
            for (int i = quads.Count - 1; i >= 0; i--)
            {
                AddPoint(quads[i].D);
                AddPoint(quads[i].A);
            }
            return points.ToArray();

            // Start fragment is clipped to its selected tail, end fragment to its selected head,
            // and any fragment between uses full Bounds; this is only reached when startRun
            // differs from endRun.
            RectangleF GetRunRect(int index)
            {
                TextRunFragment fragment = base[index];
                if ((index == startRun))
                {
                    return fragment.GetRangeRect(startChar, fragment.Count - startChar);
                }
                if ((index == endRun))
                {
                    return fragment.GetRangeRect(0, endChar + 1);
                }
                return fragment.Bounds;
            }

            // Skips a point when FloatCompare.f holds on both coordinates against the last added
            // point; only that one point is compared.
            void AddPoint(PointF point)
            {
                if ((points.Count > 0))
                {
                    PointF last = points[points.Count - 1];
                    if ((FloatCompare.f(last.X, point.X) && FloatCompare.f(last.Y, point.Y)))
                    {
                        return;
                    }
                }
                points.Add(point);
            }
        }

        public PointF[] GetPoints()
        {
            return GetPoints(0, CharCount());
        }

        /// <summary>
        /// Gathers count characters from the located start onward, sorts them by ascending b, and
        /// appends c characters of the source string starting at b for each, so the output follows
        /// source order rather than fragment order.
        /// </summary>
        public string GetText(int startCharIndex, int count)
        {
            if ((count < 0))
            {
                count = CharCount();
            }
            Locate(startCharIndex, out int startRun, out int startChar);
            List<TextChar> chars = new List<TextChar>(count);
            int taken = 0;
            // The start fragment is read from startChar and later fragments from their first
            // character, stopping at count or at the last fragment.
            TextRunFragment fragment = this[startRun];
            for (int i = startChar; i < fragment.Count && taken < count; i++, taken++)
            {
                chars.Add(fragment[i]);
            }
            if ((taken < count))
            {
                for (int run = startRun + 1; run < Count && taken < count; run++)
                {
                    fragment = this[run];
                    for (int i = 0; i < fragment.Count && taken < count; i++, taken++)
                    {
                        chars.Add(fragment[i]);
                    }
                }
            }
            chars.Sort((x, y) => x.b - y.b);
            StringBuilder builder = new StringBuilder(chars.Count);
            string text = Source.text;
            foreach (TextChar textChar in chars)
            {
                builder.Append(text, textChar.b, textChar.c);
            }
            return builder.ToString();
        }

        public PageTextMap Source => Paragraph.PageText;

        /// <summary>
        /// Depends only on TextStart and TextLength, not on the fragments.
        /// </summary>
        public string Text => Source.text.Substring(TextStart, TextLength);

        ITextParagraph ITextLine.Paragraph => Paragraph;

        IReadOnlyList<ITextRunFragment> ITextLine.RunFragments => this;

        /// <summary>
        /// Any index Locate rejects, negative or past the end, throws.
        /// </summary>
        ITextChar IReadOnlyList<ITextChar>.this[int index]
        {
            get
            {
                if ((!Locate(index, out int runIndex, out int charIndex)))
                {
                    throw new IndexOutOfRangeException();
                }
                return base[runIndex][charIndex];
            }
        }

        /// <summary>
        /// Counts characters, while the inherited List Count used elsewhere in this class counts
        /// fragments.
        /// </summary>
        int IReadOnlyCollection<ITextChar>.Count => CharCount();

        IEnumerator<ITextChar> IEnumerable<ITextChar>.GetEnumerator()
        {
            return new CharEnumerator(this);
        }
    }
}
