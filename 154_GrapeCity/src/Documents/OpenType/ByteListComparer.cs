/*
 * Compares byte lists by content: lengths first, then byte by byte. The same comparer hashes them,
 * so byte lists can key dictionaries or sets by content. AreEquivalent adds null and empty
 * handling on top of Equals.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal class ByteListComparer : IEqualityComparer<IList<byte>>
    {
        public static readonly ByteListComparer Instance = new ByteListComparer();
        private ByteListComparer() { }

        /// <summary>
        /// Null and empty lists count as the same thing. Two such lists are equal, and one of them
        /// against a non-empty list is not. Only two non-empty lists reach the byte comparison.
        /// </summary>
        public static bool AreEquivalent(IList<byte> a, IList<byte> b)
        {
            bool aIsNullOrEmpty = a == null || a.Count <= 0;
            bool bIsNullOrEmpty = b == null || b.Count <= 0;
            if (aIsNullOrEmpty && bIsNullOrEmpty)
            {
                return true;
            }
            if (aIsNullOrEmpty ^ bIsNullOrEmpty)
            {
                return false;
            }
            return Instance.Equals(a, b);
        }

        /// <summary>
        /// Neither argument may be null; AreEquivalent is the null-tolerant entry point.
        /// </summary>
        public bool Equals(IList<byte> a, IList<byte> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }

        public int GetHashCode(IList<byte> a)
        {
            var hash = 0;
            foreach (byte b in a)
            {
                // Each byte folds in as hash*31 XOR byte, so order matters: [1,2] gives
                // (0*31^1)*31^2 = 31^2 = 29.
                hash = hash * 31 ^ b;
            }
            return hash;
        }
    }
}
