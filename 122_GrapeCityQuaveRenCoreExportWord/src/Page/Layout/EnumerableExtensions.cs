/*
 * Sequence helpers: ForEach runs an action per item, optionally with its zero-based position;
 * SkipLastIf drops the final item when a predicate accepts it; Or yields the source, or the
 * alternative only if the source is empty.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class EnumerableExtensions
	{
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source)
				action(item);
		}
		public static void ForEach<T>(this IEnumerable<T> source, Action<int, T> action)
		{
			var index = 0;
			foreach (var item in source)
			{
				action(index, item);
				index++;
			}
		}

		/// <summary>
		/// Each item waits until the next one is read, so only the last item reaches the predicate;
		/// e.g. 1,2,3 with x == 3 gives 1,2.
		/// </summary>
		public static IEnumerable<T> SkipLastIf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			T item;
			using (var enumerator = source.GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					for (;;)
					{
						item = enumerator.Current;
						if (!enumerator.MoveNext())
							break;
						yield return item;
					}
					if (!predicate(item))
						yield return item;
				}
			}
		}
		public static IEnumerable<T> Or<T>(this IEnumerable<T> source, IEnumerable<T> alternative)
		{
			var any = false;
			using (var enumerator = source.GetEnumerator())
				if (enumerator.MoveNext())
				{
					any = true;
					do
						yield return enumerator.Current;
					while (enumerator.MoveNext());
				}
			if (!any)
				using (var enumerator = alternative.GetEnumerator())
					while (enumerator.MoveNext())
						yield return enumerator.Current;
		}
	}
}
