/*
 * Keeps a list of items of type T on top of CollectionBase and raises ItemsChanging before and
 * ItemsChanged after each change. Single-item operations go through CollectionBase's List, whose
 * hooks call OnValidate and then the Raise methods. Bulk adds go through AddValidatedRange, which
 * validates the whole batch and raises one event pair with the array as its element. If a changed
 * handler throws, it undoes the append. A lock flag, set and cleared by Lock and Unlock, makes
 * validation and Clear throw. Typed search helpers scan for items that are also of a subtype
 * TConvert and that match a predicate.
 */
#nullable disable
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using C1.Framework;
using C1.Win.Input.GrapeCity.Resources;

[ListBindable(false)]
[MergableProperty(false)]
internal class TypedCollection<T> : CollectionBase
{
  /// <summary>
  /// While true, OnValidate and OnClear throw InvalidOperationException, so operations that
  /// validate items, and Clear, fail without touching the list.
  /// </summary>
  private bool isLocked;
  /// <summary>
  /// Backing delegates for ItemsChanging and ItemsChanged; RaiseChanging and RaiseChanged invoke
  /// them with this collection as sender.
  /// </summary>
  private CollectionChangeEventHandler CollectionChanging;
  private CollectionChangeEventHandler CollectionChanged;

  public TypedCollection()
  {
  }

  /// <summary>
  /// Copies the items through AddCollection, so they are validated, and a null argument throws.
  /// </summary>
  public TypedCollection(TypedCollection<T> value) => this.AddCollection(value);

  public TypedCollection(T[] value) => this.AddRange(value);

  [IndexerName("Item")]
  public T this[int index]
  {
    // The getter casts the stored object; the setter goes through List, which validates the item
    // and raises the Refresh events.
    get => (T) this.List[index];
    set => this.List[index] = (object) value;
  }

  internal bool IsLocked => this.isLocked;

  public event CollectionChangeEventHandler ItemsChanging
  {
    // Lock-free subscription: the new handler is combined with the delegate last read, and the
    // result is stored only if the field still holds that delegate. Otherwise the loop retries
    // with the newer value, so concurrent subscribers are not lost.
    add
    {
      CollectionChangeEventHandler CollectionChanging = this.CollectionChanging;
      CollectionChangeEventHandler comparand;
      do
      {
        comparand = CollectionChanging;
        CollectionChangeEventHandler solution = (CollectionChangeEventHandler) Delegate.Combine((Delegate) comparand, (Delegate) value);
        CollectionChanging = Interlocked.CompareExchange<CollectionChangeEventHandler>(ref this.CollectionChanging, solution, comparand);
      }
      while (CollectionChanging != comparand);
    }
    // Same compare-and-retry loop as add, using Delegate.Remove.
    remove
    {
      CollectionChangeEventHandler CollectionChanging = this.CollectionChanging;
      CollectionChangeEventHandler comparand;
      do
      {
        comparand = CollectionChanging;
        CollectionChangeEventHandler solution = (CollectionChangeEventHandler) Delegate.Remove((Delegate) comparand, (Delegate) value);
        CollectionChanging = Interlocked.CompareExchange<CollectionChangeEventHandler>(ref this.CollectionChanging, solution, comparand);
      }
      while (CollectionChanging != comparand);
    }
  }

  public event CollectionChangeEventHandler ItemsChanged
  {
    // Same retry loop as ItemsChanging, applied to the changed delegate.
    add
    {
      CollectionChangeEventHandler solution;
      CollectionChangeEventHandler collectionChangeEventHandler = this.CollectionChanged;
      CollectionChangeEventHandler comparand;
      do
      {
        comparand = collectionChangeEventHandler;
        solution = (CollectionChangeEventHandler) Delegate.Combine((Delegate) comparand, (Delegate) value);
        collectionChangeEventHandler = Interlocked.CompareExchange<CollectionChangeEventHandler>(ref this.CollectionChanged, solution, comparand);
      }
      while (collectionChangeEventHandler != comparand);
    }
    remove
    {
      CollectionChangeEventHandler solution;
      CollectionChangeEventHandler collectionChangeEventHandler = this.CollectionChanged;
      CollectionChangeEventHandler comparand;
      do
      {
        comparand = collectionChangeEventHandler;
        solution = (CollectionChangeEventHandler) Delegate.Remove((Delegate) comparand, (Delegate) value);
        collectionChangeEventHandler = Interlocked.CompareExchange<CollectionChangeEventHandler>(ref this.CollectionChanged, solution, comparand);
      }
      while (collectionChangeEventHandler != comparand);
    }
  }

  /// <summary>
  /// Adds through List, so the item is validated and OnInsert and OnInsertComplete raise the Add
  /// events; returns the new index.
  /// </summary>
  public int AddItem(T value) => this.List.Add((object) value);

  /// <summary>
  /// Copies the array into object[] so it shares AddValidatedRange with AddItemsFrom and
  /// AddCollection; a null array throws.
  /// </summary>
  public virtual void AddRange(T[] value)
  {
    if (value == null)
      throw new ArgumentNullException(nameof (value));
    object[] objArray = new object[value.Length];
    for (int index = 0; index < value.Length; ++index)
      objArray[index] = (object) value[index];
    this.AddValidatedRange(objArray);
  }

  public void AddItemsFrom(IList<T> value)
  {
    if (value == null)
      throw new ArgumentNullException(nameof (value));
    object[] objArray = new object[value.Count];
    for (int index = 0; index < value.Count; ++index)
      objArray[index] = (object) value[index];
    this.AddValidatedRange(objArray);
  }

  public void AddCollection(TypedCollection<T> value)
  {
    if (value == null)
      throw new ArgumentNullException(nameof (value));
    object[] objArray = new object[value.Count];
    for (int index = 0; index < value.Count; ++index)
      objArray[index] = (object) value[index];
    this.AddValidatedRange(objArray);
  }

  public bool Contains(T value) => this.List.Contains((object) value);

  public void CopyTo(T[] array, int index) => this.List.CopyTo((Array) array, index);

  public int IndexOf(T value) => this.List.IndexOf((object) value);

  public void Insert(int index, T value) => this.List.Insert(index, (object) value);

  public void Remove(T value) => this.List.Remove((object) value);

  /// <summary>
  /// Every item is checked before anything changes, so a null or wrongly typed item anywhere
  /// rejects the whole batch and leaves the list unchanged. A changing handler that throws also
  /// leaves the list unchanged.
  /// </summary>
  protected void AddValidatedRange(object[] value)
  {
    if (value == null)
      throw new ArgumentNullException(nameof (value));
    foreach (object obj in value)
      this.OnValidate(obj);
    this.OnRangeAdding(value);
    // Example: with 3 items, adding 2 records count 3. If a changed handler then throws,
    // RemoveRange(3, 2) drops the two new items and the exception is rethrown.
    int count = this.InnerList.Count;
    this.InnerList.AddRange((ICollection) value);
    try
    {
      this.OnRangeAdded(value);
    }
    catch
    {
      this.InnerList.RemoveRange(count, Math.Max(0, this.InnerList.Count - count));
      throw;
    }
  }

  /// <summary>
  /// Raises one Add changing event whose element is the whole array rather than a single item.
  /// </summary>
  protected virtual void OnRangeAdding(object[] value)
  {
    this.RaiseChanging(new CollectionChangeEventArgs(CollectionChangeAction.Add, (object) value));
  }

  protected virtual void OnRangeAdded(object[] value)
  {
    this.RaiseChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, (object) value));
  }

  /// <summary>
  /// Raising before base.OnInsert lets a throwing handler stop the insert, because CollectionBase
  /// calls this hook before it stores the item.
  /// </summary>
  protected override void OnInsert(int index, object value)
  {
    this.RaiseChanging(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
    base.OnInsert(index, value);
  }

  protected override void OnRemove(int index, object value)
  {
    this.RaiseChanging(new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
    base.OnRemove(index, value);
  }

  /// <summary>
  /// A replacement is reported as Refresh carrying only the new value; handlers do not receive the
  /// old value.
  /// </summary>
  protected override void OnSet(int index, object oldValue, object newValue)
  {
    this.RaiseChanging(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, newValue));
    base.OnSet(index, oldValue, newValue);
  }

  /// <summary>
  /// Clear does not go through OnValidate, so the lock is checked here. The events carry Refresh
  /// with a null element.
  /// </summary>
  protected override void OnClear()
  {
    if (this.IsLocked)
      throw new InvalidOperationException(SR<Strings>.GetString("CollectionEx.OnClear"));
    this.RaiseChanging(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, (object) null));
    base.OnClear();
  }

  /// <summary>
  /// The completion hooks let CollectionBase finish first and then raise the matching changed
  /// event.
  /// </summary>
  protected override void OnInsertComplete(int index, object value)
  {
    base.OnInsertComplete(index, value);
    this.RaiseChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
  }

  protected override void OnRemoveComplete(int index, object value)
  {
    base.OnRemoveComplete(index, value);
    this.RaiseChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
  }

  protected override void OnSetComplete(int index, object oldValue, object newValue)
  {
    base.OnSetComplete(index, oldValue, newValue);
    this.RaiseChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, newValue));
  }

  protected override void OnClearComplete()
  {
    base.OnClearComplete();
    this.RaiseChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, (object) null));
  }

  protected virtual void RaiseChanging(CollectionChangeEventArgs e)
  {
    if (this.CollectionChanging == null)
      return;
    this.CollectionChanging((object) this, e);
  }

  protected virtual void RaiseChanged(CollectionChangeEventArgs e)
  {
    if (this.CollectionChanged == null)
      return;
    this.CollectionChanged((object) this, e);
  }

  /// <summary>
  /// Checks run in the order lock, null, type. A locked collection therefore reports the lock even
  /// for a null value, and null is refused even when T is a reference type.
  /// </summary>
  protected override void OnValidate(object value)
  {
    if (this.IsLocked)
      throw new InvalidOperationException(SR<Strings>.GetString("CollectionEx.OnValidate"));
    if (value == null)
      throw new ArgumentNullException(nameof (value));
    if (!(value is T))
      throw new ArgumentException(SR<Strings>.GetString("ArgumentException.ValueShouldBe", (object) typeof (T).Name));
  }

  internal void Lock() => this.isLocked = true;

  internal void Unlock() => this.isLocked = false;

  /// <summary>
  /// Predicate that accepts every candidate; the parameterless search overloads pass it, so only
  /// the TConvert type test filters.
  /// </summary>
  public bool MatchAny<TConvert>(TConvert obj) where TConvert : T => true;

  /// <summary>
  /// True when FindIndex finds any item of type TConvert that passes the predicate, if one is
  /// given.
  /// </summary>
  public bool Exists<TConvert>() where TConvert : T => this.FindIndex<TConvert>() != -1;

  public bool Exists<TConvert>(Predicate<TConvert> match) where TConvert : T => this.FindIndex<TConvert>(match) != -1;

  public TConvert Find<TConvert>() where TConvert : T
  {
    return this.Find<TConvert>(new Predicate<TConvert>(this.MatchAny<TConvert>));
  }

  /// <summary>
  /// Scans from the front and returns the first item that is a TConvert and passes match, or
  /// default(TConvert) when none does; a null predicate throws.
  /// </summary>
  public TConvert Find<TConvert>(Predicate<TConvert> match) where TConvert : T
  {
    if (match == null)
      throw new ArgumentNullException(nameof (match));
    for (int index = 0; index < this.Count; ++index)
    {
      if ((object) this[index] is TConvert && match((TConvert) (object) this[index]))
        return (TConvert) (object) this[index];
    }
    return default (TConvert);
  }

  public List<TConvert> FindAll<TConvert>() where TConvert : T
  {
    return this.FindAll<TConvert>(new Predicate<TConvert>(this.MatchAny<TConvert>));
  }

  /// <summary>
  /// Collects matches in list order into a new list, which is empty when nothing matches.
  /// </summary>
  public List<TConvert> FindAll<TConvert>(Predicate<TConvert> match) where TConvert : T
  {
    if (match == null)
      throw new ArgumentNullException(nameof (match));
    List<TConvert> objList = new List<TConvert>();
    for (int index = 0; index < this.Count; ++index)
    {
      if ((object) this[index] is TConvert && match((TConvert) (object) this[index]))
        objList.Add((TConvert) (object) this[index]);
    }
    return objList;
  }

  public TConvert FindLast<TConvert>() where TConvert : T
  {
    return this.FindLast<TConvert>(new Predicate<TConvert>(this.MatchAny<TConvert>));
  }

  /// <summary>
  /// Like Find, but scans from the last item backward.
  /// </summary>
  public TConvert FindLast<TConvert>(Predicate<TConvert> match) where TConvert : T
  {
    if (match == null)
      throw new ArgumentNullException(nameof (match));
    for (int index = this.Count - 1; index >= 0; --index)
    {
      if ((object) this[index] is TConvert && match((TConvert) (object) this[index]))
        return (TConvert) (object) this[index];
    }
    return default (TConvert);
  }

  public int FindIndex<TConvert>() where TConvert : T
  {
    return this.FindIndexInRange<TConvert>(0, this.Count, new Predicate<TConvert>(this.MatchAny<TConvert>));
  }

  public int FindIndex<TConvert>(Predicate<TConvert> match) where TConvert : T
  {
    return this.FindIndexInRange<TConvert>(0, this.Count, match);
  }

  /// <summary>
  /// Searches from startIndex to the end, since count is Count minus startIndex.
  /// </summary>
  public int FindIndex<TConvert>(int startIndex, Predicate<TConvert> match) where TConvert : T
  {
    return this.FindIndexInRange<TConvert>(startIndex, this.Count - startIndex, match);
  }

  /// <summary>
  /// The range startIndex..startIndex+count-1 is clamped to the list. Example with 5 items:
  /// startIndex -2 and count 4 scan indexes 0 to 1, and startIndex 3 and count 10 scan 3 to 4. A
  /// negative count throws. A zero count, a start at or past Count, or a range wholly below 0
  /// returns -1.
  /// </summary>
  public int FindIndexInRange<TConvert>(int startIndex, int count, Predicate<TConvert> match) where TConvert : T
  {
    if (match == null)
      throw new ArgumentNullException(nameof (match));
    if (count < 0)
      throw new ArgumentOutOfRangeException(nameof (count), SR<Strings>.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", (object) nameof (count), (object) count.ToString((IFormatProvider) CultureInfo.CurrentCulture), (object) 0));
    if (count == 0 || startIndex >= this.Count || startIndex + count - 1 < 0)
      return -1;
    int num1 = startIndex < 0 ? 0 : startIndex;
    int num2 = startIndex + count - 1 >= this.Count ? this.Count - 1 : startIndex + count - 1;
    for (int index = num1; index <= num2; ++index)
    {
      if ((object) this[index] is TConvert && match((TConvert) (object) this[index]))
        return index;
    }
    return -1;
  }

  /// <summary>
  /// Starting at the last index with count equal to Count covers the whole list; an empty list
  /// gives count 0 and returns -1.
  /// </summary>
  public int FindLastIndex<TConvert>() where TConvert : T
  {
    return this.FindLastIndexInRange<TConvert>(this.Count - 1, this.Count, new Predicate<TConvert>(this.MatchAny<TConvert>));
  }

  public int FindLastIndex<TConvert>(Predicate<TConvert> match) where TConvert : T
  {
    return this.FindLastIndexInRange<TConvert>(this.Count - 1, this.Count, match);
  }

  /// <summary>
  /// A count of startIndex+1 covers startIndex down to index 0.
  /// </summary>
  public int FindLastIndex<TConvert>(int startIndex, Predicate<TConvert> match) where TConvert : T
  {
    return this.FindLastIndexInRange<TConvert>(startIndex, startIndex + 1, match);
  }

  /// <summary>
  /// Scans backward from startIndex over count items, so the lowest index is startIndex-count+1.
  /// Example with 5 items: startIndex 7 and count 4 cover 7 down to 4, so only index 4 is scanned;
  /// startIndex 2 and count 5 scan 2, 1, 0. A negative startIndex, or a range wholly at or above
  /// Count, returns -1.
  /// </summary>
  public int FindLastIndexInRange<TConvert>(int startIndex, int count, Predicate<TConvert> match) where TConvert : T
  {
    if (match == null)
      throw new ArgumentNullException(nameof (match));
    if (count < 0)
      throw new ArgumentOutOfRangeException(nameof (count), SR<Strings>.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", (object) nameof (count), (object) count.ToString((IFormatProvider) CultureInfo.CurrentCulture), (object) 0));
    if (count == 0 || startIndex < 0 || startIndex - count + 1 >= this.Count)
      return -1;
    int num1 = startIndex >= this.Count ? this.Count - 1 : startIndex;
    int num2 = startIndex - count + 1 < 0 ? 0 : startIndex - count + 1;
    for (int index = num1; index >= num2; --index)
    {
      if ((object) this[index] is TConvert && match((TConvert) (object) this[index]))
        return index;
    }
    return -1;
  }
}
