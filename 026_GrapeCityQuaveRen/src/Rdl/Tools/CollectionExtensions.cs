using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	/// <summary>
	/// Extension methods for useful collection operations.
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// Returns the total of lengths in the sequence.
		/// </summary>
		/// <param name="seq">The sequence of lengths whose sum is to be calculated.</param>
		/// <returns>The total sum of the sequence of lengths.</returns>
		public static Length Sum( this IEnumerable<Length> seq )
		{
			// Starts from Length.Zero, so an empty sequence gives zero rather than throwing like
			// Aggregate without a seed.
			return seq.Aggregate( Length.Zero, ( a, b ) => a + b );
		}

		/// <summary>
		/// Adds the range of collection items to the collection
		/// </summary>
		/// <typeparam name="TCollection">the collection type</typeparam>
		/// <typeparam name="TItem">the item type</typeparam>
		/// <param name="collection">the collection</param>
		/// <param name="items">the items to be added to the collection</param>
		public static TCollection AddRange<TCollection, TItem>( this TCollection collection, IEnumerable<TItem> items )
			where TCollection : ICollection<TItem>
		{
			// Null items leave the collection unchanged rather than throwing.
			if( items == null )
				return collection;

			foreach( var item in items )
				collection.Add( item );

			// Returns the same collection so calls can be chained.
			return collection;
		}

		internal static void ForEach<T>( this IEnumerable<T> enumerable, Action<T> action )
		{
			// The action runs on each item in order as the sequence is enumerated.
			foreach( T item in enumerable )
				action( item );
		}
	}
}
