/*
 * Turns property-change and collection-change events into subscriptions that are each returned as
 * an IDisposable. The Listen overload that takes an Action<string> is the base, and the getter
 * overloads filter its property names. The chained overloads go through ListenImpl, which moves an
 * inner listener to whatever object the first getter returns each time that property changes.
 * Observe runs enter and leave callbacks around a property's current value. The range and list
 * observers keep one handle per item index and shift, replace or drop those handles as range or
 * collection events arrive.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model
{

    public static class ActiveModelListenExtensions
    {
        /// <summary>
        /// Forwards every PropertyChanged name, including null or empty ones, to the action, so
        /// callers filter by name themselves.
        /// </summary>
        public static IDisposable Listen<TModel>(this TModel model, 
            Action<string> action) where TModel : INotifyPropertyChanged
        {
            var handler = new PropertyChangedEventHandler((sender, args) => action(args.PropertyName));
            model.PropertyChanged += handler;
            // The returned handle pairs the removal lambda with the model it applies to. Removal
            // works because the same handler instance that was added is removed.
            return new DisposableExt<TModel>((t) => t.PropertyChanged -= handler, model);
        }

        /// <summary>
        /// The action runs only when the raised name equals the getter's member name. A
        /// notification with a null or empty name, often used to mean that all properties changed,
        /// does not match.
        /// </summary>
        public static IDisposable Listen<TModel, TValue>(
            this TModel model, Expression<Func<TModel, TValue>> getter1, Action action)
            where TModel : INotifyPropertyChanged
        {
            var memberName = model.GetPropertyName(getter1);
            return model.Listen(propertyName =>
            {
                if (propertyName == memberName)
                    action();
            });
        }

        /// <summary>
        /// This is the same filter as the overload above, but the action receives the model that
        /// raised the event.
        /// </summary>
        public static IDisposable Listen<TModel, TValue>(
            this TModel model, Expression<Func<TModel, TValue>> getter1, Action<TModel> action)
            where TModel : INotifyPropertyChanged
        {
            var memberName = model.GetPropertyName(getter1);
            return model.Listen((propertyName) => {
                if (propertyName == memberName)
                    action(model);
            });
        }


        /// <summary>
        /// The action fires when getter1's property changes on the outer model, or when getter2's
        /// property changes on the object getter1 currently returns. Example: m =&gt; m.Doc, d
        /// =&gt; d.Page fires on a new Doc and on a Page change of the current Doc.
        /// </summary>
        public static IDisposable Listen<TModel1, TModel2, TValue>(
            this TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TValue>> getter2, Action action)
            where TModel1 : class, INotifyPropertyChanged
            where TModel2 : class, INotifyPropertyChanged
        {
            return ListenImpl(model, getter1, action, model2 => model2.Listen(getter2, action));
        }

        /// <summary>
        /// Nests the two-level overload inside ListenImpl, so replacing either intermediate object
        /// re-attaches the deeper listeners.
        /// </summary>
        public static IDisposable Listen<TModel1, TModel2, TModel3, TValue>(
            this TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TModel3>> getter2, Expression<Func<TModel3, TValue>> getter3, Action action)
            where TModel1 : class, INotifyPropertyChanged
            where TModel2 : class, INotifyPropertyChanged
            where TModel3 : class, INotifyPropertyChanged
        {
            return ListenImpl(model, getter1, action,
                model2 => model2.Listen(getter2, getter3, action));
        }

        /// <summary>
        /// Keeps one listener on the outer model and one inner subscription, built by
        /// innerModelAction, on the object getter1 currently returns. When the outer property
        /// changes, the inner subscription is rebuilt before the action runs, so the action sees
        /// handlers already attached to the new object.
        /// </summary>
        static IDisposable ListenImpl<TModel1, TModel2>(TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Action action, Func<TModel2, IDisposable> innerModelAction)
            where TModel1 : class, INotifyPropertyChanged 
            where TModel2 : class, INotifyPropertyChanged
        {
            if (model == null)
                throw new ArgumentNullException("model");
            // This is captured by both closures below, so the returned handle disposes whichever
            // inner subscription is current at disposal time.
            IDisposable innerDisposable = null;
            Action subscribe = () =>
            {
                // The old inner object's handlers are detached first. Without this, a replaced
                // object would keep firing the action.
                innerDisposable?.Dispose();
                // The expression is compiled again on every call. A null intermediate object
                // leaves no inner subscription until the property is set again.
                var model2 = getter1.Compile()(model);
                if (model2 != null)
                {
                    innerDisposable = innerModelAction(model2);
                }
            };
            var modelDisposable =
                model.Listen(getter1, () => { subscribe(); action(); });
            // The inner subscription is attached once at start for the value already present,
            // because the outer listener reacts only to later changes.
            subscribe();
            return new DisposableExt<bool>(_ =>
            {
                innerDisposable?.Dispose();
                modelDisposable?.Dispose();
            }, true);
        }

        /// <summary>
        /// Forwards CollectionChanged events of the collection getter1 returns. When the property
        /// is assigned a new collection, handlers move to it and the action gets a synthesized
        /// Reset, because no per-item event describes the swap.
        /// </summary>
        public static IDisposable ListenCollection<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action<NotifyCollectionChangedEventArgs> action)
            where TModel : class, INotifyPropertyChanged
            where TValue : class, INotifyCollectionChanged
        {
            // Builds the handle for one collection; disposing it detaches the handler from that
            // same collection instance.
            Func<TValue,IDisposable> collectionAction = collection =>
            {
                var handler = new NotifyCollectionChangedEventHandler(
                    (sender, args) => action(args));
                collection.CollectionChanged += handler;
                return new DisposableExt<TValue>(c => c.CollectionChanged -= handler, collection);
            };
            IDisposable innerDisposable = null;
            Action subscribe = () =>
            {
                innerDisposable?.Dispose();
                // A null collection leaves nothing attached and produces no events until the
                // property is reassigned.
                var collection = getter1.Compile()(model);
                if (collection != null)
                {
                    innerDisposable = collectionAction(collection);
                }

            };
            var modelDisposable = model.Listen(getter1, () => { subscribe(); action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); });
            subscribe();
            // The inner handle is read when this handle is disposed, so a collection assigned later
            // is covered too.
            return new DisposableExt<bool>(_ =>
            {
                innerDisposable?.Dispose();
                modelDisposable?.Dispose();
            }, true);
        }

        /// <summary>
        /// An outer property change yields one Reset. Changes of the inner collection property and
        /// item changes are handled by the nested ListenCollection, which sends its own Reset on
        /// reassignment.
        /// </summary>
        public static IDisposable ListenCollection<TModel1, TModel2, TValue>(
            this TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TValue>> getter2, Action<NotifyCollectionChangedEventArgs> action)
            where TModel1 : class, INotifyPropertyChanged
            where TModel2 : class, INotifyPropertyChanged
            where TValue : class, INotifyCollectionChanged
        {
            return ListenImpl(model, getter1, () => action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)), model2 => model2.ListenCollection(getter2, action));
        }

        /// <summary>
        /// Only a plain member-access body works: m =&gt; m.Name gives "Name", m =&gt; m.A.B gives
        /// "B", and a body wrapped in a conversion, for example a value type boxed to object, fails
        /// the cast with InvalidCastException. The instance argument only drives type inference.
        /// </summary>
        public static string GetPropertyName<TI, TR>(this TI instance, Expression<Func<TI, TR>> propertyGetter)
        {
            return (((MemberExpression)propertyGetter.Body).Member).Name;
        }


        public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Action<TI> leave, Action<TI> enter)
            where T : INotifyPropertyChanged
        {
            var getter = getterExpr.Compile();
            leave = leave ?? NoAction<TI>;
            enter = enter ?? NoAction<TI>;
            // The initial value is passed to enter immediately, so callers see the current state
            // without waiting for a change.
            var lastValue = getter(obj);
            enter(lastValue);

            // On a change, leave sees the old value and enter the new one. Disposing the result
            // also calls leave for the last value, so each enter is matched by a leave.
            return DisposablesCollection.From(obj.Listen(getterExpr, () => { leave(lastValue); lastValue = getter(obj); enter(lastValue); }), new DisposableExt<bool>(_ => leave(lastValue), true));
        }

        /// <summary>
        /// Keeps one subscription for the property's current value: leave disposes the previous
        /// subscription, and enter stores the result of subscribing the new value.
        /// </summary>
        public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Func<TI, IDisposable> subscribe)
        where T : INotifyPropertyChanged
        {
            IDisposable last = null;

            return obj.Observe(getterExpr, (oldObj) => { if (last != null) last.Dispose(); }, (newObj) => last = subscribe(newObj));
        }

        static void NoAction<TI>(TI arg)
        {
        }

        /// <summary>
        /// Subscribes only the items whose indexes lie in the observed range and follows range
        /// changes. Changes to the list itself are not watched, so the list is expected not to
        /// change while the result is alive.
        /// </summary>
        public static IDisposable ObserveRangeOnStaticCollection<T>(this IItemCollection<T> list, Observable<Range> observedRange, Func<T, int, IDisposable> subscribeItem)
        {
            var subscribed = new Dictionary<int, IDisposable>();
            // End is treated as inclusive and Count as an upper bound. Example: Start 3, End 6,
            // Count 5 subscribes indexes 3 and 4.
            for (var i = observedRange.Value.Start; i < list.Count; i++)
            {
                if (i > observedRange.Value.End)
                    break;
                subscribed.Add(i, subscribeItem(list[i], i));
            }

            PropertyChangedEventHandler rangeChanged = (sender, args) =>
            {
                // With an empty list no index can be valid, so existing handles are kept
                // untouched.
                if (list.Count == 0)
                    return;
                var range = observedRange.Value.Intersect(new Range(0, list.Count));
                // ToArray takes a snapshot because entries are removed from the dictionary inside
                // the loop.
                foreach (var removed in subscribed.Where((p) => !range.Contains(p.Key)).ToArray())
                {
                    removed.Value.Dispose();
                    subscribed.Remove(removed.Key);
                }

                foreach (var index in range.Points().Where((p) => !subscribed.ContainsKey(p)))
                {
                    subscribed.Add(index, subscribeItem(list[index], index));
                }
            };
            observedRange.PropertyChanged += rangeChanged;

            // Disposal detaches the range handler and disposes and clears every item handle.
            return DisposablesCollection.From(()=> observedRange.PropertyChanged -= rangeChanged, () => { subscribed.Values.ForEach(d => d.Dispose()); subscribed.Clear(); });
        }


        /// <summary>
        /// Keys of subscribed are list indexes. Range changes add or drop handles at the edges, and
        /// collection events shift handles so that each key keeps matching its item's position.
        /// Moved handles keep the index they were created with.
        /// </summary>
        public static IDisposable ObserveRange<T>(this INotificationCollection<T> list, Func<T, int, IDisposable> subscribeItem, Observable<Range> range)
        {
            var subscribed = new Dictionary<int, IDisposable>();
            Action unsubscribeAll = () => { subscribed.Values.ForEach(d => d.Dispose()); subscribed.Clear(); };

            Action<int> unsubscribe = (index) =>
            {
                IDisposable d;
                if (subscribed.TryGetValue(index, out d))
                {
                    d.Dispose();
                    subscribed.Remove(index);
                }
            };
            // This uses the same inclusive End and Count bound as the static-collection variant.
            for (var i = range.Value.Start; i < list.Count; i++)
            {
                if (i > range.Value.End)
                    break;
                subscribed.Add(i, subscribeItem(list[i], i));
            }

            PropertyChangedEventHandler rangeChanged = (sender, args) =>
            {
                // Drops handles outside Start..End first, then fills any missing indexes in the
                // range that exist in the list.
                var removed = subscribed.Where(p => p.Key < range.Value.Start || p.Key > range.Value.End).ToArray();
                foreach (var d in removed)
                {
                    d.Value.Dispose();
                    subscribed.Remove(d.Key);
                }
                for (int i = range.Value.Start; i < list.Count; i++)
                {
                    if (i > range.Value.End)
                        break;
                    if (!subscribed.ContainsKey(i))
                    {
                        subscribed.Add(i, subscribeItem(list[i], i));
                    }
                }
            };
            NotifyCollectionChangedEventHandler collectionChanged =
                (sender, args) =>
                {
                    // Index handling uses NewStartingIndex for Add and Replace and OldStartingIndex
                    // for Remove.
                    var index = args.Action == NotifyCollectionChangedAction.Remove ? args.OldStartingIndex : args.NewStartingIndex;
                    switch (args.Action)
                    {
                        // After Reset the handles are only cleared; nothing is subscribed again
                        // until the range changes.
                        case NotifyCollectionChangedAction.Reset:
                            unsubscribeAll();
                            break;
                        case NotifyCollectionChangedAction.Add:
                        {
                            // Opens a slot at startIndex: the handle at End is disposed, handles
                            // move up one key down to startIndex + 1, and the new item there is
                            // subscribed. Example: range 2..5, insert at 3: dispose key 5, 4
                            // becomes 5, 3 becomes 4, then list[3] is subscribed at 3.
                            Action<int> insertAt = startIndex =>
                            {
                                unsubscribe(range.Value.End);
                                for (var acc = Math.Min(list.Count - 1, range.Value.End); acc > startIndex; acc--)
                                {
                                    subscribed[acc] = subscribed[acc - 1];
                                }
                                if (startIndex < list.Count)
                                {
                                    subscribed[startIndex] = subscribeItem(list[startIndex], startIndex);
                                }
                            };
                            // An insert before the range pushes every observed item up by one, so
                            // the item now at Start is new to the range and the slot opens at
                            // Start.
                            if (index < range.Value.Start)
                                insertAt(range.Value.Start);
                            if (index < range.Value.Start || index > range.Value.End)
                                break;
                            insertAt(index);
                            break;
                        }
                        case NotifyCollectionChangedAction.Remove:
                        {
                            // Closes the slot at startIndex: its handle is disposed, handles move
                            // down one key up to End, and the item that has moved into End is
                            // subscribed. Example: range 2..5, remove at 3 with 10 items left:
                            // dispose 3, 4 becomes 3, 5 becomes 4, then list[5] is subscribed at
                            // 5.
                            Action<int> removeAt = startIndex =>
                            {
                                unsubscribe(startIndex);
                                int acc = startIndex;
                                for (; acc < list.Count && acc < range.Value.End; acc++)
                                {
                                    subscribed[acc] = subscribed[acc + 1];
                                }
                                // When the list ends before End, the last key would duplicate its
                                // neighbour's handle, so it is removed instead.
                                if (acc < list.Count)
                                {
                                    subscribed[acc] = subscribeItem(list[acc], acc);
                                }
                                else
                                {
                                    subscribed.Remove(acc);
                                }
                            };
                            // A removal before the range shifts every observed item down by one,
                            // which is handled as removing the first observed slot.
                            if (index < range.Value.Start)
                                removeAt(range.Value.Start);
                            if (index < range.Value.Start)
                                break;
                            if (index <= range.Value.End)
                            {
                                removeAt(index);
                            }
                            break;
                        }
                        // Only an index that is already subscribed is resubscribed, so
                        // replacements outside the range are ignored.
                        case NotifyCollectionChangedAction.Replace:
                            IDisposable d;
                            if (subscribed.TryGetValue(index, out d))
                            {
                                d.Dispose();
                                subscribed[index] = subscribeItem(list[index], index);
                            }
                            break;
                        default:
                            break;
                    }
                };
            range.PropertyChanged += rangeChanged;
            list.CollectionChanged += collectionChanged;
            return DisposablesCollection.From(() => list.CollectionChanged -= collectionChanged, () => range.PropertyChanged -= rangeChanged, unsubscribeAll);
        }

        public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list, Func<TI, int, IDisposable> subscribeItem)
        {
            return list.ObserveList(subscribeItem, null);
        }

        /// <summary>
        /// Keeps a handle list parallel to the collection, so position i holds the subscription for
        /// list[i]. Each event is handled as a single-item change at its starting index.
        /// </summary>
        public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list, Func<TI, int, IDisposable> subscribeItem, Action<TI> removedAction)
        {
            // The index overload of Select passes each item's position to subscribeItem.
            var subscribed = list.Select(subscribeItem).ToList();
            var handler = new NotifyCollectionChangedEventHandler((sender, args) =>
            {
                var index = args.Action == NotifyCollectionChangedAction.Remove ? args.OldStartingIndex : args.NewStartingIndex;
                switch (args.Action)
                {
                    // Reset disposes every handle but does not subscribe the items now in the
                    // list. removedAction runs only if the event carries OldItems.
                    case NotifyCollectionChangedAction.Reset:
                        subscribed.ForEach(d => d.Dispose());
                        subscribed.Clear();
                        if (removedAction != null && args.OldItems != null)
                        {
                            foreach (TI item in args.OldItems)
                            {
                                removedAction(item);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Add:
                        // Inserting rather than appending keeps the handle list aligned with item
                        // positions.
                        subscribed.Insert(index, subscribeItem(list[index], index));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        subscribed[index].Dispose();
                        subscribed.RemoveAt(index);
                        // Only the first removed item is reported, matching the single-index
                        // handling above.
                        if (removedAction != null && args.OldItems != null && args.OldItems.Count > 0)
                        {
                            var oldItem = (TI)args.OldItems[0];
                            removedAction(oldItem);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        subscribed[index].Dispose();
                        subscribed[index] = subscribeItem(list[index], index);
                        break;
                    default:
                        break;
                }
            });
            list.CollectionChanged += handler;
            // Disposal detaches the handler and disposes the remaining handles.
            return DisposablesCollection.From(() => list.CollectionChanged -= handler, () => subscribed.ForEach(d => d.Dispose()));
        }

        /// <summary>
        /// Subscribes each item once; ToList runs subscribeItem for all items immediately. Later
        /// changes to the sequence are not tracked.
        /// </summary>
        public static IDisposable ObserveList<TI>(this IEnumerable<TI> list, Func<TI, IDisposable> subscribeItem)
        {
            var subscribed =  list.Select(subscribeItem).ToList();
            return DisposablesCollection.From(()=>subscribed.ForEach(d => d.Dispose()));
        }
    }
}
