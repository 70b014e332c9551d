/*
 * List contract extended with search and sort driven by a caller-supplied comparer, offered as
 * non-generic and typed overloads. FindExact, FindFirst and FindLast each return whether a match
 * exists and report a position through index.
 */
namespace VelneNo.Common
{
    using System.Collections;
    using System.Collections.Generic;

    internal interface ISortList<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    {
        bool FindExact(object obj, out int index, IComparer comparer);
        bool FindExact(T obj, out int index, IComparer<T> comparer);
        bool FindFirst(object obj, out int index, IComparer comparer);
        bool FindFirst(T obj, out int index, IComparer<T> comparer);
        bool FindLast(object obj, out int index, IComparer comparer);
        bool FindLast(T obj, out int index, IComparer<T> comparer);
        void Sort(IComparer<T> comparer);
    }
}
