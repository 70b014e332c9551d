/*
 * Runs an action on each element of a sequence, and finds the zero-based position of the first
 * element equal to a value.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static partial class EnumerableExtensions2
	{
		internal static void ForEach<T>(this IEnumerable<T> source, Action<T> action) 
		{
			if (source == null)
                throw new ArgumentNullException("source");

			if (action == null)
                throw new ArgumentNullException("action");

			foreach (var t in source)
				action( t );
		}

		public static int IndexOf<T>(this IEnumerable<T> coll, T elt) 
		{
			int i = 0;
			foreach (T t in coll)
				if ( EqualityComparer<T>.Default.Equals( t, elt ) )
					return i;
				else 
					++i;
			// Reached when nothing matches or the sequence is empty.
			return -1;
		}
	}
}
