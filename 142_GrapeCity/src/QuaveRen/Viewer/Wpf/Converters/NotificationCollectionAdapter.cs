namespace GrapeCity.QuaveRen.Viewer.Wpf.Converters
{
	using System;
	using System.Collections.ObjectModel;
	using GrapeCity.Viewer.Common;
	using GrapeCity.Viewer.Common.Implementation;

	/// <summary>
	/// Represents the adapter for a notification collection.
	/// </summary>
	/// <typeparam name="TSource">The type of the source collection.</typeparam>
	/// <typeparam name="TTarget">The type of the target collection.</typeparam>
	public class NotificationCollectionAdapter<TSource, TTarget> : ObservableCollection<TTarget>
	{
		private readonly INotificationCollection<TSource> _wrappedCollection;
		private readonly Func<TSource, int, TTarget> _convert;

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationCollectionAdapter{TSource, TTarget}"/> class.
		/// </summary>
		/// <param name="collection">A notification collection.</param>
		/// <param name="convert">Function conversion</param>
		public NotificationCollectionAdapter(INotificationCollection<TSource> collection, Func<TSource, int, TTarget> convert)
		{
			_wrappedCollection = collection;
			_convert = convert;
			for (int i = 0; i < collection.Count; i++)
			{
				Add(_convert(collection[i], i));
			}
			// Subscribing after the initial copy means every later change arrives as an event
			// applied to the already filled list.
			_wrappedCollection.CollectionChanged += OnWrappedSourceCollectionChanged;
		}

		private void OnWrappedSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs grapeCityArguments)
		{
			TTarget newItem;
			switch (grapeCityArguments.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// The converted item is appended, so order matches the source only when the
					// source adds at its end.
					newItem = _convert(_wrappedCollection[grapeCityArguments.NewStartingIndex], grapeCityArguments.NewStartingIndex);
					Add(newItem);
					break;
				case NotifyCollectionChangedAction.Remove:
					RemoveAt(grapeCityArguments.NewStartingIndex);
					break;
				case NotifyCollectionChangedAction.Replace:
					newItem = _convert(_wrappedCollection[grapeCityArguments.NewStartingIndex], grapeCityArguments.NewStartingIndex);
					this[grapeCityArguments.NewStartingIndex] = newItem;
					break;
				case NotifyCollectionChangedAction.Reset:
					Clear();
					for (int i = 0; i < _wrappedCollection.Count; i++)
					{
						Add(_convert(_wrappedCollection[i], i));
					}
					break;
				default:
					// Move, and any other action not listed, throws.
					throw new InvalidOperationException();
			}
		}
	}
}
