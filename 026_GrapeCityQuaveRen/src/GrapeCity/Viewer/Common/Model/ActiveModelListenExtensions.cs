/*
 * Turns property-change and collection-change events into subscriptions that are each returned as
 * an IDisposable. The basic Listen attaches a PropertyChanged handler and returns a disposable
 * built around the matching removal. The typed overloads filter that stream by the member name
 * taken from a lambda body. Chained overloads go through ListenImpl, which listens on an outer
 * property and moves an inner subscription to whatever object that property currently holds.
 * Observe, ObserveRange and ObserveList keep per-value or per-item subscriptions in closure state,
 * disposing each one when its value is replaced, its item leaves the watched window or list, or
 * the whole subscription is disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Model
{
	public static class ActiveModelListenExtensions
	{
		/// <summary>
		/// Passes args.PropertyName through unfiltered, so a null or empty name reaches the action
		/// unchanged.
		/// </summary>
		public static IDisposable Listen<TModel>(this TModel model, Action<string> action) where TModel : INotifyPropertyChanged {
			PropertyChangedEventHandler handler = (sender, args) =>
				 action(args.PropertyName);
			model.PropertyChanged += handler;

			// The handler delegate is held in a local so the very same instance can be removed;
			// the model is passed to DisposeAction together with the removal lambda.
			return new DisposeAction<TModel>(m =>
				 m.PropertyChanged -= handler, model);
		}

		/// <summary>
		/// Runs action only when the raised name equals the member named by getter1, so a
		/// notification with a null or empty name never matches.
		/// </summary>
		public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action action)
			where TModel : INotifyPropertyChanged {
			// The name is read once, from the lambda body rather than a value: m => m.A.B yields
			// "B", and a body that is not a member access, such as a method call, makes
			// GetPropertyName throw InvalidCastException here.
			string memberName = GetPropertyName(model, getter1);
			return Listen(model, propertyName => {
				if (propertyName == memberName)
					action();
			});
		}

		public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action<TModel> action)
			where TModel : INotifyPropertyChanged {
			string memberName = GetPropertyName(model, getter1);
			return Listen(model, propertyName => {
				if (propertyName == memberName)
					action(model);
			});
		}

		/// <summary>
		/// Action fires when getter1's property changes on model, and also when getter2's property
		/// changes on whatever object that property currently holds.
		/// </summary>
		public static IDisposable Listen<TModel1, TModel2, TValue>(this TModel1 model,
			Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TValue>> getter2, Action action)
			where TModel1 : class, INotifyPropertyChanged where TModel2 : class, INotifyPropertyChanged {
			return ListenImpl(model, getter1, action, model2 => Listen(model2, getter2, action));
		}

		/// <summary>
		/// Recurses into the two-level overload for the inner object, so each level is re-attached
		/// whenever its parent property changes.
		/// </summary>
		public static IDisposable Listen<TModel1, TModel2, TModel3, TValue>(this TModel1 model, Expression<Func<TModel1, TModel2>> getter1,
			Expression<Func<TModel2, TModel3>> getter2, Expression<Func<TModel3, TValue>> getter3, Action action)
			where TModel1 : class, INotifyPropertyChanged where TModel2 : class, INotifyPropertyChanged
			where TModel3 : class, INotifyPropertyChanged {
			return ListenImpl(model, getter1, action, model2 => Listen(model2, getter2, getter3, action));
		}

		/// <summary>
		/// innerDisposable is shared by subscribe and the returned disposable; it always refers to
		/// the subscription on the inner object seen most recently.
		/// </summary>
		private static IDisposable ListenImpl<TModel1, TModel2>(TModel1 model, Expression<Func<TModel1, TModel2>> getter1,
			Action action, Func<TModel2, IDisposable> innerModelAction)
			where TModel1 : class, INotifyPropertyChanged where TModel2 : class, INotifyPropertyChanged {
			if (model == null)
				throw new ArgumentNullException("model");

			IDisposable innerDisposable = null;
			Action subscribe = () => {
				// The old inner subscription is dropped first so a replaced inner object stops
				// triggering action; a null inner value leaves no inner subscription until the
				// outer property changes again.
				if (innerDisposable != null) {
					innerDisposable.Dispose();
					innerDisposable = null;
				}

				// The expression is compiled again on every call; only its delegate form can read
				// the current value.
				TModel2 model2 = getter1.Compile().Invoke(model);
				if (model2 != null) {
					innerDisposable = innerModelAction(model2);
				}
			};

			// On an outer change the inner listener is moved before action runs, so action already
			// sees the new inner object wired up.
			IDisposable modelDisposable = Listen(model, getter1, () => {
				subscribe();
				action();
			});

			// Attaches to the inner object present now without calling action.
			subscribe();

			return new DisposeAction<bool>(b => {
				if (innerDisposable != null)
					innerDisposable.Dispose();
				if (modelDisposable != null)
					modelDisposable.Dispose();
			}, true);
		}

		/// <summary>
		/// Reports each CollectionChanged args of the collection held in getter1's property, plus a
		/// synthetic Reset whenever the property itself is assigned a new collection.
		/// </summary>
		public static IDisposable ListenCollection<TModel, TValue>(this TModel model,
			Expression<Func<TModel, TValue>> getter1,
			Action<NotifyCollectionChangedEventArgs> action)
			where TModel : class, INotifyPropertyChanged where TValue : class, INotifyCollectionChanged {
			// Builds a fresh handler for each collection, so the removal in its disposable
			// detaches exactly that handler.
			Func<TValue, IDisposable> collectionAction = collection => {
				NotifyCollectionChangedEventHandler collectionChangedHandler = (sender, args) => action(args);
				collection.CollectionChanged += collectionChangedHandler;

				return new DisposeAction<TValue>(m =>
					m.CollectionChanged -= collectionChangedHandler, collection);
			};

			IDisposable innerDisposable = null;
			Action subscribe = () => {
				if (innerDisposable != null) {
					innerDisposable.Dispose();
					innerDisposable = null;
				}

				TValue model2 = getter1.Compile().Invoke(model);
				if (model2 != null) {
					innerDisposable = collectionAction(model2);
				}
			};

			// Replacing the collection is reported as Reset because its whole content may differ;
			// subscribe runs first so later events come from the new collection.
			IDisposable modelDisposable = Listen(model, getter1, () => {
				subscribe();
				action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			});

			subscribe();

			return DisposablesCollection.From(() => {
				if (innerDisposable != null)
					innerDisposable.Dispose();
			}, () => modelDisposable.Dispose());
		}

		/// <summary>
		/// An outer change produces a Reset through ListenImpl, and the inner one-level
		/// ListenCollection adds its own Reset when getter2's property changes.
		/// </summary>
		public static IDisposable ListenCollection<TModel1, TModel2, TValue>(this TModel1 model,
			Expression<Func<TModel1, TModel2>> getter1,
			Expression<Func<TModel2, TValue>> getter2,
			Action<NotifyCollectionChangedEventArgs> action)
			where TModel1 : class, INotifyPropertyChanged where TModel2 : class, INotifyPropertyChanged where TValue : class, INotifyCollectionChanged {
			return ListenImpl(model, getter1, () => action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)),
				model2 => ListenCollection(model2, getter2, action));
		}

		/// <summary>
		/// The instance argument is unused; it only lets the method be called as an extension with
		/// type inference.
		/// </summary>
		public static string GetPropertyName<TI, TR>(this TI instance,
			Expression<Func<TI, TR>> propertyGetter) {
			return ((MemberExpression)propertyGetter.Body).Member.Name;
		}

		/// <summary>
		/// Calls enter with the current value at once, then on each change calls leave with the old
		/// value and enter with the new one; disposing calls leave on the last value. Example:
		/// value A, then B: enter(A); change gives leave(A), enter(B); dispose gives leave(B).
		/// </summary>
		public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Action<TI> leave, Action<TI> enter)
			where T : INotifyPropertyChanged {
			var getter = getterExpr.Compile();
			// A null callback is replaced by NoAction so the calls below need no null checks.
			leave = leave ?? NoAction;
			enter = enter ?? NoAction;

			TI lastValue = getter(obj);
			enter(lastValue);

			return DisposablesCollection.From(
				obj.Listen(getterExpr, () => {
					leave(lastValue);
					lastValue = getter(obj);
					enter(lastValue);
				}),
				new DisposeAction<bool>(b => leave(lastValue), true));
		}

		/// <summary>
		/// Keeps exactly one live subscription for the current value: the previous result of
		/// subscribe is disposed as that value is left.
		/// </summary>
		public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Func<TI, IDisposable> subscribe)
			where T : INotifyPropertyChanged
		{
			IDisposable last = null;
			return obj.Observe(getterExpr,
				oldObj => {
					if (last != null)
						last.Dispose();
				},
				newObj => {
					last = subscribe(newObj);
				});
		}

		private static void NoAction<TI>(TI arg) { }

		/// <summary>
		/// Keeps one subscription per index inside observedRange, keyed by index; list content
		/// changes are not watched, only changes of the range.
		/// </summary>
		public static IDisposable ObserveRangeOnStaticCollection<T>(this IItemCollection<T> list,
		    Observable<Range> observedRange,
		    Func<T, int, IDisposable> subscribeItem) {
			var subscribed = new Dictionary<int, IDisposable>();
			// End is inclusive and the loop stops at the list's end: Start 2, End 5 and Count 4
			// subscribe indices 2 and 3.
			for (int index = observedRange.Value.Start; index < list.Count && index <= observedRange.Value.End; index++)
				subscribed.Add(index, subscribeItem(list[index], index));

			PropertyChangedEventHandler rangeChanged = (sender, args) => {
				// On an empty list a range change is ignored and existing subscriptions stay.
				if (list.Count == 0)
					return;

				Range range = observedRange.Value.Intersect(new Range(0, list.Count));
				// ToArray takes a snapshot because the dictionary cannot be changed while it is
				// being enumerated.
				foreach (var pair in subscribed.Where(p => !range.Contains(p.Key)).ToArray()) {
					pair.Value.Dispose();
					subscribed.Remove(pair.Key);
				}

				// Only indices newly inside the clipped range are subscribed; indices that stay
				// inside keep their existing subscription.
				foreach (int index in range.Points().Where(p => !subscribed.ContainsKey(p))) {
					subscribed.Add(index, subscribeItem(list[index], index));
				}
			};
			observedRange.PropertyChanged += rangeChanged;

			return DisposablesCollection.From(new Action(() => observedRange.PropertyChanged -= rangeChanged), () => {
				subscribed.Values.ForEach(d => d.Dispose());
				subscribed.Clear();
			});
		}

		/// <summary>
		/// Like ObserveRangeOnStaticCollection, but also follows list changes, shifting the
		/// index-keyed subscriptions so each key keeps matching its item's position.
		/// </summary>
		public static IDisposable ObserveRange<T>(this INotificationCollection<T> list,
			Func<T, int, IDisposable> subscribeItem,
			Observable<Range> range) {
			var subscribed = new Dictionary<int, IDisposable>();

			Action unsubscribeAll = () => {
				subscribed.Values.ForEach(d => d.Dispose());
				subscribed.Clear();
			};
			Action<int> unsubscribe = index => {
				IDisposable value;
				if (subscribed.TryGetValue(index, out value)) {
					value.Dispose();
					subscribed.Remove(index);
				}
			};

			for (int index = range.Value.Start; index < list.Count && index <= range.Value.End; index++)
				subscribed.Add(index, subscribeItem(list[index], index));

			// Drops keys outside Start..End, then fills every index in that window that exists in
			// the list and is not yet subscribed.
			PropertyChangedEventHandler rangeChanged = (sender, args) => {
				foreach (var pair in
					subscribed.Where(p => p.Key < range.Value.Start || p.Key > range.Value.End).ToArray()) {
					pair.Value.Dispose();
					subscribed.Remove(pair.Key);
				}

				for (int index = range.Value.Start; index < list.Count && index <= range.Value.End; index++) {
					if (!subscribed.ContainsKey(index))
						subscribed.Add(index, subscribeItem(list[index], index));
				}
			};

			NotifyCollectionChangedEventHandler collectionChanged = (sender, args) => {
				int index = args.NewStartingIndex;
				switch (args.Action) {
					// Nothing is resubscribed here; the window is refilled only on the next range
					// change.
					case NotifyCollectionChangedAction.Reset:
						unsubscribeAll();
						break;
					case NotifyCollectionChangedAction.Add: {
						// The entry at End is pushed out of the window and disposed, keys from
						// min(Count-1, End) down to startIndex+1 take the entry one below, and a
						// new subscription fills startIndex. Example: window 0..3, insert at 1:
						// key 3 is disposed, 3←2, 2←1, then a new subscription at 1.
						Action<int> add = startIndex => {
							unsubscribe(range.Value.End);

							for (int j = Math.Min(list.Count - 1, range.Value.End); j > startIndex; j--)
								subscribed[j] = subscribed[j - 1];

							if (startIndex < list.Count)
								subscribed[startIndex] = subscribeItem(list[startIndex], startIndex);
						};

						// An insert before the window shifts every item in it, which is handled as
						// an insert at Start; an insert after End is ignored.
						if (index < range.Value.Start)
							add(range.Value.Start);
						else if (index <= range.Value.End)
							add(index);
					}
						break;
					case NotifyCollectionChangedAction.Remove: {
						// Disposes startIndex, moves keys down (i←i+1) while i < Count and i <
						// End, then subscribes the item now at the last slot or removes that key
						// when the list is shorter. Example: window 0..3, Count 4 after removing
						// index 1: dispose 1; 1←2, 2←3; a new subscription at 3.
						Action<int> remove = startIndex => {
							unsubscribe(startIndex);

							int i = startIndex;
							for (; i < list.Count && i < range.Value.End; i++)
								subscribed[i] = subscribed[i + 1];

							if (i < list.Count)
								subscribed[i] = subscribeItem(list[i], i);
							else subscribed.Remove(i);
						};

						if (index < range.Value.Start)
							remove(range.Value.Start);
						else if (index <= range.Value.End)
							remove(index);
					}
						break;
					case NotifyCollectionChangedAction.Replace: {
						IDisposable pair;
						// Only a replaced item inside the window gets a new subscription.
						if (subscribed.TryGetValue(index, out pair)) {
							pair.Dispose();
							subscribed[index] = subscribeItem(list[index], index);
						}
					}
						break;
				}
			};

			range.PropertyChanged += rangeChanged;
			list.CollectionChanged += collectionChanged;
			
			// Both handlers are detached before the remaining subscriptions are disposed.
			return DisposablesCollection.From(
				() => list.CollectionChanged -= collectionChanged,
				() => range.PropertyChanged -= rangeChanged,
				unsubscribeAll);
		}

		public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list, Func<TI, int, IDisposable> subscribeItem)
		{
			return ObserveList(list, subscribeItem, null);
		}

		public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list,
			Func<TI, int, IDisposable> subscribeItem, Action<TI> removedAction)
		{
			// The (item, index) overload of Select supplies each item's position, and the list of
			// results stays parallel to the collection.
			var subscribed = list.Select(subscribeItem).ToList();

			NotifyCollectionChangedEventHandler handler = (sender, args) => {
				int index = args.NewStartingIndex;
				switch (args.Action) {
					// Current contents are not resubscribed after a Reset; removedAction gets
					// OldItems only when the event carries them.
					case NotifyCollectionChangedAction.Reset:
						subscribed.ForEach(d => d.Dispose());
						subscribed.Clear();

						if (removedAction != null && args.OldItems != null) {
							foreach (TI _ in args.OldItems) {
								removedAction(_);
							}
						}
						break;
					case NotifyCollectionChangedAction.Add:
						// One subscription is inserted per event; entries created earlier keep the
						// index they were given, even though their items shift.
						subscribed.Insert(index, subscribeItem(list[index], index));
						break;
					case NotifyCollectionChangedAction.Remove:
						subscribed[index].Dispose();
						subscribed.RemoveAt(index);

						// removedAction receives only the first of OldItems.
						if (removedAction != null && args.OldItems != null && args.OldItems.Count  > 0) {
							TI _ = (TI) args.OldItems[0];
							removedAction(_);
						}
						break;
					case NotifyCollectionChangedAction.Replace:
						subscribed[index].Dispose();
						subscribed[index] = subscribeItem(list[index], index);
						break;
				}
			};
			list.CollectionChanged += handler;

			// The handler is detached first, then every current item subscription is disposed.
			return DisposablesCollection.From(() => list.CollectionChanged -= handler, () => { subscribed.ForEach(d => d.Dispose()); });
		}

		/// <summary>
		/// Subscribes each item once, with no change tracking.
		/// </summary>
		public static IDisposable ObserveList<TI>(this IEnumerable<TI> list, Func<TI, IDisposable> subscribeItem) {
			var subscribed = list.Select(subscribeItem).ToList();

			return DisposablesCollection.From(() => { subscribed.ForEach(d => d.Dispose()); });
		}
	}
}
