using System;
using GrapeCity.QuaveRen.Viewer.Wpf.View;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using NotifyCollectionChangedAction = GrapeCity.Viewer.Common.NotifyCollectionChangedAction;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Converters
{
	using System.Collections.ObjectModel;
	/// <summary>
	/// A collection that mirrors a notification collection and converts each item with the given
	/// function, taking the source item and its index.
	/// </summary>
	public class NotificationCollectionAdapter<TSource, TTarget> : ObservableCollection<TTarget>
	{
		private readonly INotificationCollection<TSource> _wrappedCollection;
		private readonly Func<TSource, int, TTarget> _convert;

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationCollectionAdapter{TSource,TTarget}"/> class by using the specified function to convert <see cref="INotificationCollection{T}"/> to a <see cref="ObservableCollection{TTarget}"/>.
		/// </summary>
		/// <param name="collection">The <see cref="INotificationCollection{T}"/> instance to wrap.</param>
		/// <param name="convert">The <see cref="Func{TSource,TResult}"/> delegate to perform for conversion.</param>
		public NotificationCollectionAdapter( INotificationCollection<TSource> collection, Func<TSource, int, TTarget> convert )
		{
			_wrappedCollection = collection;
			_convert = convert;

			// Existing items are copied first and then the handler is attached; nothing ever
			// detaches it, so the source keeps this adapter alive.
			for ( int i = 0; i < collection.Count; i++ )
			{
				TTarget target = _convert( collection[i], i );
				Add( target );
			}

			_wrappedCollection.CollectionChanged += OnWrappedSourceCollectionChanged;
		}

		/// <summary>
		/// Handles the <see cref="INotificationCollection{TSource}.CollectionChanged"/> event of the wrapped collection
		/// and applies the change to this collection.
		/// </summary>
		/// <param name="sender">The source for the <see cref="INotificationCollection{TSource}.CollectionChanged"/> event.</param>
		/// <param name="grapeCityArguments">The event arguments for the event.</param>
		private void OnWrappedSourceCollectionChanged( object sender, GrapeCity.Viewer.Common.NotifyCollectionChangedEventArgs grapeCityArguments )
		{
			TTarget target;
			switch ( grapeCityArguments.Action )
			{
				case NotifyCollectionChangedAction.Add:
					// Only the item at NewStartingIndex is converted and it is appended at the
					// end, so each Add notification carries one item and is expected at the end of
					// the source.
					target = _convert( _wrappedCollection[grapeCityArguments.NewStartingIndex], grapeCityArguments.NewStartingIndex );

					Add( target );
					break;

				case NotifyCollectionChangedAction.Remove:
					// Removal uses NewStartingIndex as the position of the removed item.
					RemoveAt( grapeCityArguments.NewStartingIndex );
					break;

				case NotifyCollectionChangedAction.Replace:
					target = _convert( _wrappedCollection[grapeCityArguments.NewStartingIndex], grapeCityArguments.NewStartingIndex );

					// Replace puts the new item at that position in place of the existing one.
					this[grapeCityArguments.NewStartingIndex] = target;
					break;

				case NotifyCollectionChangedAction.Reset:
					// Clearing raises a change notification for bound views; the remaining source
					// items are then copied again.
					Clear();
					for ( int i = 0; i < _wrappedCollection.Count; i++ )
					{
						Add( _convert( _wrappedCollection[i], i ) );
					}
					break;

				default:
					// Actions not handled above, such as Move, throw.
					throw new InvalidOperationException();
			}
		}
	}
}
