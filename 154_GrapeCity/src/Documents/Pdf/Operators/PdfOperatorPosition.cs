/*
 * Identifies an operator's place as a path of integer indexes, outermost nesting level first, such
 * as "3.0.7". All elements but the last pick the content stream, and the last counts operators
 * inside it, which is how IsSameContentStreamWith reads it. Push and Pop replace the array with
 * one level more or less, while the Inc overloads change the array in place. Because the struct
 * holds an array reference, a plain copy shares the array with the original until Clone, Push or
 * Pop replaces it, so Inc on one copy shows in the other. Comparison, hashing, ToString and
 * TryParse all treat a null or zero-length array as the empty position.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace GrapeCity.Documents.Pdf.Operators
{
    public struct PdfOperatorPosition : IEquatable<PdfOperatorPosition>
    {
        /// <summary>
        /// One element per nesting level, outermost first.
        /// </summary>
        public int[] Index;

        /// <summary>
        /// Text that ToString gives for the empty position and that TryParse maps back to Empty.
        /// </summary>
        const string EmtpyString = "empty";

        /// <summary>
        /// Default value, with Index null.
        /// </summary>
        public static readonly PdfOperatorPosition Empty;

        /// <summary>
        /// True when lengths match and every level except the last agrees. For example, 2.5.1 and
        /// 2.5.9 give true, while 2.5 and 2.5.1 give false. Any two one-level positions, or two
        /// empty ones, give true because the loop runs zero times.
        /// </summary>
        public bool IsSameContentStreamWith(PdfOperatorPosition other)
        {
            if (Length != other.Length)
            {
                return false;
            }

            var length = Length - 1;
            for (var i = 0; i < length; i++)
            {
                if (Index[i] != other.Index[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the array so that later Inc calls on either value leave the other unchanged.
        /// </summary>
        public PdfOperatorPosition Clone()
        {
            return new PdfOperatorPosition
            {
                Index = Index != null ? (int[])Index.Clone() : null
            };
        }

        /// <summary>
        /// Adds value to the innermost level. The position must not be empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Inc(int value)
        {
            Inc(value, Index.Length - 1);
        }

        /// <summary>
        /// level is a zero-based index counted from the outermost level.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Inc(int value, int level)
        {
            Index[level] += value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Inc()
        {
            Index[Index.Length - 1]++;
        }

        /// <summary>
        /// For example, {3,0,7} prints as "3.0.7" in invariant culture.
        /// </summary>
        public override string ToString()
        {
            if (IsEmpty)
            {
                return EmtpyString;
            }
            if (Index.Length == 1)
            {
                return Index[0].ToString(CultureInfo.InvariantCulture);
            }
            var result = new StringBuilder(Index[0].ToString(CultureInfo.InvariantCulture));
            for (var i = 1; i < Index.Length; i++)
            {
                result.Append('.');
                result.Append(Index[i].ToString(CultureInfo.InvariantCulture));
            }
            return result.ToString();
        }

        public bool IsEmpty => Index == null || Index.Length == 0;

        public int Length
        {
            get
            {
                if (Index != null)
                {
                    return Index.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Lexicographic order, where a shorter prefix sorts first. For example, 2.5 &lt; 2.5.0
        /// &lt; 2.6, and two empty positions compare as 0.
        /// </summary>
        public static int Compare(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            int len1 = v1.Length;
            int len2 = v2.Length;
            int len = Math.Min(len1, len2);

            for (int i = 0; i < len; i++)
            {
                int cmp = Math.Sign(v1.Index[i] - v2.Index[i]);
                if (cmp != 0)
                {
                    return cmp;
                }
            }

            return Math.Sign(len1 - len2);
        }

        /// <summary>
        /// Null, "" and "empty" all succeed with Empty. Any segment that is not an integer,
        /// including the empty segment in "1..2", returns false and leaves value as Empty.
        /// </summary>
        public static bool TryParse(string s, out PdfOperatorPosition value)
        {
            value = Empty;

            if (string.IsNullOrEmpty(s) || s == EmtpyString)
            {
                return true;
            }

            var splitString = s.Split(new [] { '.' });
            var value1 = new int[splitString.Length];
            for (var i = 0; i < value1.Length; i++)
            {
                if (!int.TryParse(splitString[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out value1[i]))
                {
                    return false;
                }
            }

            value.Index = value1;

            return true;
        }

        /// <summary>
        /// Every level starts at 0, with a single level by default.
        /// </summary>
        public static PdfOperatorPosition Create(int length = 1)
        {
            return new PdfOperatorPosition
            {
                Index = new int[length]
            };
        }

        /// <summary>
        ///     Adds a nesting level to the position.
        /// </summary>
        public void Push()
        {
            // Appends a new level set to 0. For example, {3,4} becomes {3,4,0}, and an empty
            // position becomes {0}.
            if (IsEmpty)
            {
                Index = new int[1];
            }
            else
            {
                var temp = new int[Index.Length + 1];
                Array.Copy(Index, 0, temp, 0, Index.Length);
                Index = temp;
            }
        }

        /// <summary>
        ///     Removes the last nesting level from the position.
        /// </summary>
        public void Pop()
        {
            // Drops the innermost level. A single level becomes null, which is the empty position.
            // The position must not already be empty.
            if (Index.Length == 1)
            {
                Index = null;
            }
            else
            {
                var temp = new int[Index.Length - 1];
                Array.Copy(Index, 0, temp, 0, temp.Length);
                Index = temp;
            }
        }

        public static bool operator ==(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return !v1.Equals(v2);
        }

        public static bool operator >=(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) >= 0;
        }

        public static bool operator >(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) > 0;
        }

        public static bool operator <=(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) <= 0;
        }

        public static bool operator <(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) < 0;
        }

        /// <summary>
        /// Compares by content through Compare, so two distinct arrays holding {1,2} are equal.
        /// </summary>
        public bool Equals(PdfOperatorPosition other)
        {
            return Compare(this, other) == 0;
        }

        public override bool Equals(object obj)
        {
            if (obj is PdfOperatorPosition position)
            {
                return Equals(position);
            }
            return false;
        }

        /// <summary>
        /// Equal contents always hash alike, which keeps the hash consistent with Equals. Two
        /// levels pack the first into the high bits, so {1,2} gives 65538. Longer paths XOR every
        /// level, so {1,2,3} gives 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (Index == null || Index.Length == 0)
            {
                return 0;
            }
            
            if (Index.Length == 1)
            {
                return Index[0];
            }
            
            if (Index.Length == 2)
            {
                return (Index[0] << 16) | (Index[1] & 0xffff);
            }
            
            var result = Index[0];
            for (var i = 1; i < Index.Length; i++)
            {
                result ^= Index[i];
            }
            return result;
        }
    }
}
