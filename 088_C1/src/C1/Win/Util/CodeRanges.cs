/*
 * Keeps a sorted list of disjoint CodeRange entries and grows it as characters or ranges are
 * added. FindCode is a binary search that also extends a range by one when the code touches it,
 * merging neighbors that then meet. Add(char) and AddInternal build on the indices FindCode
 * returns. GetGlyphs expands the ranges back into chars, while Clone and AssignFrom copy entries
 * without merging.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace C1.Win.Util
{
    internal class CodeRanges : List<CodeRange>, ICloneable
    {
        /// <summary>
        /// Returns true when code lies inside a range or was joined onto one, with idx on that
        /// range; otherwise it returns false, with idx at the insertion point that keeps the list
        /// sorted.
        /// </summary>
        private bool FindCode(ushort code, out int idx)
        {
            if (Count == 0)
            {
                idx = 0;
                return false;
            }

            int a = 0;
            int b = Count - 1;

            do
            {
                idx = ((b - a) / 2) + a;
                var cr = this[idx];
                if (code >= cr._first && code <= cr._last)
                {
                    return true;
                }
                // The ushort values are promoted to int, so a range starting at 0 yields -1 here
                // and never matches.
                if (cr._first - 1 == code)
                {
                    cr._first = code;
                    if (idx > 0 && this[idx]._first - this[idx - 1]._last <= 1)
                    {
                        this[idx - 1]._last = this[idx]._last;
                        RemoveAt(idx);
                        idx--;
                    }
                    return true;
                }
                // Example: with [10-20] and [22-30], code 21 extends the first range to [10-21];
                // the gap to 22 is now 1, so the second range takes first 10 and the first is
                // removed, leaving [10-30].
                if (cr._last + 1 == code)
                {
                    cr._last = code;
                    if (idx < Count - 1 && (this[idx + 1]._first - this[idx]._last) <= 1)
                    {
                        this[idx + 1]._first = this[idx]._first;
                        RemoveAt(idx);
                    }
                    return true;
                }
                if (cr._last < code)
                {
                    a = idx + 1;
                }
                else
                {
                    b = idx - 1;
                }
            } while (a <= b);

            idx = a;
            return false;
        }

        private void AddInternal(ushort first, ushort last)
        {
            int a;
            var aIsset = FindCode(first, out a);
            int b;
            var bIsset = FindCode(last, out b);

            // Example: with [10-20], [30-40] and [50-60], adding 15..55 finds 15 in range 0 and 55
            // in range 2, so last becomes 60. Two removals at index 1 then drop the later ranges,
            // and range 0 becomes [10-60].
            if (aIsset)
            {
                if (bIsset)
                {
                    last = this[b]._last;
                }
                else
                {
                    // b was an insertion point, so the last range lying below last sits at b - 1.
                    --b;
                }

                for (var i = 0; i < b - a; i++)
                {
                    RemoveAt(a + 1);
                }

                this[a]._last = last;
            }
            else if (bIsset)
            {
                // Range b takes the new start; then the b - a ranges from a up to b - 1 are
                // removed, which shifts range b to index a.
                this[b]._first = first;
                for (var i = 0; i < b - a; i++)
                {
                    RemoveAt(a);
                }
            }
            else
            {
                if (a == b)
                {
                    // No range lies between the two insertion points, so a fresh range is
                    // inserted.
                    Insert(a, new CodeRange(first, last));
                }
                else
                {
                    // Both ends fell outside every range, so the ranges from a up to the insertion
                    // point for last are replaced by one range; b steps back to the last of them.
                    --b;

                    for (var i = 0; i < b - a; i++)
                    {
                        RemoveAt(a + 1);
                    }

                    this[a]._first = first;
                    this[a]._last = last;
                }
            }
        }

        public void Add(char[] chars)
        {
            for (var i = 0; i < chars.Length; i++)
            {
                Add(chars[i]);
            }
        }

        public void Add(string s)
        {
            for (var i = 0; i < s.Length; i++)
            {
                Add(s[i]);
            }
        }

        public void Add(char c)
        {
            int idx;
            if (!FindCode(c, out idx))
            {
                this.Insert(idx, new CodeRange(c));
            }
        }

        public void Add(CodeRange cr)
        {
            AddInternal(cr._first, cr._last);
        }

        public void Add(char first, char last)
        {
            AddInternal(first, last);
        }

        public void AddNoCheck(CodeRange cr)
        {
            // Appends without searching or merging; the list stays sorted and disjoint only if cr
            // already fits after the last entry.
            base.Add(cr);
        }

        public void Add(IEnumerable<CodeRange> crs)
        {
            foreach (var cr in crs)
            {
                Add(cr);
            }
        }

        public char[] GetGlyphs()
        {
            List<char> res = new List<char>();
            foreach (var range in this)
            {
                for (int i = range._first; i <= range._last; i++)
                {
                    res.Add((char)i);
                }
            }
            return res.ToArray();
        }

        public CodeRanges Clone()
        {
            var res = new CodeRanges();
            foreach (var cr in this)
            {
                res.AddNoCheck(cr.Clone());
            }
            return res;
        }

        public void AssignFrom(CodeRanges source)
        {
            this.Clear();
            foreach (var cr in source)
            {
                this.AddNoCheck(cr.Clone());
            }
        }

        public bool ContainsAllChars()
        {
            int count = 0;
            foreach(var cr in this)
            {
                count += cr.Last - cr.First + 1;
            }
            // Full coverage means the range sizes sum to 65536, the number of UTF-16 code units.
            return count == UInt16.MaxValue + 1;
        }
        
        #region ** ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
