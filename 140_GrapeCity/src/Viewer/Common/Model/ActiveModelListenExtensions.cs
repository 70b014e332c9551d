using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.Viewer.Common.Implementation;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Model
{
    using GrapeCity.QuaveRen.Viewer.Common.Internal;

    public static class ActiveModelListenExtensions
    {
        /// <summary>
        /// Starts models listening for generic Property changes.
        /// </summary>
        /// <typeparam name="TModel">Type of model with INotifyPropertyChanged interface.</typeparam>
        /// <param name="model">Model instance, can't be null.</param>
        /// <param name="action">Action that must be called if model changed.</param>
        /// <returns>must be disposed on model no longer needed.</returns>
        public static IDisposable Listen<TModel>(this TModel model, Action<string> action)
            where TModel : INotifyPropertyChanged
        {
            // Passes the raised name through unfiltered, so a null or empty name, which by
            // convention means all properties changed, also reaches the action.
            PropertyChangedEventHandler handler = (sender, args) => action(args.PropertyName);
            model.PropertyChanged += handler;
            return new FlaggedAction<TModel>(
            m => m.PropertyChanged -= handler,
            model);
        }
        /// <summary>
        /// Starts listening for the model.
        /// </summary>
        ///<typeparam name="TModel">Type of model with INotifyPropertyChanged interface.</typeparam>
        ///<typeparam name="TValue">Type of watching property of the model</typeparam>
        /// <param name="model">Model instance. Const</param>
        /// <param name="getter1">Expression of getting value of property watching.</param>
        /// <param name="action">Action when value has changed.</param>
        /// <returns>Must be disposed to stop listening for the model.</returns>
        public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action action)
            where TModel : INotifyPropertyChanged
        {
            // Compares names exactly, so a change raised with a null or empty property name does
            // not trigger the action.
            string memberName = model.GetPropertyName(getter1);
            return model.Listen(propertyName => { if (propertyName == memberName) action(); });
        }

        /// <summary>
        /// Starts listening for the model.
        /// </summary>
        ///<typeparam name="TModel">Type of model with INotifyPropertyChanged interface.</typeparam>
        ///<typeparam name="TValue">Type of watching property of the model</typeparam>
        /// <param name="model">Model instance. Const</param>
        /// <param name="getter1">Expression of getting value of property watching.</param>
        /// <param name="action">Action when value has changed.</param>
        /// <returns>Must be disposed to stop listening for the model.</returns>
        public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action<TModel> action)
            where TModel : INotifyPropertyChanged
        {
            // Passes the model captured here, not the event sender.
            string memberName = model.GetPropertyName(getter1);
            return model.Listen(propertyName => { if (propertyName == memberName) action(model); });
        }

        /// <summary>
        /// Starts listening for the model.
        /// </summary>
        ///<typeparam name="TModel1">Type of model with INotifyPropertyChanged interface.</typeparam>
        ///<typeparam name="TModel2">Type of model with INotifyPropertyChanged interface.</typeparam>
        ///<typeparam name="TValue">Type of watching property of the model</typeparam>
        /// <param name="model">Model instance.</param>
        /// <param name="getter1">Expression of getting value of property watching.</param>
        /// <param name="getter2">Expression of getting value of property 2 watching.</param>
        /// <param name="action">Action when value has changed.</param>
        /// <returns>Must be disposed to stop listening for the model.</returns>
        public static IDisposable Listen<TModel1, TModel2, TValue>(
            this TModel1 model,
            Expression<Func<TModel1, TModel2>> getter1,
            Expression<Func<TModel2, TValue>> getter2,
            Action action)
            where TModel1 : class, INotifyPropertyChanged
            where TModel2 : class, INotifyPropertyChanged
        {
            // Watches getter1 on the model and getter2 on whatever object getter1 currently
            // returns. When the inner object is swapped, the subscription moves to the new one and
            // the action fires once.
            return model.ListenImpl(getter1, action, innerModel => innerModel.Listen(getter2, action));
        }

        /// <summary>
        /// Same as the two-level overload, one level deeper. Each level re-subscribes the levels
        /// below it when its own value changes.
        /// </summary>
        public static IDisposable Listen<TModel1, TModel2, TModel3, TValue>(
            this TModel1 model,
            Expression<Func<TModel1, TModel2>> getter1,
            Expression<Func<TModel2, TModel3>> getter2,
            Expression<Func<TModel3, TValue>> getter3,
            Action action)
            where TModel1 : class, INotifyPropertyChanged
            where TModel2 : class, INotifyPropertyChanged
            where TModel3 : class, INotifyPropertyChanged
        {
            return model.ListenImpl(getter1, action, innerModel => innerModel.Listen(getter2, getter3, action));
        }

        /// <summary>
        /// Core of the nested Listen overloads. It keeps at most one live inner subscription, for
        /// the object getter1 returns at the moment.
        /// </summary>
        private static IDisposable ListenImpl<TModel1, TModel2>(
            this TModel1 model,
            Expression<Func<TModel1, TModel2>> getter1,
            Action action,
            Func<TModel2, IDisposable> innerModelAction)
            where TModel1 : class, INotifyPropertyChanged
            where TModel2 : class, INotifyPropertyChanged
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            IDisposable innerDisposable = null;

            // Drops the old inner subscription before reading the new value. Without this, the
            // replaced inner object would keep firing the action. A null inner value leaves no
            // inner subscription until getter1 changes again.
            Action subscribe =
                () =>
                {
                    innerDisposable?.Dispose();
                    innerDisposable = null;
                    // The expression is compiled again on every call.
                    var innerModel = getter1.Compile()(model);
                    if (innerModel == null) return;
                    innerDisposable = innerModelAction(innerModel);
                };

            // Re-subscribes before calling the action, so the action runs with the new inner
            // object already watched.
            var modelDisposable = model.Listen(getter1, () => { subscribe(); action(); });

            // Attaches to the inner object present now. Otherwise nothing inside would be watched
            // until getter1 first changed.
            subscribe();

            // Disposes the inner subscription first and then the outer listener.
            return new FlaggedAction<bool>(b =>
            {
                innerDisposable?.Dispose();
                modelDisposable?.Dispose();
            }, true);
        }

        /// <summary>
        /// Starts collection listening for the model.
        /// </summary>
        ///<typeparam name="TModel">Type of model with INotifyPropertyChanged interface.</typeparam>
        ///<typeparam name="TValue">Type of watching collection of the model</typeparam>
        ///<param name="model">Model instance.</param>
        ///<param name="getter1">Expression of getting value of property watching.</param>
        /// <param name="action">Action on model collection changed. Accepts NotifyCollectionChangedEventArgs with
        /// collection changed info.</param>
        /// <returns>Must be disposed on model is no longer observed.</returns>
        public static IDisposable ListenCollection<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action<NotifyCollectionChangedEventArgs> action)
            where TModel : INotifyPropertyChanged
            where TValue : class, INotifyCollectionChanged
        {
            // Wraps one collection subscription so it can be disposed when the property points to
            // another collection.
            Func<TValue, IDisposable> collectionAction =
                collection =>
                {
                    NotifyCollectionChangedEventHandler handler = (sender, args) => action(args);
                    collection.CollectionChanged += handler;
                    return new FlaggedAction<TValue>(m => m.CollectionChanged -= handler, collection);
                };

            IDisposable innerDisposable = null;

            // Moves the CollectionChanged handler from the old collection to the new one. A null
            // collection leaves only the property listener active.
            Action subscribe =
                () =>
                {
                    innerDisposable?.Dispose();
                    innerDisposable = null;
                    var collection = getter1.Compile()(model);
                    if (collection == null) return;
                    innerDisposable = collectionAction(collection);
                };

            // Replacing the whole collection is reported to the action as a single Reset.
            var disposable = model.Listen(
                getter1,
                () => { subscribe(); action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); });

            subscribe();

            // The inner handle is read at disposal, so a collection assigned later is covered too.
            return DisposablesCollection.From(() => innerDisposable?.Dispose(), () => disposable?.Dispose());
        }
        /// <summary>
        /// Starts collection listening for the inner model of the model.
        /// </summary>
        ///<typeparam name="TModel1">Type of model with INotifyPropertyChanged interface.</typeparam>
        ///<typeparam name="TModel2">Inner model type.</typeparam>
        ///<typeparam name="TValue">Type of watching collection of the  inner model</typeparam>
        /// <param name="model">Model instance.</param>
        /// <param name="getter1">Expression of getting value of inner model.</param>
        /// <param name="getter2">Expression of getting value of watching property.</param>
        /// <param name="action">Action on model collection changed. Accepts NotifyCollectionChangedEventArgs with
        /// collection changed info.</param>
        /// <returns>Must be disposed on model is no longer observed.</returns>
        public static IDisposable ListenCollection<TModel1, TModel2, TValue>(
            this TModel1 model,
            Expression<Func<TModel1, TModel2>> getter1,
            Expression<Func<TModel2, TValue>> getter2,
            Action<NotifyCollectionChangedEventArgs> action)
            where TModel1 : class, INotifyPropertyChanged
            where TModel2 : class, INotifyPropertyChanged
            where TValue : class, INotifyCollectionChanged
        {
            // A change of the inner model is reported as a Reset, like a change of the collection
            // itself.
            return model.ListenImpl(
                getter1,
                () => action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)),
                model2 => model2.ListenCollection(getter2, action));
        }
        /// <summary>
        /// Gets Property name by expression.
        /// </summary>
        /// <typeparam name="TI">Type of instance  </typeparam>
        /// <typeparam name="TR">Type of Property</typeparam>
        /// <param name="instance">Instance of model, can't be null.</param>
        /// <param name="propertyGetter">Expression of getter property.</param>
        /// <returns>Property name in instance.</returns>
        public static string GetPropertyName<TI, TR>(this TI instance, Expression<Func<TI, TR>> propertyGetter)
        {
            // The body must be a member access, or the cast throws InvalidCastException. For m =>
            // m.Page.Index the result is "Index", the outermost member. A getter that needs a
            // conversion, such as a value type boxed to object, has a Convert body and fails. The
            // instance is only used to infer TI.
            return ((MemberExpression)(propertyGetter.Body)).Member.Name;
        }
        /// <summary>
        /// Use <para>getter</para> to observe some model from <para>obj</para>, passed <para>enter</para> action on obj enter,
        /// and <para>leave</para> action before obj leave
        /// </summary>
        /// <typeparam name="T">Type of <para>obj</para>. Must contain <see cref="INotifyPropertyChanged"/> implementation</typeparam>
        /// <typeparam name="TI">Type of getter result</typeparam>
        /// <param name="obj">observing object</param>
        /// <param name="getterExpr">expression to get observable member of obj</param>
        /// <param name="leave">acton on obj getter result leave</param>
        /// <param name="enter">action on obj getter result enter</param>
        /// <returns>disposable. at disposing leave action called</returns>
        public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Action<TI> leave, Action<TI> enter)
            where T : INotifyPropertyChanged
        {
            // Compiled once here and reused on every change.
            var getter = getterExpr.Compile();

            leave = leave ?? NoAction;
            enter = enter ?? NoAction;

            // The initial value may be null; enter and leave still receive it.
            var lastValue = getter(obj);

            // Runs before listening starts, so enter always runs once for the current value.
            enter(lastValue);

            Action action = () =>
            {
                var leaveAction = leave;
                var lastValueCopy = lastValue;

                // Leave gets the value that was entered last, before the getter is read again.
                leaveAction(lastValueCopy);

                lastValue = getter(obj);

                enter(lastValue);
            };

            // Disposing stops listening first and then calls leave for the last value entered, so
            // each enter is paired with a leave.
            return DisposablesCollection.From(
                obj.Listen(getterExpr, action),
                new FlaggedAction<bool>(b => leave(lastValue), true)
            );
        }

        /// <summary>
        /// Use <para>getter</para> to observe some model from <para>obj</para>, evaluate subscribe function and execute it each time getter value changed
        /// </summary>
        /// <typeparam name="T">Type of <para>obj</para>. Must contain <see cref="INotifyPropertyChanged"/> implementation</typeparam>
        /// <typeparam name="TI">Type of getter result</typeparam>
        /// <param name="obj">observing object</param>
        /// <param name="getterExpr">expression to get observable member of obj</param>
        /// <param name="subscribe">subscribe function, returns IDisposable</param>
        /// <returns>disposable. at disposing, current dispose from subscribe evaluated</returns>
        public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Func<TI, IDisposable> subscribe)
            where T : INotifyPropertyChanged
        {
            // Holds the disposable for the current value. It is replaced on every change and
            // disposed on leave, including the final leave at disposal.
            IDisposable last = null;

            return obj.Observe(
                getterExpr,
                oldObj => last?.Dispose(),
                newObj => last = subscribe(newObj));
        }

        private static void NoAction<TI>(TI arg) { }

        /// <summary>
        /// Subscriptions are keyed by item index and are only re-evaluated when the observed range
        /// changes. Changes to the list itself are not watched.
        /// </summary>
        public static IDisposable ObserveRangeOnStaticCollection<T>(this IItemCollection<T> list, Observable<Range> observedRange, Func<T, int, IDisposable> subscribeItem)
        {
            Dictionary<int, IDisposable> subscribed = new Dictionary<int, IDisposable>();

            // The loop covers positions from Start through End, both included, capped at the list
            // length.
            for (int p = observedRange.Value.Start; p < list.Count; p++)
            {
                if (p > observedRange.Value.End)
                    break;
                subscribed.Add(p, subscribeItem(list[p], p));
            }

            PropertyChangedEventHandler rangeChanged = (sender, args) =>
            {
                // With an empty list, existing subscriptions are left as they are.
                if (list.Count == 0)
                    return;

                Range range = observedRange.Value.Intersect(new Range(0, list.Count));

                // ToArray takes a snapshot, because removing from the dictionary while enumerating
                // it would throw.
                foreach (var toRemove in subscribed.Where(p => !range.Contains(p.Key)).ToArray())
                {
                    toRemove.Value.Dispose();
                    subscribed.Remove(toRemove.Key);
                }

                // Only subscribes positions that are newly in range, so items that stay in range
                // keep their subscriptions.
                foreach (int p in range.Points().Where(p => !subscribed.ContainsKey(p)))
                    subscribed.Add(p, subscribeItem(list[p], p));
            };

            observedRange.PropertyChanged += rangeChanged;

            // Detaches the range handler before disposing items, so no handler runs during
            // disposal.
            return DisposablesCollection.From
            (
                 () => observedRange.PropertyChanged -= rangeChanged,
                 () =>
                 {
                     subscribed.Values.ForEach(d => d.Dispose());
                     subscribed.Clear();
                 }
            );
        }

        /// <summary>
        /// The subscribed list mirrors the collection index for index. subscribeItem receives each
        /// item with its position.
        /// </summary>
        public static IDisposable ObserveList<TI>(this ObservableCollection<TI> list, Func<TI, int, IDisposable> subscribeItem, Action<TI> removedAction)
        {
            List<IDisposable> subscribed = list.Select(subscribeItem).ToList();

            NotifyCollectionChangedEventHandler handler = (sender, args) =>
            {
                switch (args.Action)
                {
                    // Clear on ObservableCollection raises Reset with OldItems null, so
                    // removedAction is not called for cleared items.
                    case NotifyCollectionChangedAction.Reset:
                        subscribed.ForEach(d => d.Dispose());
                        subscribed.Clear();
                        if (removedAction != null && args.OldItems != null)
                            args.OldItems.Cast<TI>().ForEach(removedAction);
                        break;
                    case NotifyCollectionChangedAction.Add:
                        // ObservableCollection raises one event per added item, so only the item
                        // at the start index is subscribed.
                        int i = args.NewStartingIndex;
                        if (i >= 0)
                            subscribed.Insert(i, subscribeItem(list[i], i));
                        else
                        {
                            args.NewItems?.Cast<TI>().ForEach(item => subscribed.Add(subscribeItem(item, subscribed.Count)));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                    case NotifyCollectionChangedAction.Replace:
                        // With a known index, the subscription at that position is disposed,
                        // keeping the list aligned with the collection.
                        int j = args.OldStartingIndex;
                        if (j >= 0)
                        {
                            subscribed[j].Dispose();
                            subscribed.RemoveAt(j);
                        }
                        else
                        {
                            args.OldItems.Cast<TI>().ForEach(
                                item =>
                                {
                                    var index = list.IndexOf(item);
                                    if (index < 0) return;
                                    subscribed[index].Dispose();
                                    subscribed.RemoveAt(index);
                                });
                        }
                        // removedAction runs after the item's subscription is disposed.
                        if (removedAction != null && args.OldItems != null)
                            args.OldItems.Cast<TI>().ForEach(removedAction);
                        // For a Replace, the new item takes over the old item's position.
                        if (args.Action == NotifyCollectionChangedAction.Replace)
                        {
                            if (j >= 0)
                                subscribed.Insert(j, subscribeItem(list[j], j));
                            else if (args.NewItems != null)
                                args.NewItems.Cast<TI>().ForEach(item => subscribed.Add(subscribeItem(item, subscribed.Count)));
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // The subscription follows its item to the new position.
                        var moved = subscribed[args.OldStartingIndex];
                        subscribed.RemoveAt(args.OldStartingIndex);
                        subscribed.Insert(args.NewStartingIndex, moved);
                        break;
                }
            };
            list.CollectionChanged += handler;

            // Detaches the handler before disposing item subscriptions, so no event can add new
            // ones during disposal.
            return DisposablesCollection.From
            (
                () => list.CollectionChanged -= handler,
                () => subscribed.ForEach(d => d.Dispose())
            );
        }

        /// <summary>
        /// Enumerates the sequence once, now. Items added to it later are never subscribed.
        /// </summary>
        public static IDisposable ObserveList<TI>(this IEnumerable<TI> list, Func<TI, IDisposable> subscribeItem)
        {
            var subscribed = list.Select(subscribeItem).ToList();

            return DisposablesCollection.From(() => { subscribed.ForEach(d => d.Dispose()); });
        }
    }
}
