using System;

namespace GrapeCity.Documents.Pdf.TextMap
{
    /// <summary>
    /// The data about the portion of the <see cref="ITextLine"/>.
    /// </summary>
    public struct TextLineFragment : IEquatable<TextLineFragment>
    {
        /// <summary>
        /// The index of the line.
        /// </summary>
        public int LineIndex;

        /// <summary>
        /// The index of the first character.
        /// </summary>
        public int StartIndex;

        /// <summary>
        /// The count of elements.
        /// </summary>
        public int Length;

        /// <summary>
        /// A length of -1 means the fragment runs to the end of the line; a length of 0 means an
        /// empty fragment.
        /// </summary>
        public TextLineFragment(int lineIndex, int startIndex, int length)
        {
            this.LineIndex = lineIndex;
            this.StartIndex = startIndex;
            this.Length = length;
        }

        #region IEquatable
        public bool Equals(TextLineFragment other)
        {
            return this.LineIndex == other.LineIndex && this.StartIndex == other.StartIndex && this.Length == other.Length;
        }

        public override int GetHashCode()
        {
            // XOR of the three fields is cheap, but it is order-insensitive, so swapped values
            // such as (1,2,3) and (2,1,3) share a hash.
            return this.LineIndex ^ this.StartIndex ^ this.Length;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TextLineFragment))
                return false;
            return this.Equals((TextLineFragment)obj);
        }

        public static bool operator ==(TextLineFragment v1, TextLineFragment v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(TextLineFragment v1, TextLineFragment v2)
        {
            return !v1.Equals(v2);
        }
        #endregion
    }
}
