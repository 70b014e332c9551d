/*
 * A list that searches with a comparer, returning a found flag plus an index through an out
 * parameter, in both generic and non-generic comparer forms, and that can sort itself with a
 * generic comparer.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface ISearchableList<T> : IList<T>
	{
		/// <summary>
		/// FindFirst and FindLast sit beside FindExact, so items that compare equal can be told
		/// apart by their position.
		/// </summary>
		bool FindExact(T obj, out int index, IComparer<T> comparer);
		bool FindFirst(T obj, out int index, IComparer<T> comparer);
		bool FindLast(T obj, out int index, IComparer<T> comparer);
		bool FindExact(object obj, out int index, System.Collections.IComparer comparer);
		bool FindFirst(object obj, out int index, System.Collections.IComparer comparer);
		bool FindLast(object obj, out int index, System.Collections.IComparer comparer);
		void Sort(IComparer<T> comparer);
	}
}
