/*
 * Wraps a single value in an Observable and copies a list into a new ObservableCollection, turning
 * plain data into change-notifying model state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace GrapeCity.Viewer.Common.Model
{
	public static class ObservableExtensions
	{
		public static Observable<T> AsObservable<T>( this T value )
		{
			return new Observable<T> { Value = value };
		}

		public static ObservableCollection<T> AsObservableCollection<T>( this IList<T> list )
		{
			return new ObservableCollection<T>( list );
		}
	}
}
