using System;
using System.Globalization;

namespace GrapeCity.Documents.Pdf.Operators
{
    /// <summary>
    /// Specifies operator position in the <see cref="OperatorList"/>.
    /// </summary>
	public struct PdfOperatorPosition : IEquatable<PdfOperatorPosition>
    {
        #region static
        private const string EmptyText = "empty";

        /// <summary>
        /// Gets an empty PdfOperatorPosition object.
        /// </summary>
        public static readonly PdfOperatorPosition Empty = new PdfOperatorPosition();
        #endregion

        /// <summary>
        /// Gets the operator indexes at different content stream levels.
        /// </summary>
        public int[] Index;

        /// <summary>
        /// Creates a clone of this object.
        /// </summary>
        /// <returns></returns>
        public PdfOperatorPosition Clone()
        {
            // Copies the index array, so Inc, Push or Pop on the clone never change this position.
            return new PdfOperatorPosition { Index = Index != null ? (int[])Index.Clone() : null };
        }

        /// <summary>
        /// Compares the object with another one.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(PdfOperatorPosition other)
        {
            // Equality is defined by Compare, so two empty positions are equal whether Index is
            // null or a zero-length array.
            return Compare(this, other) == 0;
        }


        /// <summary>
        /// Returns hash code for the object. Is used internally. 
        /// </summary>
        public override int GetHashCode()
        {
            // Null and zero-length Index both hash to 0, matching Equals, which treats them as
            // equal.
            if (Index == null || Index.Length == 0)
                return 0;
            if (Index.Length == 1)
                return Index[0];
            // With two levels the first index goes into the high 16 bits and the second into the
            // low 16; for example {3, 5} gives 0x00030005.
            if (Index.Length == 2)
                return (Index[0] << 16) | (Index[1] & 0xffff);
            // Deeper positions XOR all levels, so positions whose indexes are permutations of each
            // other hash alike; Equals still tells them apart.
            int hash = Index[0];
            for (int i = 1; i < Index.Length; i++)
                hash ^= Index[i];
            return hash;
        }


        /// <summary>
        /// Checks whether the position belongs to the same content stream as another position.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool IsSameContentStreamWith(PdfOperatorPosition other)
        {
            // Positions at different nesting depths never share a content stream.
            if (Length != other.Length)
                return false;
            // Only the leading levels are compared; the last level is the operator's index within
            // its stream, so 2.4.1 and 2.4.7 share a stream.
            for (int i = Length - 1, n = 0; n < i; n++)
            {
                if (this.Index[n] != other.Index[n])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Increments last index value by the value provided.
        /// </summary>
        /// <param name="value"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Inc(int value)
        {
            // Throws when Index is null; Push or Create must have been called first.
            Inc(value, Index.Length - 1);
        }

        /// <summary>
        /// Increments index by the value provided at the specified level.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="level"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Inc(int value, int level)
        {
            Index[level] += value;
        }

        /// <summary>
        /// Increments last index value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Inc()
        {
            Index[Index.Length - 1]++;
        }


        /// <summary>
        /// Pushes new empty element to the position. Used for XO content streams.
        /// </summary>
        public void Push()
        {
            // Pushing onto an empty position starts a single level at index 0, not a new level
            // under an empty one.
            if (IsEmpty)
            {
                Index = new int[1];
                return;
            }
            // The new deepest level starts at 0, pointing at the first operator of the nested
            // stream.
            var ia = new int[Index.Length + 1];
            Array.Copy(Index, 0, ia, 0, Index.Length);
            Index = ia;
        }

        /// <summary>
        /// Removes last element from the index. Used for XO content streams.
        /// </summary>
        public void Pop()
        {
            // Popping the last level leaves Index null, so the position becomes empty again. Pop
            // on an empty position throws.
            if (Index.Length == 1)
            {
                Index = null;
                return;
            }
            var ia = new int[Index.Length - 1];
            Array.Copy(Index, 0, ia, 0, ia.Length);
            Index = ia;
        }

        /// <summary>
        /// Gets a value indicating that the object is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return Index == null || Index.Length == 0;
            }
        }

        /// <summary>
        /// Gets length of the operator position.
        /// </summary>
        public int Length
        {
            get{ return Index != null ? Index.Length : 0; }
        }

        /// <summary>
        /// Greater or equal operator.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator >=(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) >= 0;
        }

        /// <summary>
		/// Compares values.
		/// Returns the comparison result as the integer number expressed in -1, 0 or 1 values.
        /// </summary>
		/// <param name="v1"></param>
		/// <param name="v2"></param>
        /// <returns></returns>
        public static int Compare(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            // Compares level by level, like a lexicographic order; when one position is a prefix
            // of the other, the shorter one sorts first, so 2.4 comes before 2.4.0.
            var n1 = v1.Length;
            var n2 = v2.Length;
            var m = Math.Min(n1, n2);
            var i = 0;
            for (; i < m; i++)
            {
                // Subtracting two ints can overflow for extreme values; operator indexes stay
                // small and non-negative, so this does not arise in practice.
                var r = Math.Sign(v1.Index[i] - v2.Index[i]);
                if (r != 0)
                    return r;
            }
            // Empty positions have length 0, so they sort before every non-empty one.
            return Math.Sign(n1 - n2);
        }

        /// <summary>
        /// Greater operator.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator >(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) > 0;
        }


        /// <summary>
        /// Equality operator.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator ==(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return v1.Equals(v2);
        }

        /// <summary>
        /// Not equality operator.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator !=(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return !v1.Equals(v2);
        }

        /// <summary>
        /// Less or equal operator.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator <=(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) <= 0;
        }

        /// <summary>
        /// Less operator.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator <(PdfOperatorPosition v1, PdfOperatorPosition v2)
        {
            return Compare(v1, v2) < 0;
        }

        /// <summary>
        /// Compares the object with another one. For internal use only.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>True if the objects are equal and false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj is PdfOperatorPosition)
                return Equals((PdfOperatorPosition)obj);
            return false;
        }


        /// <summary>
        /// Converts the operator position to string representation.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            // The output is the same format TryParse reads: "empty", or indexes joined by dots
            // such as "3.0.12".
            if (IsEmpty)
                return EmptyText;
            if (Index.Length == 1)
                return Index[0].ToString(CultureInfo.InvariantCulture);
            var sb = new System.Text.StringBuilder(Index[0].ToString(CultureInfo.InvariantCulture));
            for (var i = 1; i < Index.Length; i++)
            {
                sb.Append('.');
                sb.Append(Index[i].ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts the string representation of a number to its <see cref="PdfOperatorPosition"/> equivalent.
        /// </summary>
        /// <param name="s">A string containing a value.</param>
        /// <param name="value">When this method returns, contains <see cref="PdfOperatorPosition"/> value equivalent of the number contained in s if 
        /// the conversion succeeded, or zero if the conversion failed.</param>
        /// <returns></returns>
        public static bool TryParse(string s, out PdfOperatorPosition value)
        {
            value = Empty;
            // Null, empty text and "empty" all parse successfully to Empty; any other input must
            // be dot-separated integers.
            if (String.IsNullOrEmpty(s) || s == EmptyText)
                return true;
            var sa = s.Split('.');
            var ia = new int[sa.Length];
            for (var i = 0; i < ia.Length; i++)
            {
                // A failed element returns false, leaving value as Empty rather than partly
                // filled.
                if (!Int32.TryParse(sa[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out ia[i]))
                    return false;
            }
            value.Index = ia;
            return true;
        }

        /// <summary>
        /// Creates new instance of the object.
        /// </summary>
        /// <param name="length">Specifies number of elements in the operator position.</param>
        /// <returns></returns>
        public static PdfOperatorPosition Create(int length = 1)
        {
            // All levels start at 0. A length of 0 gives a zero-length array, which still counts
            // as empty.
            return new PdfOperatorPosition { Index = new int[length] };
        }
    }
}
