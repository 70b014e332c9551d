/*
 * Stores the ListItems of a list and keeps each item's ownership, display Index and OriginalIndex
 * consistent through add, insert, remove, replace and sort. It raises CollectionChanging before a
 * change and CollectionChanged after it. Behaviour depends on the ListData owner: in binding mode,
 * ownership checks and index upkeep are skipped, and stored items whose Index is -1 are swapped
 * for per-row clones when read. Find compares one sub-item column against a value with a supplied
 * IComparer, and the FindAll methods repeat it from each previous hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[ListBindable(false)]
	public class ListItemCollection : INotifyObject, IList, ICollection, IEnumerable
	{
        /// <summary>
        /// When true, adding, removing and clearing throw InvalidOperationException. The indexer
        /// setter checks Owner.Items.Locked instead of this field.
        /// </summary>
        private bool _locked;
        /// <summary>
        /// While set, both CollectionChanging and CollectionChanged are suppressed; the change
        /// itself still happens.
        /// </summary>
        bool _noNeedFireChangedEvent;
        /// <summary>
        /// Owner must be set before any add, remove, indexer read, copy, enumeration or sort, since
        /// these read Owner.IsBinding or other Owner members. The parameterless constructor leaves
        /// it unset.
        /// </summary>
        internal ListData Owner;
		internal bool Locked
		{
			get
			{
				return _locked;
			}
			set
			{
				this._locked = value;
			}
		}

        internal bool NoNeedFireChangedEvent
        {
            get { return _noNeedFireChangedEvent; }
            set
            {
                _noNeedFireChangedEvent = value;
            }
        }

		/// <summary>
		/// Holds the clones the indexer makes in binding mode. The list is created on first use,
		/// emptied by ClearForDataBinding and discarded by Clear.
		/// </summary>
		List<ListItem> _clonedItems;
		internal List<ListItem> ClonedItems
		{
			get
			{
				if(this._clonedItems==null)
				{
					this._clonedItems = new List<ListItem>();
				}
				return this._clonedItems;
			}
		}

		#region Set CollectionChange Event Action

		internal event ListCollectionChangeEventHandler CollectionChanged;

		internal event ListCollectionChangeEventHandler CollectionChanging;

		internal virtual void OnCollectionChanged(object sender, ListCollectionChangeEventArgs e)
		{
			if (_noNeedFireChangedEvent) return;
			if(this.CollectionChanged!=null)
			{
				this.CollectionChanged(sender, e);
			}
		}

		internal virtual void OnCollectionChanging(object sender, ListCollectionChangeEventArgs e)
		{
			if (_noNeedFireChangedEvent) return;
			if(this.CollectionChanging!=null)
			{
				this.CollectionChanging(sender, e);
			}
		}

		#endregion

		private ArrayList _listItems=new ArrayList();

		internal ListItemCollection(ListData owner)
		{
			this.Owner = owner;
		}
		internal ListItemCollection()
		{
		}
		#region FindString FindObject
		public int FindObject(object obj, int startIndex, int findTargetColumnIndex)
		{
			return Find(obj, new ObjectComparer(), startIndex, findTargetColumnIndex);
		}
		/// <summary>
		/// Collects every match by restarting FindObject just after each hit, starting at -1 so
		/// item 0 is examined. The loop ends on -1 or once the last item has matched. Example: with
		/// 5 items and matches at 1 and 4, start -1 finds 1, then start 1 finds 4, and because 4 is
		/// the last index no further call is made.
		/// </summary>
		public MatchedListItemCollection FindAllObject(object obj, int findTargetColumnIndex)
		{
			List<ListItem> items = new List<ListItem>();
			for (int index = this.FindObject(obj, -1, findTargetColumnIndex); index >= 0; index = this.FindObject(obj, index, findTargetColumnIndex))
			{
				items.Add(this[index]);
				if (index >= this.Count - 1)
				{
					break;
				}
			}

			MatchedListItemCollection matchedItemCollection = new MatchedListItemCollection(items);
			return matchedItemCollection;
		}


		/// <summary>
		/// Uses the same loop as FindAllObject, with FindString. Results are copied into a
		/// MatchedListItemCollection, so later changes here do not affect them.
		/// </summary>
		public MatchedListItemCollection FindAllString(string s, int findTargetColumnIndex)
		{
			List<ListItem> items = new List<ListItem>();
			for (int index = this.FindString(s, -1, findTargetColumnIndex); index >= 0; index = this.FindString(s, index, findTargetColumnIndex))
			{
				items.Add(this[index]);
				if (index >= this.Count - 1)
				{
					break;
				}
			}

			MatchedListItemCollection matchedItemCollection = new MatchedListItemCollection(items);
			return matchedItemCollection;
		}

		/// <summary>
		/// FindString and FindStringExact differ only in the comparer they pass to Find.
		/// </summary>
		public int FindString(string s, int startIndex, int findTargetColumnIndex)
		{
			return Find(s, new StringStartWithComparer(), startIndex, findTargetColumnIndex);
		}

		public MatchedListItemCollection FindAllStringExact(string s, int findTargetColumnIndex)
		{
			List<ListItem> items = new List<ListItem>();
			for (int index = this.FindStringExact(s, -1, findTargetColumnIndex); index >= 0; index = this.FindStringExact(s, index, findTargetColumnIndex))
			{
				items.Add(this[index]);
				if (index >= this.Count - 1)
				{
					break;
				}
			}

			MatchedListItemCollection matchedItemCollection = new MatchedListItemCollection(items);
			return matchedItemCollection;
		}
		public int FindStringExact(string s, int startIndex, int findTargetColumnIndex)
		{
			return Find(s, new StringExactIgnoreCaseComparer(), startIndex, findTargetColumnIndex);
		}
		#endregion
		/// <summary>
		/// Scans forward from startIndex + 1, so -1 means from the start and passing a hit's index
		/// resumes after it. An empty collection returns -1 before any argument is checked. The
		/// value is passed as the first argument to comparer.Compare, and a result of 0 is a match.
		/// </summary>
		public int Find(Object value, IComparer comparer, int startIndex, int findTargetColumnIndex)
		{
            if (Count == 0)
            {
                return -1;
            }
            // startIndex may run from -1 to Count - 1; Count - 1 is accepted and finds nothing.
            if ((startIndex < -1) || (startIndex >= Count))
            {
                throw new ArgumentOutOfRangeException("startIndex", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", new object[] { "startIndex", startIndex.ToString(System.Globalization.CultureInfo.CurrentCulture) }));
            }
            if (findTargetColumnIndex < 0)
            {
                throw new ArgumentOutOfRangeException("FindTargetColumnIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "FindTargetColumnIndex", findTargetColumnIndex.ToString(System.Globalization.CultureInfo.CurrentCulture), (0).ToString(System.Globalization.CultureInfo.CurrentCulture) }));
            }
            object targetItemTextValue = null;
            // Items with fewer than findTargetColumnIndex + 1 sub-items are skipped. Reads go
            // through the indexer, so in binding mode a search can swap stored items for clones.
            for (var i = startIndex + 1; i < Count; i++)
            {
                if (findTargetColumnIndex < this[i].SubItems.Count)
                {
                    if (findTargetColumnIndex < this[i].SubItems.Count)
                    {
                        targetItemTextValue = (this[i].SubItems[findTargetColumnIndex]).Value;
                    }
                    if (comparer.Compare(value, targetItemTextValue) == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
		}
		

		/// <summary>
		/// Validation shared by Add, AddRange, Insert and the indexer setter. Null or Locked
		/// throws, and binding mode returns before any ownership is recorded. An item already owned
		/// by this or another collection throws. Otherwise the item's back-reference is set to this
		/// collection, which is what Contains reads.
		/// </summary>
		private void AddProcess(ListItem item)
		{
			if(item==null)
			{
				throw new ArgumentNullException("item");
			}

			if(Locked)
			{
				throw new InvalidOperationException(SR.GetString("ListItemCollection.AddProcessLocked"));
			}

			if (Owner.IsBinding)
			{
				return;
			}

			ListItemCollection collection = item.ItemCollection;
			if(collection!=null)
			{
				if (collection ==this)
				{
					throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddTwice",new object[] { item.ToString()}));
				}
				else
				{
					throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddInTwoCollection",new object[]{item.ToString()}));
				}
			}
			item.ItemCollection = this;
		}

		/// <summary>
		/// Runs as an item leaves: Locked throws, binding mode skips, and otherwise the item's
		/// cached info is cleared.
		/// </summary>
		private void RemoveProcess(ListItem item)
		{
			if(Locked)
			{
				throw new InvalidOperationException(SR.GetString("ListItemCollection.RemoveProcess"));
			}
			
			if (Owner.IsBinding)
			{
				return;
			}

			item.ClearCachedInfo();
		}
	
		/// <summary>
		/// Position comes from ArrayList.IndexOf, which compares with Equals; -1 when absent.
		/// </summary>
		public int IndexOf(ListItem item)
		{
			return this._listItems.IndexOf((ListItem)item);
		}

		/// <summary>
		/// AddProcess runs before CollectionChanging, so a rejected item raises no events.
		/// CollectionChanged comes only after the indexes are updated.
		/// </summary>
		public void Insert(int index,ListItem item)
		{
			AddProcess(item);

			OnCollectionChanging(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert,index));
			this._listItems.Insert(index,item);
			UpdateItemCachesForInsert(index, item);
			OnCollectionChanged(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert,index));
		}

		/// <summary>
		/// Outside binding mode, the Index of later items is shifted only when unsorted, but
		/// OriginalIndex is shifted for every item at or past the insertion point. Example:
		/// inserting X at 1 into unsorted [A, B, C] with indexes 0 to 2 gives B and C Index 2 and 3
		/// and OriginalIndex 2 and 3, and X gets 1 for both.
		/// </summary>
		private void UpdateItemCachesForInsert(int index,ListItem item)
		{
			if (Owner.IsBinding)
			{
				return;
			}

			int count = this._listItems.Count;

			ListItem listItem;
			if(!this._sorted)
			{
				for(int i=index+1;i<count;i++)
				{
					((ListItem)this._listItems[i]).Index++;
				}
			}

			listItem = null;
            for (int i = 0; i < count; i++)
            {
                listItem = (ListItem)this._listItems[i];
                if (listItem.OriginalIndex >= index)
                {
                    listItem.OriginalIndex++;
                }
            }

			item.Index = index;
			item.OriginalIndex = index;
		}

		/// <summary>
		/// The range is checked before the lock. The method then raises Changing, clears the item's
		/// cached info, removes it and shifts later Index values when unsorted.
		/// </summary>
		public void RemoveAt(int index)
		{
			if(index<0 || index>=this._listItems.Count)
			{
				throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidArgument",new object[]{"index",index.ToString(System.Globalization.CultureInfo.CurrentCulture)}));
			}
			ListItem item = this._listItems[index] as ListItem;
			if(Locked)
			{
				throw new InvalidOperationException(SR.GetString("ListItemCollection.RemoveProcess"));
			}

			OnCollectionChanging(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove,index));
			RemoveProcess(item);
			this._listItems.RemoveAt(index);
			UpdateItemCachesForRemoveAt(index);
			OnCollectionChanged(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove,index));
		}	

		/// <summary>
		/// Example: removing index 1 from unsorted [A, B, C] moves C from Index 2 to 1.
		/// </summary>
		private void UpdateItemCachesForRemoveAt(int index)
		{
			if (Owner.IsBinding)
			{
				return;
			}
			
            if (!this._sorted)
			{
				int count=this._listItems.Count;
				for(int i=index;i < count;i++)
				{
					((ListItem)this._listItems[i]).Index--;
				}
				
			}

		}

        public ListItem this[int index]
		{
			get
			{
				ListItem item=null;
				if(index<0 || index>=this._listItems.Count)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidArgument",new object[]{"index",index.ToString(System.Globalization.CultureInfo.CurrentCulture)}));
				}
				ListItem listItem = this._listItems[index] as ListItem;
				item = listItem;
				// In binding mode, an item whose Index is -1 is replaced in place by a clone
				// carrying this row's index. The next read therefore returns the clone instead of
				// cloning again.
				if (Owner.IsBinding && listItem.Index ==-1)
				{
					this._listItems[index] =item=  CloneListItem(index, listItem);
					
				}

				return item ;
			}
			set
			{
				if (Owner.Items.Locked)
				{
					throw new InvalidOperationException(SR.GetString("ListItemCollection.ThisSet"));
				}
				if(index<0 || index>this._listItems.Count-1)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidArgument",new object[]{"index",index.ToString(System.Globalization.CultureInfo.CurrentCulture)}));
				}

				// Assigning the reference already in the slot is a no-op with no events. A
				// different item goes through AddProcess, the old one through RemoveProcess, and
				// the new one gets Index = index while keeping its OriginalIndex.
				if (this._listItems[index]!=value)
				{	
					
					AddProcess(value);

					OnCollectionChanging(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Set,index));

					ListItem oldItem=_listItems[index] as ListItem;

					RemoveProcess(oldItem);
					this._listItems[index]=value;
					value.Index=index;
					
					OnCollectionChanged(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Set,index));
				}
			}
		}

		/// <summary>
		/// Each clone is also kept in ClonedItems until the collection is cleared.
		/// </summary>
		private ListItem CloneListItem(int index, ListItem template)
		{
			ListItem listItem = template.Clone();
			this.ClonedItems.Add(listItem);
			this.SetClonedListItemInfor(index, listItem);
			return listItem;
		}

		/// <summary>
		/// The returned index is Count before the add, which is where the item lands.
		/// </summary>
		public int Add(ListItem item)
		{
			int index = this.Count;
			this.AddProcess(item);

			this.OnCollectionChanging(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert,index));
			this._listItems.Add(item);
			UpdateItemCachesForAdd(item,index);
			this.OnCollectionChanged(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert,index));
			return index;
		}

		private void UpdateItemCachesForAdd(ListItem item,int index)
		{
			if (Owner.IsBinding)
			{
				return;
			}

			item.OriginalIndex = index;
			item.Index = index;
		}

		/// <summary>
		/// Appends straight to storage with no validation, ownership, index update or events. The
		/// binding-mode indexer clones such entries when their Index is -1.
		/// </summary>
		internal void AddRowTemplateForDataBinding(ListItem item)
		{
			this._listItems.Add(item);
		}

		public int Add(string text)
		{
			ListItem item = new ListItem(text);
			return this.Add(item);
		}

		/// <summary>
		/// Validates and numbers every item before raising events, then adds them all in one step
		/// with Owner.IsNeedUpdate held false. Example: with Count 3 and two items, they get Index
		/// 3 and 4, and both events report start 3 and length 2.
		/// </summary>
		public void AddRange(ListItem[] items)
		{
			int index = this.Count;
			foreach (ListItem item in items)
			{
				AddProcess(item);
				item.Index = index++;
				item.OriginalIndex = item.Index;
			}

			OnCollectionChanging(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert,this.Count,items.Length));
            if (this.Owner != null)
                this.Owner.IsNeedUpdate = false;
			this._listItems.AddRange(items);
            if (this.Owner != null)
                this.Owner.IsNeedUpdate = true;
			OnCollectionChanged(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert,this.Count-items.Length,items.Length));
		}

		public void AddRange(string[] texts)
		{
			List<ListItem> items=new List<ListItem>();
			foreach (string text in texts)
			{
				items.Add(new ListItem(text));
			}

			this.AddRange(items.ToArray());
		}

		/// <summary>
		/// An empty collection returns before any event. Otherwise every item passes through
		/// RemoveProcess, the list is emptied between the two Clear events, and the clone list is
		/// discarded.
		/// </summary>
		public void Clear()
		{
			if(Locked)
			{
				throw new InvalidOperationException(SR.GetString("ListItemCollection.Clear"));
			}
			if (this.Count==0)
			{
				return ;
			}

            foreach (ListItem item in this._listItems)
			{
				RemoveProcess(item);
			}

			OnCollectionChanging(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear,0,this.Count));
			this._listItems.Clear();
			OnCollectionChanged(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear,0,this.Count));
			if (this._clonedItems!=null)
			{
				this._clonedItems.Clear();
				this._clonedItems = null;
			}
		}
		/// <summary>
		/// Membership is read from the item's ItemCollection back-reference instead of by scanning.
		/// Items added in binding mode never get that reference, so they return false here.
		/// </summary>
		public bool Contains(ListItem item)
		{
			if(item ==null)
			{
				throw new ArgumentNullException("item");
			}
			return item.ItemCollection ==this;
		}

		/// <summary>
		/// arrayIndex must lie within array. In binding mode, slots whose BindingRowIndex is -1 are
		/// first refreshed through the indexer, which swaps in a clone when the stored item's Index
		/// is -1.
		/// </summary>
		public void CopyTo(ListItem[] array,int arrayIndex)
		{
			if(arrayIndex<0 ||arrayIndex>=array.Length)
			{
				throw new ArgumentOutOfRangeException("arrayIndex",SR.GetString("ArgumentOutOfRangeException.InvalidArgument",new object[]{"arrayIndex",arrayIndex.ToString(System.Globalization.CultureInfo.CurrentCulture)}));
			}
			if (Owner.IsBinding)
			{
				ListItem row=null;
				for (int i = 0; i < this._listItems.Count; i++)
				{ 
					row  = this._listItems[i] as ListItem;
					if (row.BindingRowIndex == -1)
					{
						this._listItems[i] = this[i];
					}
				}
			}

			this._listItems.CopyTo(array ,arrayIndex);
		}
		
		public int Count
		{
			get
			{
				return this._listItems.Count;
			}
		}

		/// <summary>
		/// An absent item makes IndexOf return -1, so RemoveAt throws ArgumentOutOfRangeException.
		/// </summary>
		public void Remove(ListItem item)
		{
			this.RemoveAt(this._listItems.IndexOf(item));
		}

		/// <summary>
		/// Applies the same binding-mode refresh as CopyTo before copying.
		/// </summary>
		public ListItem[] ToArray()
		{
			if (Owner.IsBinding)
			{
				ListItem row=null;
				for (int i = 0; i < this._listItems.Count; i++)
				{ 
					row  = this._listItems[i] as ListItem;
					if (row.BindingRowIndex == -1)
					{
						this._listItems[i] = this[i];
					}
				}
			}

			return this._listItems.ToArray(typeof(ListItem)) as ListItem[];
		}

		/// <summary>
		/// Refreshes binding-mode slots, then returns the ArrayList enumerator, which throws
		/// InvalidOperationException if the collection changes during enumeration.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			if (Owner.IsBinding)
			{
				ListItem row=null;
				for (int i = 0; i < this._listItems.Count; i++)
				{ 
					row  = this._listItems[i] as ListItem;
					if (row.BindingRowIndex == -1)
					{
						this._listItems[i] = this[i];
					}
				}
			}

			return this._listItems.GetEnumerator();
		}

		#region IList Members

		/// <summary>
		/// Values that are not ListItems are ignored: Add returns -1, and Insert, Remove and the
		/// setter do nothing.
		/// </summary>
		int System.Collections.IList.Add(object value)
		{
			if (value is ListItem)
			{
				return this.Add((ListItem)value);
			}
			return -1;
		}

		void System.Collections.IList.Clear()
		{
			this.Clear();
		}

		bool System.Collections.IList.Contains(object value)
		{
			return ((value is ListItem) && this.Contains((ListItem)value));
		}

		int System.Collections.IList.IndexOf(object value)
		{
			if (value is ListItem)
			{
				return this.IndexOf((ListItem)value);
			}
			return -1;
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			if (value is ListItem)
			{
				this.Insert(index, (ListItem)value);
			}
		}

		bool System.Collections.IList.IsFixedSize
		{
			get { return false; }
		}

		bool System.Collections.IList.IsReadOnly
		{
			get { return this._listItems.IsReadOnly; }
		}

		void System.Collections.IList.Remove(object value)
		{
			if (value is ListItem)
			{
				this.Remove((ListItem)value);
			}
		}

		void System.Collections.IList.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				if (value is ListItem)
				{
                    this[index] = (ListItem)value;
				}
			}
		}



		#endregion

		#region ICollection Members

		/// <summary>
		/// A ListItem[] goes through the typed CopyTo and its checks. Any other array receives a
		/// ToArray snapshot copied by Array.CopyTo.
		/// </summary>
		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
            if (array is ListItem[])
            {
                this.CopyTo((ListItem[])array, index);
            }
            else
            {
                this.ToArray().CopyTo(array, index);
            }
		}

		int System.Collections.ICollection.Count
		{
			get {return this.Count; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get {return this._listItems.IsSynchronized;}
		}

		object System.Collections.ICollection.SyncRoot
		{
			get {return this._listItems.SyncRoot; }
		}

		#endregion

		/// <summary>
		/// True after an ascending or descending sort, and reset by SortOrder.None. While it is
		/// set, Insert and RemoveAt leave other items' Index unchanged.
		/// </summary>
		private bool _sorted;
		/// <summary>
		/// Sorts ascending on the owner's SortColumnIndex.
		/// </summary>
		internal void Sort(IComparer sortComparer)
		{
			Sort(this.Owner.SortColumnIndex, SortOrder.Ascending, sortComparer);
		}

		/// <summary>
		/// Sorts storage, renumbers every Index, marks item locations dirty and lays items out
		/// again through the binding or normal layout. All of this happens between Reset events
		/// that cover the whole list.
		/// </summary>
		internal void Sort(int sortColumnIndex, SortOrder sortOrder, IComparer sortComparer)
		{
			int count=this.Count;

			OnCollectionChanging(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Reset,0,count));

            if(sortComparer!=null)
			{
				switch (sortOrder)
				{
					case SortOrder.Ascending:
						this._listItems.Sort(new SortComparer(sortColumnIndex,sortComparer));
						_sorted = true;
						break;
					// With a custom comparer, descending order is the ascending sort reversed.
					case SortOrder.Descending:
						this._listItems.Sort(new SortComparer(sortColumnIndex,sortComparer));
						this._listItems.Reverse();
						_sorted = true;
						break;
					case SortOrder.None:
						this._listItems.Sort(new RestoreComparer());
						_sorted=false;
						break;
				}
				
			}
			else
			{
				switch (sortOrder)
				{
					case SortOrder.Ascending:
						this._listItems.Sort(new AscendingComparer(sortColumnIndex));
						_sorted = true;
						break;
					case SortOrder.Descending:
						this._listItems.Sort(new DescendingComparer(sortColumnIndex));
						_sorted = true;
						break;
					case SortOrder.None:
						this._listItems.Sort(new RestoreComparer());
						_sorted=false;
						break;
					default:
						throw new NotSupportedException();
				}
			}
			
			Owner.DirtyAllItemLocation();
			// Index is rewritten to storage order, so after a sort Index is the display position
			// while OriginalIndex is left alone.
			for (int i = 0; i < count; i++)
			{
				((ListItem)this._listItems[i]).Index = i;
			}

			if (Owner.IsBinding)
			{
				Owner.LayoutListItemsForDataBinding();
			}
			else
			{
				Owner.LayoutListItems();
			}
			OnCollectionChanged(this,new ListCollectionChangeEventArgs(ListCollectionChangeAction.Reset,0,count));
		}
		

		/// <summary>
		/// Top is taken from the owner's binding Y coordinates only when index falls inside that
		/// list; otherwise the clone keeps its copied Top.
		/// </summary>
		private void SetClonedListItemInfor(int index,ListItem clonedListItem)
		{
			clonedListItem.BindingRowIndex = index;
			clonedListItem.Index = index;
			List<int> indexes = clonedListItem.ListData.BindingData.ItemYCoordinates;
            if (index > -1 && index < indexes.Count)
                clonedListItem.Top = indexes[index];
		}

		/// <summary>
		/// Reads storage directly, so stored items are returned without cloning.
		/// </summary>
		internal ListItem GetExistedListItem(int index)
		{
			return (ListItem)this._listItems[index];
		}
		

		/// <summary>
		/// Empties items and clones without lock checks, RemoveProcess or events.
		/// </summary>
		internal void ClearForDataBinding()
		{
            if (this._listItems != null)
                this._listItems.Clear();
            if (this._clonedItems != null)
                this._clonedItems.Clear();
		}
		#region INotifyObject Members
		
		ObjectChangedEventHandler _objectChanged;
		/// <summary>
		/// Null handlers are ignored on both add and remove.
		/// </summary>
		event ObjectChangedEventHandler INotifyObject.ObjectChanged
		{
			add
			{
				if (value != null) {
					_objectChanged += value;
				}
			}
			remove
			{
				if (value != null) {
					_objectChanged -= value;
				}
			}
		}
		private void OnObjectChanged(ObjectChangedEventArgs e)
		{
			if (_objectChanged != null) {
				_objectChanged(this, e);
			}
		}

		#endregion

	}
}
