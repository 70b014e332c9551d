/*
 * Typed list of T built on System.Collections.CollectionBase, which adds change events, a lock
 * flag and type-filtered searches. Every edit made through List passes the base class hooks:
 * OnValidate rejects the value while locked, when it is null, or when it is not a T. The OnInsert,
 * OnRemove, OnSet and OnClear overrides raise CollectionChanging before the edit, and the matching
 * Complete overrides raise CollectionChanged after it. The AddRange overloads copy their input
 * into an object array for InnerAddRange. InnerAddRange validates the whole batch first, raises
 * one event pair for it, and removes the batch again if the Changed handler throws. The Find
 * family walks indexes and skips elements that are not TTarget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;              

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="T:CollectionBase"]'/>
    [ListBindable(false), MergableProperty(false), Serializable]
    public class CollectionBase<T> : System.Collections.CollectionBase
    {
        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.#ctor"]'/>
		public CollectionBase()
        {
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.#ctor_CollectionBase"]'/>
		public CollectionBase(CollectionBase<T> value)
        {
            // AddRange throws ArgumentNullException for a null value, so this copy constructor
            // needs a non-null source.
            this.AddRange(value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.#ctor_ItemArray"]'/>
		public CollectionBase(T[] value)
        {
            this.AddRange(value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="P:CollectionBase.Item"]'/>
		public T this[int index]
        {
            // The cast cannot fail for stored items because OnValidate admits only T. The setter
            // goes through List, so validation and the Refresh events run.
            get { return (T)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="E:CollectionBase.CollectionChanging"]'/>
        public event CollectionChangeEventHandler CollectionChanging
		{
			// The backing delegates are marked NonSerialized, so subscribers are not serialized
			// with the collection.
			add { this._collectionChanging += value; }
            remove { this._collectionChanging -= value; }
		}

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="E:CollectionBase.CollectionChanged"]'/>
        public event CollectionChangeEventHandler CollectionChanged
		{
			add { this._collectionChanged += value; }
			remove { this._collectionChanged -= value; }
		}

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Add"]'/>
        public int Add(T value)
        {
            // List.Add returns the index of the new element and runs OnValidate, OnInsert and
            // OnInsertComplete.
            return this.List.Add(value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.AddRange_array"]'/>
        public virtual void AddRange(T[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            int length = value.Length;
            // The elements are copied into a new object[] because InnerAddRange takes object[],
            // and array covariance would not convert a value-type T[] to object[].
            object[] objValue = new object[length];

            for (int i = 0; i < length; i++)
            {
                objValue[i] = value[i];
            }

            this.InnerAddRange(objValue);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.AddRange_list"]'/>
        public void AddRange(IList<T> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            int length = value.Count;
            // A plain indexed copy, so any IList<T> works, including List<T> and arrays.
            object[] objValue = new object[length];

            for (int i = 0; i < length; i++)
            {
                objValue[i] = value[i];
            }

            this.InnerAddRange(objValue);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.AddRange"]'/>
        public void AddRange(CollectionBase<T> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            int length = value.Count;
            // The snapshot is taken before anything is added. Calling AddRange(this) on a
            // collection of 2 therefore adds exactly 2 items, leaving 4, instead of looping on its
            // own growth.
            object[] objValue = new object[length];

            for (int i = 0; i < length; i++)
            {
                objValue[i] = value[i];
            }

            this.InnerAddRange(objValue);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Contains"]'/>
        public bool Contains(T value)
        {
            return this.List.Contains(value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.CopyTo"]'/>
        public void CopyTo(T[] array, int index)
        {
            this.List.CopyTo(array, index);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.IndexOf"]'/>
        public int IndexOf(T value)
        {
            return this.List.IndexOf(value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Insert"]'/>
        public void Insert(int index, T value)
        {
            this.List.Insert(index, value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Remove"]'/>
        public void Remove(T value)
        {
            this.List.Remove(value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.InnerAddRange"]'/>
        protected void InnerAddRange(object[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // Every element is validated before any is added, so one null, wrongly typed or
            // locked-state failure rejects the whole batch with the list unchanged.
            for (int i = 0; i < value.Length; i++)
                this.OnValidate(value[i]);

            // One Changing event is raised for the whole batch, with the array as its element. If
            // a handler throws here, nothing has been added yet.
            this.OnAddRange(value);

            // The count before the add marks where the new items start, so they can be removed
            // again.
            int oldCount = this.InnerList.Count;
            // InnerList bypasses the per-item hooks, so no OnInsert events fire for individual
            // elements during a range add.
            this.InnerList.AddRange(value);
            try
            {
                this.OnAddRangeComplete(value);
            }
            catch
            {
                // Removes everything appended since oldCount. For example, oldCount 3 plus 2 added
                // gives Count 5 and RemoveRange(3, 2). Max keeps the count from going negative if
                // a handler shrank the list.
                this.InnerList.RemoveRange(oldCount, System.Math.Max(0, this.InnerList.Count - oldCount));
                throw;
            }
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnAddRange"]'/>
        protected virtual void OnAddRange(object[] value)
        {
            this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnAddRangeComplete"]'/>
        protected virtual void OnAddRangeComplete(object[] value)
        {
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnInsert"]'/>
        protected override void OnInsert(int index, object value)
        {
            // Both Add and Insert reach OnInsert in the base class, so both are reported as
            // CollectionChangeAction.Add.
            this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
            base.OnInsert(index, value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnRemove"]'/>
        protected override void OnRemove(int index, object value)
        {
            this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
            base.OnRemove(index, value);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnSet"]'/>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // A replacement is reported as Refresh and carries the new value, not the old one.
            this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, newValue));
            base.OnSet(index, oldValue, newValue);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnClear"]'/>
        protected override void OnClear()
        {
            // Clear does not pass through OnValidate, so the lock is checked here as well.
            if (this.IsLocked)
                throw new InvalidOperationException(SR.GetString("CollectionEx.OnClear"));

            // Clearing is reported as Refresh with a null element because no single item is
            // affected.
            this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            base.OnClear();
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnInsert"]'/>
        protected override void OnInsertComplete(int index, object value)
        {
            // The notification fires after the base hook. If a handler throws, the base
            // CollectionBase undoes the insert before the exception propagates.
            base.OnInsertComplete(index, value);
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnRemove"]'/>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnSet"]'/>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, newValue));
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnClear"]'/>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnCollectionChanging"]'/>
        protected virtual void OnCollectionChanging(CollectionChangeEventArgs e)
        {
            // A delegate field is null when nobody has subscribed, so it is tested before it is
            // invoked.
            if (this._collectionChanging != null)
            {
                this._collectionChanging(this, e);
            }
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnCollectionChanged"]'/>
        protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            if (this._collectionChanged != null)
            {
                this._collectionChanged(this, e);
            }
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.OnValidate"]'/>
        protected override void OnValidate(object value)
        {
            // The checks run in order: lock, then null, then type. Null items are therefore never
            // stored, which lets the Find methods treat a null result as not found for reference
            // types.
            if (this.IsLocked)
                throw new InvalidOperationException(SR.GetString("CollectionEx.OnValidate"));

            if (value == null)
                throw new ArgumentNullException("value");

            if (!(value is T))
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T).Name));
        }

		/// <summary>
		/// Lock and Unlock only toggle the flag; enforcement happens in OnValidate and OnClear.
		/// </summary>
		internal void Lock()
        {
            this._isLocked = true;
        }

		internal void Unlock()
        {
            this._isLocked = false;
        }

		internal bool IsLocked
        {
            get
            {
                return this._isLocked;
            }
        }
        /// <summary>
        /// Unlike the handler fields, the lock state is serialized with the collection.
        /// </summary>
        bool _isLocked;
        [NonSerialized] CollectionChangeEventHandler _collectionChanging;
        [NonSerialized] CollectionChangeEventHandler _collectionChanged;

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.DefaultPredicate"]'/>
        public bool DefaultPredicate<TTarget>(TTarget element) where TTarget : T
        {
            // Accepts every element. The parameterless search overloads pass it so that matching
            // depends only on the element being a TTarget.
            return true;
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Exists"]'/>
        public bool Exists<TTarget>() where TTarget : T
        {
            // Exists is FindIndex compared with -1, so it honours the same type filter.
            return this.FindIndex<TTarget>() != -1;
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Exists"]'/>
        public bool Exists<TTarget>(Predicate<TTarget> match) where TTarget : T
        {
            return this.FindIndex<TTarget>(match) != -1;
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Find"]'/>
        public TTarget Find<TTarget>() where TTarget : T
        {
            // Returns the first element that is a TTarget, or default(TTarget) when there is none.
            return this.Find<TTarget>(DefaultPredicate<TTarget>);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.Find"]'/>
        public TTarget Find<TTarget>(Predicate<TTarget> match) where TTarget : T
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }
            for (int i = 0; i < Count; i++)
            {
                // The is test filters by runtime type. The cast goes through object because the
                // compiler allows no direct conversion from T to TTarget.
                if (this[i] is TTarget && match((TTarget)(object)this[i]))
                {
                    return (TTarget)(object)this[i];
                }
            }
            return default(TTarget);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindAll"]'/>
        public List<TTarget> FindAll<TTarget>() where TTarget : T
        {
            return this.FindAll<TTarget>(DefaultPredicate<TTarget>);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindAll"]'/>
        public List<TTarget> FindAll<TTarget>(Predicate<TTarget> match) where TTarget : T
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            // A new list is built on each call; matches keep their collection order.
            List<TTarget> list = new List<TTarget>();
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i] is TTarget && match((TTarget)(object)this[i]))
                {
                    list.Add((TTarget)(object)this[i]);
                }
            }

            return list;
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindLast"]'/>
        public TTarget FindLast<TTarget>() where TTarget : T
        {
            return this.FindLast<TTarget>(DefaultPredicate<TTarget>);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindLast"]'/>
        public TTarget FindLast<TTarget>(Predicate<TTarget> match) where TTarget : T
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            // Same test as Find, but scanning from the last index down so the last match is
            // returned.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i] is TTarget && match((TTarget)(object)this[i]))
                {
                    return (TTarget)(object)this[i];
                }
            }

            return default(TTarget);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindIndex"]'/>
        public int FindIndex<TTarget>() where TTarget : T
        {
            // Searches the whole collection from index 0.
            return this.FindIndex<TTarget>(0, Count, DefaultPredicate<TTarget>);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindIndex"]'/>
        public int FindIndex<TTarget>(Predicate<TTarget> match) where TTarget : T
        {
            return this.FindIndex(0, Count, match);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindIndex"]'/>
        public int FindIndex<TTarget>(int startIndex, Predicate<TTarget> match) where TTarget : T
        {
            // The count is what remains after startIndex. A startIndex past Count gives a negative
            // count, which the four-argument overload rejects with ArgumentOutOfRangeException.
            return this.FindIndex(startIndex, Count - startIndex, match);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindIndex"]'/>
        public int FindIndex<TTarget>(int startIndex, int count, Predicate<TTarget> match) where TTarget : T
        {
            if (match == null)
                throw new ArgumentNullException("match");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "count", count.ToString(System.Globalization.CultureInfo.CurrentCulture), 0));

            // The range may be out of bounds instead of raising an exception: it returns -1 when
            // the range misses the collection entirely and is clamped otherwise.
            if (count == 0 || startIndex >= this.Count || startIndex + count - 1 < 0)
                return -1;

            int start = startIndex < 0 ? 0 : startIndex;
            // Clamping example with Count 5: startIndex -2 and count 4 scan indexes 0 to 1.
            // startIndex 3 and count 10 scan indexes 3 to 4.
            int end = (startIndex + count - 1) >= this.Count ? this.Count - 1 : startIndex + count - 1;

            for (int i = start; i <= end; i++)
            {
                if (this[i] is TTarget && match((TTarget)(object)this[i]))
                    return i;
            }

            return -1;
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindLast"]'/>
        public int FindLastIndex<TTarget>() where TTarget : T
        {
            // Starts at the last index and covers all Count elements. An empty collection passes
            // count 0 and gets -1.
            return this.FindLastIndex<TTarget>(Count - 1, Count, DefaultPredicate<TTarget>);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindLast"]'/>
        public int FindLastIndex<TTarget>(Predicate<TTarget> match) where TTarget : T
        {
            return this.FindLastIndex(Count - 1, Count, match);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindLast"]'/>
        public int FindLastIndex<TTarget>(int startIndex, Predicate<TTarget> match) where TTarget : T
        {
            // A count of startIndex + 1 covers every index from startIndex down to 0.
            return this.FindLastIndex(startIndex, startIndex + 1, match);
        }

        /// <include file='Doc/CollectionBase.xml' path='doc/members/member[@name="M:CollectionBase.FindLast"]'/>
        public int FindLastIndex<TTarget>(int startIndex, int count, Predicate<TTarget> match) where TTarget : T
        {
            if (match == null)
                throw new ArgumentNullException("match");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "count", count.ToString(System.Globalization.CultureInfo.CurrentCulture), 0));

            // The range runs backward from startIndex over count items. The method returns -1 when
            // that range lies wholly below 0 or at or above Count.
            if (count == 0 || startIndex < 0 || startIndex - count + 1 >= this.Count)
                return -1;

            int start = startIndex >= this.Count ? this.Count - 1 : startIndex;
            // Example with Count 5: startIndex 7 and count 4 give the range 7 down to 4, clamped
            // to index 4 alone. startIndex 2 and count 9 scan indexes 2 to 0.
            int end = (startIndex - count + 1) < 0 ? 0 : startIndex - count + 1;

            for (int i = start; i >= end; i--)
            {
                if (this[i] is TTarget && match((TTarget)(object)this[i]))
                    return i;
            }
            
            return -1;
        }
    }
}
