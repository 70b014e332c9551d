using System;
using System.Collections.Generic;

namespace C1.Util
{
    /// <summary>
    ///     Collection of CodeRanges.
    /// </summary>
    internal class CodeRanges : List<CodeRange>, ICloneable
    {
        // binary search version
        bool DoAddFindRange(ushort code, out int index)
        {
            // Returns false with index set to the insertion point when the code is not covered and
            // no neighbouring range could be extended. Returns true when a range covers it or has
            // just been extended to take it.
            if (Count == 0)
            {
                index = 0;
                return false;
            }
            else
            {
                int mn = 0, mx = Count - 1;
                do
                {
                    // This form of the midpoint keeps mn + mx from overflowing.
                    index = (mx - mn) / 2 + mn;
                    CodeRange cr = this[index];
                    if (code >= cr._first && code <= cr._last)
                    {
                        return true;
                    }
                    else
                    {
                        // A code just below a range extends that range downward. If the extended
                        // range now touches the previous one, the two are merged and index moves
                        // to the merged entry.
                        if (cr._first - 1 == code)
                        {
                            cr._first = code;
                            if (index > 0 && this[index]._first - this[index - 1]._last <= 1)
                            {
                                this[index - 1]._last = this[index]._last;
                                RemoveAt(index);
                                index--;
                            }
                            return true;
                        }
                        else
                        if (cr._last + 1 == code)
                        {
                            // A code just above a range extends it upward. If it now touches the
                            // next range, the two are merged by widening the next range and
                            // removing this one, so index then points to the merged entry.
                            cr._last = code;
                            if (index < (Count - 1) && this[index + 1]._first - this[index]._last <= 1)
                            {
                                this[index + 1]._first = this[index]._first;
                                RemoveAt(index);
                            }
                            return true;
                        }
                        else
                        if (cr._last < code)
                        {
                            mn = index + 1;
                        }
                        else
                        {
                            mx = index - 1;
                        }
                    }
                } while (mn <= mx);
                // When the loop ends without a match, mn is the position that keeps the list
                // sorted by _first.
                index = mn;
            }
            return false;
        }

        /// <summary>
        /// Invariant: the list stays sorted, with no overlapping or adjacent ranges. Both endpoints
        /// are located first, and every range between them is then absorbed into one entry.
        /// </summary>
        void DoAddRange(ushort first, ushort last)
        {
            int first_index;
            int last_index;
            // Each lookup can itself extend or merge ranges, so the indexes refer to the list as
            // it is after both calls.
            bool firstInRange = DoAddFindRange(first, out first_index);
            bool lastInRange = DoAddFindRange(last, out last_index);
            if (firstInRange)
            {
                if (lastInRange)
                {
                    last = this[last_index]._last;
                }
                else
                {
                    // When last is not covered, last_index is an insertion point one past the last
                    // range to absorb, so it is stepped back onto that range.
                    last_index--;
                }
                for (int i = 0; i < (last_index - first_index); i++)
                {
                    RemoveAt(first_index + 1);
                }
                this[first_index]._last = last;
            }
            else
            if (lastInRange)
            {
                // Only last is covered, so the range holding it grows down to first and the ranges
                // before it are removed. Removing at first_index repeatedly shifts the later ones
                // down.
                this[last_index]._first = first;
                int count = last_index - first_index;
                for (int i = 0; i < count; i++)
                {
                    RemoveAt(first_index);
                }
            }
            else
            {

                // Equal insertion points mean no existing range lies between first and last, so a
                // new range is inserted.
                if (first_index == last_index)
                {
                    Insert(first_index, new CodeRange(first, last));
                }
                else
                {
                    // last_index is the insertion point for last, one past the last range the
                    // span covers, so it is stepped back onto that range.
                    last_index--;
                    for (int i = 0; i < (last_index - first_index); i++)
                    {
                        RemoveAt(first_index + 1);
                    }
                    this[first_index]._first = first;
                    this[first_index]._last = last;
                }
            }
        }
         
        /// <summary>
        ///     Adds an array of characters to the CodeRanges.
        /// </summary>
        /// <param name="chars">
        ///     Array of Unicode characters.
        /// </param>
        public void Add(char[] chars)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                Add(chars[i]);
            }
        }

        /// <summary>
        ///     Adds all characters of a string to the CodeRanges.
        /// </summary>
        /// <param name="s">
        ///     String of Unicode characters.
        /// </param>
        public void Add(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                Add(s[i]);
            }
        }

        /// <summary>
        ///     Adds a specified character to the CodeRanges.
        /// </summary>
        /// <param name="c">
        ///     Unicode character.
        /// </param>
        public void Add(char c)
        {
            // A code not covered and not next to any range gets its own single-character range at
            // the sorted position.
            if (!DoAddFindRange(c, out int index))
            {
                Insert(index, new CodeRange(c));
            }
        }

        /// <summary>
        ///     Adds a CodeRange to the CodeRanges.
        /// </summary>
        /// <param name="cr">
        ///     The CodeRange to be added to this instance.
        /// </param>
        public void Add(CodeRange cr)
        {
            DoAddRange(cr._first, cr._last);
        }

        /// <summary>
        ///     Adds a continuous character range of a first and last character
        ///     to the CodeRanges.
        /// </summary>
        /// <param name="first">
        ///     The first Unicode character of the character range.
        /// </param>
        /// <param name="last">
        ///     The last Unicode character of the character range.
        /// </param>
        public void Add(char first, char last)
        {
            DoAddRange(first, last);
        }

        /// <summary>
        ///     Adds a CodeRange without checking for collisions to the CodeRanges.
        /// </summary>
        /// <param name="cr">
        ///     The CodeRange to add.
        /// </param>
        public void AddNoCheck(CodeRange cr)
        {

            // No sorting or merging is done, so callers must add ranges already in order and
            // non-overlapping. Clone and AssignFrom meet this by copying an existing valid list.
            base.Add(cr);
        }

        /// <summary>
        ///     Adds an Enumerated CodeRanges instance to the CodeRanges.
        /// </summary>
        /// <param name="crs">
        ///     The IEnumerable object.
        /// </param>
        public void Add(IEnumerable<CodeRange> crs)
        {
            foreach (CodeRange cr in crs)
            {
                Add(cr);
            }
        }

        /// <summary>
        ///     Returns a list of Unicode characters specified in the CodeRanges.
        /// </summary>
        public char[] GetGlyphs()
        {
            var glyphs = new List<char>();
            foreach (CodeRange cr in this)
            {
                // An int counter is used because a ushort counter would wrap after 0xFFFF and
                // never exceed a _last of 0xFFFF.
                for (int mc = cr._first; mc <= cr._last; mc++)
                {
                    glyphs.Add((char)mc);
                }
            }
            return glyphs.ToArray();
        }

        /// <summary>
        ///     Returns a clone of this instance.
        /// </summary>
        /// <returns>
        ///     A cloned instance of this instance.
        /// </returns>
        public CodeRanges Clone()
        {
            var mcrs = new CodeRanges();
            foreach (CodeRange cr in this)
            {
                mcrs.AddNoCheck(cr.Clone());
            }
            return mcrs;
        }

        /// <summary>
        ///     Assigns all ranges from a given CodeRanges instance to this instance.
        /// </summary>
        /// <param name="source">
        ///     The CodeRanges from which to assign the CodeRanges to this instance.
        /// </param>
        public void AssignFrom(CodeRanges source)
        {
            this.Clear();
            foreach (CodeRange cr in source)
            {
                this.AddNoCheck(cr.Clone());
            }
        }

        /// <summary>
        ///     Checks if all Unicode characters are contained by this instance.
        /// </summary>
        /// <returns>
        ///     true if all Unicode characters are contained by this instance,
        ///     false otherwise.
        /// </returns>
        public bool ContainsAllChars()
        {
            int cc = 0;
            foreach (CodeRange cr in this)
            {
                cc += cr.Last - cr.First + 1;
            }
            // Correct only because ranges never overlap: 0x10000 is every 16-bit code. Ranges
            // added through AddNoCheck that overlap could make the count wrong.
            return cc == 0x10000;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }

}
