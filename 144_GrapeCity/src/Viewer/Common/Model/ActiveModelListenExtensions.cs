/*
 * Subscribes to property and collection change notifications and returns IDisposable handles whose
 * lambdas undo those subscriptions. Single-property Listen filters PropertyChanged by a member
 * name read from a lambda expression. The multi-level overloads chain through ListenImpl, which
 * moves the inner subscription whenever the outer property changes. ListenCollection does the same
 * for a property that holds an INotifyCollectionChanged and signals a Reset when the collection
 * object is swapped. Observe pairs leave/enter callbacks around a property's value, and the
 * ObserveRange/ObserveList family keeps one handle per list item keyed by index. All state lives
 * in handler closures, so detaching happens only through the returned handles.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model
{
  public static class ActiveModelListenExtensions
  {
    /// <summary>
    /// Every PropertyChanged raises action with the property name, which may be null or empty when
    /// a source signals all properties. The lambda given to DisposeAction removes this exact
    /// handler instance, so other subscribers on the model stay attached.
    /// </summary>
    public static IDisposable Listen<TModel>(this TModel model, Action<string> action)
      where TModel : INotifyPropertyChanged
    {
      PropertyChangedEventHandler handler = (sender, args) => action(args.PropertyName);
      model.PropertyChanged += handler;
      return new DisposeAction<TModel>(m => m.PropertyChanged -= handler, model);
    }

    /// <summary>
    /// The member name is resolved once, and action runs only on an exact name match. For example,
    /// m =&gt; m.Zoom yields "Zoom", so "Page" notifications and all-properties notifications with
    /// a null name are ignored.
    /// </summary>
    public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action action)
      where TModel : INotifyPropertyChanged
    {
      var memberName = GetPropertyName(model, getter1);
      return model.Listen(name => { if (name == memberName) action(); });
    }

    /// <summary>
    /// Uses the same name filter as the previous overload but passes the model to action, so one
    /// handler can serve several models.
    /// </summary>
    public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action<TModel> action)
      where TModel : INotifyPropertyChanged
    {
      var memberName = GetPropertyName(model, getter1);
      return model.Listen(name => { if (name == memberName) action(model); });
    }

    /// <summary>
    /// Listens to getter1 on model and to getter2 on whatever object getter1 currently returns, so
    /// action fires when either level changes. Replacing the intermediate object moves the inner
    /// subscription to the new object.
    /// </summary>
    public static IDisposable Listen<TModel1, TModel2, TValue>(this TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TValue>> getter2, Action action)
      where TModel1 : class, INotifyPropertyChanged
      where TModel2 : class, INotifyPropertyChanged
    {
      return ListenImpl(model, getter1, action, model2 => model2.Listen(getter2, action));
    }

    /// <summary>
    /// Recurses one level: ListenImpl handles the first hop, and the inner subscription is the
    /// two-level overload applied to the intermediate model.
    /// </summary>
    public static IDisposable Listen<TModel1, TModel2, TModel3, TValue>(this TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TModel3>> getter2, Expression<Func<TModel3, TValue>> getter3, Action action)
      where TModel1 : class, INotifyPropertyChanged
      where TModel2 : class, INotifyPropertyChanged
      where TModel3 : class, INotifyPropertyChanged
    {
      return ListenImpl(model, getter1, action, model2 => model2.Listen(getter2, getter3, action));
    }

    private static IDisposable ListenImpl<TModel1, TModel2>(TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Action action, Func<TModel2, IDisposable> innerModelAction)
      where TModel1 : class, INotifyPropertyChanged
      where TModel2 : class, INotifyPropertyChanged
    {
      // first level model
      if (model == null) throw new ArgumentNullException(nameof(model));
      // Shared by subscribe and the returned handle, so disposal always reaches the inner
      // subscription that is current at that moment.
      IDisposable innerDisposable = null;
      // Drops the old inner subscription before reading the new value, so at most one inner model
      // is watched at a time. A null intermediate leaves nothing subscribed until the outer
      // property changes again. getter1 is recompiled on every call.
      Action subscribe = () =>
      {
        innerDisposable?.Dispose();
        innerDisposable = null;
        var innerModel = getter1.Compile().Invoke(model);
        if (innerModel != null)
          innerDisposable = innerModelAction(innerModel);
      };
      // subscribe runs before action, so by the time action runs, the inner listener is already
      // attached to the new intermediate model.
      var modelDisposable = model.Listen(getter1, () => { subscribe(); action(); });
      // Attaches to the inner model that exists at call time without invoking action.
      subscribe();
      // The bool argument only carries the closure. Disposal releases the inner subscription and
      // then the outer listener.
      return new DisposeAction<bool>(b =>
      {
        innerDisposable?.Dispose();
        modelDisposable?.Dispose();
      }, true);
    }

    /// <summary>
    /// Forwards CollectionChanged events from the collection held in a property unchanged. Swapping
    /// the collection object raises a synthetic Reset so the consumer rebuilds from the new
    /// collection.
    /// </summary>
    public static IDisposable ListenCollection<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action<NotifyCollectionChangedEventArgs> action)
      where TModel : class, INotifyPropertyChanged
      where TValue : class, INotifyCollectionChanged
    {
      // Each call adds one handler and returns a handle that removes that same handler from that
      // same collection instance.
      Func<TValue, IDisposable> collectionAction = collection =>
      {
        NotifyCollectionChangedEventHandler handler = (sender, args) => action(args);
        collection.CollectionChanged += handler;
        return new DisposeAction<TValue>(m => m.CollectionChanged -= handler, collection);
      };

      var lastDisposable = (IDisposable)null;
      Action subscribe = () =>
      {
        lastDisposable?.Dispose();
        lastDisposable = null;
        var collection = getter1.Compile().Invoke(model);
        if (collection != null)
          lastDisposable = collectionAction(collection);
      };
      // Re-subscription happens before the Reset is raised, so the consumer can already receive
      // events from the new collection while it handles the Reset.
      var modelDisposable = model.Listen(getter1, () => { subscribe(); action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); });
      subscribe();
      // lastDisposable is read when the handle is disposed, not when it is created, so the
      // collection current at that time is the one detached.
      return DisposablesCollection.From
      (
        () => lastDisposable?.Dispose(),
        () => modelDisposable.Dispose()
      );
    }


    /// <summary>
    /// A change to the intermediate model is reported as a Reset through ListenImpl. Events from
    /// the collection below it come through the inner ListenCollection, which also raises a Reset
    /// if getter2's collection is swapped.
    /// </summary>
    public static IDisposable ListenCollection<TModel1, TModel2, TValue>(this TModel1 model, Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TValue>> getter2, Action<NotifyCollectionChangedEventArgs> action)
      where TModel1 : class, INotifyPropertyChanged
      where TModel2 : class, INotifyPropertyChanged
      where TValue : class, INotifyCollectionChanged
    {
      return ListenImpl(model, getter1, () => action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)), model2 => model2.ListenCollection(getter2, action));
    }



    /// <summary>
    /// The name comes solely from the expression body, which must be a member access. For m =&gt;
    /// m.A.B, the result is "B". A method call, or a body wrapped in a conversion, fails the cast
    /// with InvalidCastException.
    /// </summary>
    public static string GetPropertyName<TI, TR>(this TI instance, Expression<Func<TI, TR>> propertyGetter)
    {
      var memberExpression = (MemberExpression)propertyGetter.Body;
      return memberExpression.Member.Name;
    }

    /// <summary>
    /// enter runs at once with the current value. Each change then calls leave with the old value
    /// and enter with the new one. Disposal calls leave with the last value. For values A, then B,
    /// then dispose, the calls are enter(A), leave(A), enter(B), leave(B). Null callbacks become
    /// NoAction.
    /// </summary>
    public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Action<TI> leave, Action<TI> enter)
        where T : INotifyPropertyChanged
    {
      var getter = getterExpr.Compile();
      leave = leave ?? NoAction;
      enter = enter ?? NoAction;

      var lastValue = getter(obj);
      enter(lastValue);

      var objectPropertyListener = obj.Listen(getterExpr, () =>
      {
        // leave runs before the getter is read again, because lastValue still holds the outgoing
        // value at that point.
        leave(lastValue);
        lastValue = getter(obj);
        enter(lastValue);
      });

      return DisposablesCollection.From(
        objectPropertyListener,
        new DisposeAction<bool>(b => leave(lastValue), true)
      );
    }

    /// <summary>
    /// Holds one subscription for the property's current value in last. Each change disposes it and
    /// calls subscribe with the new value, and a null value is passed to subscribe as well.
    /// </summary>
    public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Func<TI, IDisposable> subscribe)
        where T : INotifyPropertyChanged
    {
      IDisposable last = null;
      return obj.Observe(getterExpr,
        oldObj =>
        {
          last?.Dispose();
        },
        newObj =>
        {
          last = subscribe(newObj);
        }
      );
    }

    private static void NoAction<TI>(TI arg) { }

    /// <summary>
    /// Keeps an index-to-handle map for the inclusive window Start..End, clipped to Count. With
    /// Count 3 and window 1..5, indexes 1 and 2 are subscribed. Only window changes are handled;
    /// changes to the list's contents never cause re-subscription.
    /// </summary>
    public static IDisposable ObserveRangeOnStaticCollection<T>(this IItemCollection<T> list, Observable<Range> observedRange, Func<T, int, IDisposable> subscribeItem)
    {
      var subscribed = new System.Collections.Generic.Dictionary<int, IDisposable>();

      for (var i = observedRange.Value.Start; i < list.Count && i <= observedRange.Value.End; i++)
        subscribed.Add(i, subscribeItem(list[i], i));
      PropertyChangedEventHandler rangeChanged = (sender, args) =>
      {
        // With an empty list, the handler returns and existing handles are left as they are.
        if (list.Count == 0) return;
        var range = observedRange.Value.Intersect(new Range(0, list.Count));
        // ToArray snapshots the matching entries first, because the dictionary cannot be modified
        // while it is being enumerated.
        foreach (var kvp in subscribed.Where(p => !range.Contains(p.Key)).ToArray())
        {
          kvp.Value.Dispose();
          subscribed.Remove(kvp.Key);
        }
        foreach (var index in range.Points().Where(p => !subscribed.ContainsKey(p)))
        {
          subscribed.Add(index, subscribeItem(list[index], index));
        }
      };
      observedRange.PropertyChanged += rangeChanged;
      // Disposal stops tracking window changes, then disposes and clears every item handle.
      return DisposablesCollection.From
      (
        () => observedRange.PropertyChanged -= rangeChanged,
        () =>
        {
          // ReSharper disable once AccessToModifiedClosure
          subscribed.Values.ForEach(d => d.Dispose());
          subscribed.Clear();
        }
      );
    }

    /// <summary>
    /// Handles both window changes and list changes. On an insert or remove, handles are moved
    /// between index keys so each item keeps its subscription, and only items entering the window
    /// are newly subscribed.
    /// </summary>
    public static IDisposable ObserveRange<T>(this INotificationCollection<T> list, Func<T, int, IDisposable> subscribeItem, Observable<Range> range)
    {
      var subscribed = new System.Collections.Generic.Dictionary<int, IDisposable>();

      Action unsubscribeAll = () =>
      {
        subscribed.Values.ForEach(d => d.Dispose());
        subscribed.Clear();
      };
      Action<int> unsubscribe = index =>
      {
        IDisposable disposable;
        if (subscribed.TryGetValue(index, out disposable))
        {
          disposable.Dispose();
          subscribed.Remove(index);
        }
      };
      // Handles an insert at startIndex. The handle at End is dropped because that item leaves the
      // window, keys are shifted up from the top down so nothing is overwritten before being
      // copied, and then the new item is subscribed. Window 0..4, 6 items after an insert at 2:
      // dispose 4, 4←3, 3←2, and subscribe the new item at 2.
      Action<int> move1Up = startIndex =>
      {
        unsubscribe(range.Value.End);
        for (var i = list.Count - 1; i > startIndex; i--)
          if (i <= range.Value.End)
            subscribed[i] = subscribed[i - 1];
        if (startIndex < list.Count)
          subscribed[startIndex] = subscribeItem(list[startIndex], startIndex);
      };
      // Handles a removal at startIndex. Its handle is disposed, keys are shifted down, and the
      // item that now sits at End is subscribed, or the End key is dropped if the list is shorter.
      // Window 0..4, 5 items after a removal at 1: 1←2, 2←3, 3←4, and subscribe list[4].
      Action<int> move1Down = startIndex =>
      {
        unsubscribe(startIndex);
        var i = startIndex;
        for (; i < list.Count && i < range.Value.End; i++)
          subscribed[i] = subscribed[i + 1];
        if (i < list.Count)
          subscribed[i] = subscribeItem(list[i], i);
        else
          subscribed.Remove(i);
      };

      for (var i = range.Value.Start; i < list.Count && i <= range.Value.End; i++)
        subscribed.Add(i, subscribeItem(list[i], i));
      // Disposes handles outside Start..End, then fills any missing indexes that lie inside both
      // the window and the list.
      PropertyChangedEventHandler rangeChanged = (sender, args) =>
      {
        foreach (var kvp in subscribed.Where(p => p.Key < range.Value.Start || p.Key > range.Value.End).ToArray())
        {
          kvp.Value.Dispose();
          subscribed.Remove(kvp.Key);
        }
        for (var i = range.Value.Start; i < list.Count && i <= range.Value.End; i++)
          if (!subscribed.ContainsKey(i))
            subscribed.Add(i, subscribeItem(list[i], i));
      };
      NotifyCollectionChangedEventHandler collectionChanged = (sender, args) =>
      {
        var index = args.NewStartingIndex;
        switch (args.Action)
        {
          case NotifyCollectionChangedAction.Reset:
            // Every handle is disposed and the map is left empty, and the window is refilled only
            // on the next range change.
            unsubscribeAll();
            break;
          case NotifyCollectionChangedAction.Add:
            // An insert before Start shifts the whole window up by one, so it is handled as an
            // insert at Start. Inserts after End need no work.
            if (index < range.Value.Start) move1Up(range.Value.Start);
            if (index >= range.Value.Start && index <= range.Value.End) move1Up(index);
            break;
          case NotifyCollectionChangedAction.Remove:
            if (index < range.Value.Start) move1Down(range.Value.Start);
            if (index >= range.Value.Start && index <= range.Value.End) move1Down(index);
            break;
          // Re-subscribes only indexes that are currently tracked, so replacements outside the
          // window are ignored.
          case NotifyCollectionChangedAction.Replace:
            IDisposable disposable;
            if (subscribed.TryGetValue(index, out disposable))
            {
              disposable.Dispose();
              subscribed[index] = subscribeItem(list[index], index);
            }
            break;
        }
      };
      range.PropertyChanged += rangeChanged;
      list.CollectionChanged += collectionChanged;
      return DisposablesCollection.From
      (
        () => list.CollectionChanged -= collectionChanged,
        () => range.PropertyChanged -= rangeChanged,
        unsubscribeAll
      );
    }

    public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list, Func<TI, int, IDisposable> subscribeItem)
    {
      return ObserveList(list, subscribeItem, null);
    }

    /// <summary>
    /// subscribed runs parallel to the source list, index for index, and every event case keeps
    /// that alignment.
    /// </summary>
    public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list, Func<TI, int, IDisposable> subscribeItem, Action<TI> removedAction)
    {
      // The Select overload with an index passes each item's position to subscribeItem.
      var subscribed = list.Select(subscribeItem).ToList();

      NotifyCollectionChangedEventHandler handler = (sender, args) =>
      {
        var index = args.NewStartingIndex;

        switch (args.Action)
        {
          case NotifyCollectionChangedAction.Reset:
            subscribed.ForEach(d => d.Dispose());
            subscribed.Clear();
            // removedAction receives items only when the Reset event supplies OldItems.
            if (removedAction != null && args.OldItems != null)
            {
              foreach (TI item in args.OldItems)
              {
                removedAction(item);
              }
            }
            break;
          case NotifyCollectionChangedAction.Add:
            // Inserting at the same index keeps the handles aligned with the list.
            subscribed.Insert(index, subscribeItem(list[index], index));
            break;
          case NotifyCollectionChangedAction.Remove:
            subscribed[index].Dispose();
            subscribed.RemoveAt(index);
            // Each Remove event drops one handle, and removedAction gets at most the first removed
            // item.
            if (removedAction != null && args.OldItems != null && args.OldItems.Count > 0)
            {
              var removedItem = (TI)args.OldItems[0];
              removedAction(removedItem);
            }
            break;
          case NotifyCollectionChangedAction.Replace:
            subscribed[index].Dispose();
            subscribed[index] = subscribeItem(list[index], index);
            break;
        }
      };
      list.CollectionChanged += handler;
      return DisposablesCollection.From
      (
        () => list.CollectionChanged -= handler,
        () => subscribed.ForEach(d => d.Dispose())
      );
    }

    /// <summary>
    /// Each item is subscribed once with no change tracking, and disposal releases all handles.
    /// </summary>
    public static IDisposable ObserveList<TI>(this System.Collections.Generic.IEnumerable<TI> list, Func<TI, IDisposable> subscribeItem)
    {
      var subscribed = list.Select(subscribeItem).ToList();

      return DisposablesCollection.From
      (
        () => subscribed.ForEach(d => d.Dispose())
      );
    }
  }
}
