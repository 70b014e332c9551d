/*
 * Wraps a one-argument function in a dictionary cache owned by that wrapper. A repeated argument
 * returns the stored result without calling the function again.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
	internal static class FuncExtensions
	{
		public static Func<T, TResult> Memoize<T, TResult>(this Func<T, TResult> func, bool threadSafe = false)
		{
			var mem = new Dictionary<T, TResult>();
			if (threadSafe)
			{
				// The lock covers only the lookup and the store, not the call to func. Two threads
				// that miss on the same key can both compute it, and the indexer assignment lets
				// the later result overwrite the earlier one instead of throwing.
				return x => {
					TResult result;
					lock (mem)
					{
						if (mem.TryGetValue(x, out result))
							return result;
					}
					result = func(x);
					lock (mem)
						mem[x] = result;
					return result;
				};
			}

			// There is no locking on this path.
			return x => {
				TResult result;
				if (mem.TryGetValue(x, out result))
					return result;
				result = func(x);
				mem.Add(x, result);
				return result;
			};
		}
	}
}
