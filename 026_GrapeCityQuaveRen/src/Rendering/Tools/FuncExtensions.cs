using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// Provides static extension methods for <see cref="Func{T}"/>.
	/// </summary>
	public static class FuncExtensions
	{
		private class Tuple2Comparer<T1, T2> : IEqualityComparer<Tuple<T1, T2>>
		{
			public bool Equals(Tuple<T1, T2> x, Tuple<T1, T2> y)
			{
				if (ReferenceEquals(x, y)) return true;
				// Tuples of different runtime types are never equal here, even if their items are
				// equal.
				if (x.GetType() != y.GetType()) return false;
				return EqualityComparer<T1>.Default.Equals(x.Item1, y.Item1) &&
					   EqualityComparer<T2>.Default.Equals(x.Item2, y.Item2);
			}

			public int GetHashCode(Tuple<T1, T2> obj)
			{
				unchecked
				{
					// Multiplying by 397 before XOR keeps (a,b) and (b,a) from always hashing
					// alike; unchecked lets it wrap on overflow.
					return (EqualityComparer<T1>.Default.GetHashCode(obj.Item1)*397) ^ EqualityComparer<T2>.Default.GetHashCode(obj.Item2);
				}
			}
		}

		private class Tuple3Comparer<T1, T2, T3> : IEqualityComparer<Tuple<T1, T2, T3>>
		{
			public bool Equals(Tuple<T1, T2, T3> x, Tuple<T1, T2, T3> y)
			{
				if (ReferenceEquals(x, y)) return true;
				return EqualityComparer<T1>.Default.Equals(x.Item1, y.Item1) &&
					   EqualityComparer<T2>.Default.Equals(x.Item2, y.Item2) &&
					   EqualityComparer<T3>.Default.Equals(x.Item3, y.Item3);
			}

			public int GetHashCode(Tuple<T1, T2, T3> obj)
			{
				unchecked
				{
					int hashCode = EqualityComparer<T1>.Default.GetHashCode(obj.Item1);
					hashCode = (hashCode*397) ^ EqualityComparer<T2>.Default.GetHashCode(obj.Item2);
					hashCode = hashCode ^ EqualityComparer<T3>.Default.GetHashCode(obj.Item3);
					return hashCode;
				}
			}
		}

		/// <summary>Enables memoization for the specified function. </summary>
		/// <returns>Memoized function.</returns>
		/// <param name="func">The function to memoize.</param>
		/// <param name="threadSafe">Specifies if the memoized function can be simultaneously called.</param>
		/// <param name="comparer">Specifies the <see cref="IEqualityComparer{T}" /> implementation to use when comparing values in the collection.</param>
		/// <param name="useCacheCondition">Returns true if memoization is to be used for this input</param>
		public static Func<T, TResult> Memoize<T, TResult>(this Func<T, TResult> func, bool threadSafe = false, IEqualityComparer<T> comparer = null,
			Func<T, bool> useCacheCondition = null)
		{
			// A null function gives null rather than throwing.
			if (func == null)
				return null;

			// Results are kept for the lifetime of the returned delegate with no eviction, so
			// memory grows with every distinct input. Dictionary does not accept null keys, so a
			// null argument throws on lookup.
			IDictionary<T, TResult> mem = threadSafe
													? (comparer != null ? new ConcurrentDictionary<T, TResult>(comparer) : new ConcurrentDictionary<T, TResult>())
													: (comparer != null ? new Dictionary<T, TResult>(comparer) : new Dictionary<T, TResult>());
			Func<T, TResult> act = x =>
			{
				TResult result;
				// On the thread-safe path, two callers can both miss and both run func; the last
				// write wins.
				if (mem.TryGetValue(x, out result)) return result;
				result = func(x);
				mem[x] = result;
				return result;
			};

			if (useCacheCondition != null)
				return x => useCacheCondition(x) ? act(x) : func(x);
			else
				return act;
		}

		/// <summary>Enables memoization for the specified function. </summary>
		/// <returns>Memoized function.</returns>
		/// <param name="func">The function to memoize.</param>
		/// <param name="threadSafe">Specifies if the memoized function can be simultaneously called.</param>
		/// <param name="useCacheCondition">Returns true if memoization is to be used for this input</param>
		public static Func<T1, T2, TResult> Memoize<T1, T2, TResult>(this Func<T1, T2, TResult> func, bool threadSafe = false,
			Func<T1, T2, bool> useCacheCondition = null)
		{
			var memFunc = new Func<Tuple<T1, T2>, TResult>(p => func(p.Item1, p.Item2)).Memoize(threadSafe, new Tuple2Comparer<T1, T2>(), useCacheCondition == null ? null : new Func<Tuple<T1, T2>, bool>(tuple => useCacheCondition(tuple.Item1, tuple.Item2)));
			// Each call allocates a tuple key; the comparer gives value equality on the two
			// arguments.
			return (p1, p2) => memFunc(Tuple.Create(p1, p2));
		}

		/// <summary>Enables memoization for the specified function. </summary>
		/// <returns>Memoized function.</returns>
		/// <param name="func">The function to memoize.</param>
		/// <param name="threadSafe">Specifies if the memoized function can be simultaneously called.</param>
		public static Func<T1, T2, T3, TResult> Memoize<T1, T2, T3, TResult>(this Func<T1, T2, T3, TResult> func, bool threadSafe = false)
		{
			var memFunc = new Func<Tuple<T1, T2, T3>, TResult>(p => func(p.Item1, p.Item2, p.Item3)).Memoize(threadSafe, new Tuple3Comparer<T1, T2, T3>());
			return (p1, p2, p3) => memFunc(Tuple.Create(p1, p2, p3));
		}

		/// <summary>Memoizes the function only for the arguments that <paramref name="canCache"/> accepts; the others are computed each time.</summary>
		public static Func<T1, T2, T3, TResult> Memoize<T1, T2, T3, TResult>(this Func<T1, T2, T3, TResult> func, bool threadSafe, Func<T1, T2, T3, bool> canCache)
		{
			var memFunc = func.Memoize(threadSafe);
			return (p1, p2, p3) => canCache(p1, p2, p3) ? memFunc(p1, p2, p3) : func(p1, p2, p3);
		}
	}
}
