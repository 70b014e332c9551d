using System.Collections.Generic;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Defines a method for comparing a pair of structures of type T.
    /// </summary>
    /// <typeparam name="T">The struct type.</typeparam>
    /// <remarks>
    /// This interfaces is the struct version of <see cref="IComparer{T}"/>.
    /// </remarks>
    internal interface IStructComparer<T> where T : struct
    {
        /// <summary>
        /// Compares two instances of type T and returns an integer that indicates
        /// their relative position in the sort order.
        /// </summary>
        int Compare(in T x, in T y);
    }
}
