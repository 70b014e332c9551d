/*
 * Helpers for null-safe member chains, side-effect passthrough, breadth-first search, endless
 * generated sequences and positional lookup. The longer GetSafe overloads nest the single-step
 * one, so a null at any step stops the chain and yields null. The class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen
{
	internal static class CoreExtensions
	{
		/// <summary>
		/// Applies f1 only to a non-null value; a null returned by f1 itself is passed on unchanged
		/// to the next step.
		/// </summary>
		public static T2 GetSafe<T1, T2>(this T1 value, Func<T1, T2> f1)
			where T1 : class
			where T2 : class
		{
			if (value == null) return default(T2);
			return f1(value);
		}

		public static T3 GetSafe<T1, T2, T3>(this T1 value, Func<T1, T2> f1, Func<T2, T3> f2)
			where T1 : class
			where T2 : class
			where T3 : class
		{
			return GetSafe(GetSafe(value, f1), f2);
		}

		public static T4 GetSafe<T1, T2, T3, T4>(this T1 value, Func<T1, T2> f1, Func<T2, T3> f2, Func<T3, T4> f3)
			where T1 : class
			where T2 : class
			where T3 : class
			where T4 : class
		{
			return GetSafe(GetSafe(GetSafe(value, f1), f2), f3);
		}

		public static T5 GetSafe<T1, T2, T3, T4, T5>(this T1 value, Func<T1, T2> f1, Func<T2, T3> f2, Func<T3, T4> f3,
			Func<T4, T5> f4)
			where T1 : class
			where T2 : class
			where T3 : class
			where T4 : class
			where T5 : class
		{
			return GetSafe(GetSafe(value, f1, f2, f3), f4);
		}

		public static Func<T, T> Tap<T>(Action<T> action)
		{
			return new Func<T, T>(arg =>
			{
				action(arg);
				return arg;
			}
			);
		}

		public static void IfNotNull<T>(this T value, Action<T> action)
			where T : class
		{
			if (value != null)
				action(value);
		}

		/// <summary>
		/// Tests every item of one level before any child of it, recursing once per level, and
		/// returns default(T) once a level is empty; getChildren must not return null.
		/// </summary>
		public static T BreadthFindFirst<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren, Predicate<T> predicate)
		{
			if (!items.Any()) return default(T);

			var children = new List<T>();
			foreach (var item in items)
			{
				if (predicate(item))
				{
					return item;
				}

				children.AddRange(getChildren(item));
			}

			return BreadthFindFirst(children, getChildren, predicate);
		}

		internal static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (action == null)
				throw new ArgumentNullException("action");

			foreach (var item in source)
				action(item);
		}

		/// <summary>
		/// Lazy and endless: f runs only as elements are pulled, so MakeStream(1, x =&gt; x *
		/// 2).Take(4) gives 1, 2, 4, 8, and an unbounded loop over it never ends.
		/// </summary>
		public static IEnumerable<T> MakeStream<T>(T initialElement, Func<T, T> f)
		{
			yield return initialElement;
			var element = initialElement;
			while (true)
			{
				element = f(element);
				yield return element;
			}
		}

		/// <summary>
		/// Gives the zero-based position of the first element equal by default equality, e.g. 1 for
		/// "b" in {"a", "b"}, or -1 if none matches.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> coll, T elt)
		{
			var i = 0;

			foreach (var e in coll)
			{
				if (EqualityComparer<T>.Default.Equals(e, elt))
				{
					return i;
				}

				i++;
			}

			return -1;
		}
	}
}
