/*
 * Compares objects by identity alone, so two arguments are equal only when they are the same
 * instance, and hashes come from the runtime identity hash, never from any override.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Core
{
    internal sealed class ReferenceComparer : IEqualityComparer, IEqualityComparer<object>
    {
        private static readonly ReferenceComparer instance = new ReferenceComparer();

        public static ReferenceComparer Instance => instance;

        public new bool Equals(object x, object y)
        {
            return x == y;
        }

        public int GetHashCode(object obj)
        {
            // RuntimeHelpers.GetHashCode ignores overridden GetHashCode and returns 0 for null,
            // which keeps hashing consistent with the reference comparison in Equals.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
