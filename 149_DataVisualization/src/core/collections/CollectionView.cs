/*
 * Maintains a filtered, sorted, grouped and paged view over a source collection, with a
 * current-item cursor, single-item editing and optional tracking of added, removed and edited
 * items. Every source is turned into an ObservableCollection<object>. Source notifications, sort
 * or group description changes, filter changes and page size changes all lead to refresh, which
 * runs _performRefresh and then raises collectionChanged. _performRefresh rebuilds _view from the
 * source, regroups it, cuts the current page into _pgView, and keeps the current item by identity
 * where it survives. Refresh is held back while the update counter is positive or an item is being
 * added or edited, so the commit methods call _performRefresh directly and choose a Replace or a
 * Reset notification. Cursor positions, contains, items and isEmpty refer to the current page,
 * while totalItemCount and aggregates can cover all filtered items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using System.Collections.Specialized;

namespace DataVisualization.core.collections
{
    internal class CollectionView
    {
        /// <summary>
        /// Change notifier of the current source. It is unsubscribed before a new source is
        /// attached, so the old collection stops triggering refreshes.
        /// </summary>
        INotifyCollectionChanged _ncc = null;
        /// <summary>
        /// Source items. An ObservableCollection&lt;object&gt; passed as the source is held as is;
        /// anything else is copied into a new one.
        /// </summary>
        ObservableCollection<object> _src = new ObservableCollection<object>();
        /// <summary>
        /// All items that pass the filter, sorted and, when grouping applies, reordered so that the
        /// members of each group are contiguous.
        /// </summary>
        List<object> _view = new List<object>();
        /// <summary>
        /// Items of the current page only. It is the same list as _view when paging is off, and
        /// cursor positions index into it.
        /// </summary>
        List<object> _pgView = new List<object>();
        /// <summary>
        /// Groups digest that commitEdit and commitNew read before and after a rebuild to choose
        /// between a Replace and a Reset notification.
        /// </summary>
        string _digest = null;
        /// <summary>
        /// Groups built from the current page when there is more than one page; otherwise the same
        /// list as _fullGroups. Null when grouping is off or has no descriptions.
        /// </summary>
        List<CollectionViewGroup> _groups = new List<CollectionViewGroup>();
        /// <summary>
        /// Groups built from all filtered items. _getFullGroup uses them to map a page group to its
        /// complete counterpart.
        /// </summary>
        List<CollectionViewGroup> _fullGroups = new List<CollectionViewGroup>();
        /// <summary>
        /// Current position within _pgView; -1 means there is no current item.
        /// </summary>
        int _idx = -1;
        Predicate<object> _filter = null;
        ObservableCollection<SortDescription> _srtDsc = new ObservableCollection<SortDescription>();
        ObservableCollection<GroupDescription> _grpDesc = new ObservableCollection<GroupDescription>();
        bool _canFilter = true;
        bool _canGroup = true;
        bool _canSort = true;
        /// <summary>
        /// Property snapshot of the item under edit, taken by editItem and copied back by
        /// cancelEdit.
        /// </summary>
        object _edtClone = null;
        /// <summary>
        /// _committing and _canceling keep onCollectionChanged from tracking changes while
        /// commitEdit or cancelEdit raise their own notifications.
        /// </summary>
        bool _committing = false;
        bool _canceling = false;
        bool _canAddNew = true;
        bool _canCancelEdit = true;
        bool _canRemove = true;
        bool _canChangePage = true;
        /// <summary>
        /// Page size: 0 or less turns paging off. _pgIdx is the zero-based page index; it stays -1
        /// until the first rebuild sets it to 0.
        /// </summary>
        int _pgSz = 0;
        int _pgIdx = -1;
        /// <summary>
        /// Nesting counter for beginUpdate and endUpdate. While it is positive, refresh and source
        /// notifications do nothing.
        /// </summary>
        int _updating = 0;
        bool _stableSort = false;
        bool _trackChanges = false;
        /// <summary>
        /// Change-tracking lists, filled only while trackChanges is true. The code adds an item to
        /// each list only when the item is not already there.
        /// </summary>
        ObservableCollection<object> _chgAdded = new ObservableCollection<object>();
        ObservableCollection<object> _chgRemoved = new ObservableCollection<object>();
        ObservableCollection<object> _chgEdited = new ObservableCollection<object>();
        /// <summary>
        /// Optional value converter and comparer captured by the sort comparer; see StrCvtFunction
        /// and StrComFunction.
        /// </summary>
        StrCvtFunction _srtCvt = null;
        StrComFunction _srtCmp = null;

        /// <summary>
        /// Sort and group description changes trigger a refresh only while sorting or grouping is
        /// enabled. The source setter then normalizes the source, rebuilds the view and moves to
        /// the first item; a null source becomes an empty collection. Because _src starts as a
        /// fresh empty collection, the setter always sees a new value here.
        /// </summary>
        public CollectionView(object sourceCollection, object options = null)
        {
            _srtDsc.CollectionChanged += (sender, e) =>
            {
                if (this.canSort)
                    this.refresh();
            };
            _grpDesc.CollectionChanged += (sender, e) =>
            {
                if (this.canGroup)
                    this.refresh();
            };
            this.sourceCollection = sourceCollection != null ? sourceCollection : new ObservableCollection<object>();
        }

        /// <summary>
        /// Aggregates the bound property over all filtered items, or over the current page when
        /// currentPage is true. The calculation itself is done by GetAggregate._getAggregate.
        /// </summary>
        public double getAggregate(Aggregate aggType, string binding, bool currentPage = false)
        {
            List<object> v = currentPage ? _pgView : _view;
            return GetAggregate._getAggregate(aggType, v, binding);
        }

        /// <summary>
        /// Empties the three change-tracking lists; the source setter calls it when a new source is
        /// attached.
        /// </summary>
        private void clearChanges()
        {
            _chgAdded.Clear();
            _chgRemoved.Clear();
            _chgEdited.Clear();
        }

        /// <summary>
        /// Answers by name alone: true only for the four interface names listed, false for any
        /// other string.
        /// </summary>
        private bool implementsInterface(string interfaceName)
        {
            if (interfaceName == "ICollectionView" ||
                interfaceName == "IEditableCollectionView" ||
                interfaceName == "IPagedCollectionView" ||
                interfaceName == "INotifyCollectionChanged")
                return true;

            return false;
        }

        #region event management


        public event EventHandler<NotifyCollectionChangedEventArgs> collectionChanged;
        /// <summary>
        /// A null argument becomes a Reset notification. Replace notifications raised outside
        /// commitEdit or cancelEdit are passed to change tracking before listeners are called.
        /// </summary>
        private void onCollectionChanged(NotifyCollectionChangedEventArgs e = null)
        {
            if (e == null)
                e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

            if (!_committing && !_canceling &&
                e.Action == NotifyCollectionChangedAction.Replace &&
                (object)e.OldItems != this.currentEditItem)
            {
                this._trackItemChanged(e.NewItems);
            }

            if (this.collectionChanged != null)
                this.collectionChanged(this, e);
        }

        /// <summary>
        /// Builds event arguments only for Reset and Add. For any other action e stays null and
        /// onCollectionChanged sends a Reset, so the item and index arguments are not carried into
        /// the event.
        /// </summary>
        private void _raiseCollectionChanged(NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Reset, object item = null, int index = -1)
        {
            NotifyCollectionChangedEventArgs e = null;
            if (action == NotifyCollectionChangedAction.Reset)
            {
                e = new NotifyCollectionChangedEventArgs(action);
            }
            else if (action == NotifyCollectionChangedAction.Add)
            {
                e = new NotifyCollectionChangedEventArgs(action);
            }

            this.onCollectionChanged(e);
        }

        public event EventHandler sourceCollectionChanging;
        /// <summary>
        /// Returns false when a handler sets Cancel, which makes the source setter abandon the
        /// change.
        /// </summary>
        private bool onSourceCollectionChanging(CancelEventArgs ee)
        {
            if (this.sourceCollectionChanging != null)
                this.sourceCollectionChanging(this, ee);
            return !ee.Cancel;
        }

        public event EventHandler sourceCollectionChanged;
        private void onSourceCollectionChanged(EventArgs ee = null)
        {
            if (this.sourceCollectionChanged != null)
                this.sourceCollectionChanged(this, ee);
        }

        /// <summary>
        /// Source notifications are ignored while an update is in progress; remove relies on this
        /// when it deletes from the source itself.
        /// </summary>
        private void _sourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_updating <= 0)
                this.refresh();
        }
        #endregion

        #region ICollectionView implementation

        /// <summary>
        /// Searches only the current page, so an item that is filtered out or sits on another page
        /// is reported as absent.
        /// </summary>
        public bool contains(object item)
        {
            return _pgView.IndexOf(item) > -1;
        }
        public bool useStableSort
        {
            get
            {
                return _stableSort;
            }
            set
            {
                _stableSort = value;
            }
        }

        /// <summary>
        /// Only while this is true do commits and removals record items in the added, removed and
        /// edited lists. Turning it off does not clear the existing entries.
        /// </summary>
        public bool trackChanges
        {
            get
            {
                return _trackChanges;
            }
            set
            {
                _trackChanges = value;
            }
        }

        public ObservableCollection<object> itemsAdded
        {
            get
            {
                return _chgAdded;
            }
        }

        public ObservableCollection<object> itemsRemoved
        {
            get
            {
                return _chgRemoved;
            }
        }

        public ObservableCollection<object> itemsEdited
        {
            get
            {
                return _chgEdited;
            }
        }

        /// <summary>
        /// Setting canFilter, canGroup or canSort does not refresh by itself; the next refresh
        /// applies the new value.
        /// </summary>
        public bool canFilter
        {
            get
            {
                return _canFilter;
            }
            set
            {
                _canFilter = value;
            }
        }

        public bool canGroup
        {
            get
            {
                return _canGroup;
            }
            set
            {
                _canGroup = value;
            }
        }

        public bool canSort
        {
            get
            {
                return _canSort;
            }
            set
            {
                _canSort = value;
            }
        }

        public object currentItem
        {
            get
            {
                // Null when the position is -1 or has fallen outside the current page.
                return (_pgView != null && _idx > -1 && _idx < _pgView.Count)
                    ? _pgView[_idx]
                    : null;
            }
            set
            {
                // Setting moves the cursor. An item not on the current page gives index -1 and
                // clears the current item.
                this.moveCurrentTo(value);
            }
        }

        public int currentPosition
        {
            get { return _idx; }
        }

        public Predicate<object> filter
        {
            set
            {
                // Refreshes only when a different delegate is set and filtering is enabled. With
                // filtering disabled the predicate is stored but not applied.
                if (_filter != value)
                {
                    _filter = value;
                    if (this.canFilter)
                        this.refresh();
                }
            }
            get
            {
                return _filter;
            }
        }

        public ObservableCollection<GroupDescription> groupDescriptions
        {
            get
            {
                return _grpDesc;
            }
        }

        public List<CollectionViewGroup> groups
        {
            get
            {
                return _groups;
            }
        }

        public bool isEmpty
        {
            get
            {
                // Looks only at the current page.
                return _pgView == null || _pgView.Count == 0;
            }
        }

        private ObservableCollection<SortDescription> sortDescriptions
        {
            get
            {
                return _srtDsc;
            }
        }
        public object sourceCollection
        {
            get
            {
                return _src;
            }
            set
            {
                if (value != _src)
                {
                    // A sourceCollectionChanging handler can cancel the switch. A pending edit or
                    // addition is committed against the old source before that source is replaced.
                    if (!this.onSourceCollectionChanging(new CancelEventArgs()))
                        return;
                    // Position before the switch, used at the end to announce that the current
                    // item was lost.
                    int currentPosition = this.currentPosition;

                    this.commitEdit();
                    this.commitNew();

                    if (_ncc != null)
                        _ncc.CollectionChanged -= this._sourceChanged;

                    // An ObservableCollection<object> is shared, so later changes to it reach this
                    // view through its notifications. Other enumerables are copied once and are
                    // not subscribed to. A string is enumerable, so it becomes one item per
                    // character.
                    if (value is ObservableCollection<object>)
                        _src = value as ObservableCollection<object>;
                    else
                    {
                        System.Collections.IEnumerable list = value as System.Collections.IEnumerable;
                        if (list != null)
                        {
                            _src = new ObservableCollection<object>();
                            foreach (object item in list)
                                _src.Add(item);
                        }
                        else
                        {
                            // A value that is not enumerable becomes a one-item source.
                            _src = new ObservableCollection<object>();
                            _src.Add(value);
                        }
                    }

                    _ncc = _src as INotifyCollectionChanged;
                    if (_ncc != null)
                        _ncc.CollectionChanged += this._sourceChanged;

                    // Tracking restarts for the new source, then the view is rebuilt and the
                    // cursor is placed on the first item.
                    this.clearChanges();
                    this.refresh();
                    this.moveCurrentToFirst();
                    this.onSourceCollectionChanged(null);

                    // moveCurrentToFirst does nothing on an empty view, so this raises
                    // currentChanged when a previously valid position was lost.
                    if (this.currentPosition < 0 && currentPosition > -1)
                        this.onCurrentChanged();
                }
            }
        }

        public List<object> items
        {
            get
            {
                // The current page, not all filtered items.
                return _pgView;
            }
        }

        #endregion
        #region IEditableCollectionView

        public bool isUpdating
        {
            get
            {
                return _updating > 0;
            }
        }

        public bool canAddNew
        {
            get
            {
                return _canAddNew;
            }
            set
            {
                _canAddNew = value;
            }
        }

        public bool canCancelEdit
        {
            get
            {
                return _canCancelEdit;
            }
            set
            {
                _canCancelEdit = value;
            }
        }

        public bool canRemove
        {
            get
            {
                return _canRemove;
            }
            set
            {
                _canRemove = value;
            }
        }

        object _newItem = null;
        public object currentAddItem
        {
            get
            {
                return _newItem;
            }
        }

        object _edtItem = null;
        public object currentEditItem
        {
            get
            {
                return _edtItem;
            }
        }

        public bool isAddingNew
        {
            get
            {
                // An add or an edit is in progress whenever its item field is non-null, and
                // refresh stays idle during either.
                return _newItem != null;
            }
        }

        public bool isEditingItem
        {
            get
            {
                return _edtItem != null;
            }
        }

        #endregion

        #region IPagedCollectionView

        public bool canChangePage
        {
            get
            {
                return _canChangePage;
            }
            set
            {
                _canChangePage = value;
            }
        }

        public bool isPageChanging
        {
            // Page changes are never reported as pending.
            get { return false; }
        }

        public int itemCount
        {
            get
            {
                // Counts the current page; totalItemCount counts all filtered items.
                return _pgView.Count;
            }
        }


        public int pageIndex
        {
            get
            {
                return _pgIdx;
            }
        }

        public int pageSize
        {
            get
            {
                return _pgSz;
            }
            set
            {
                // A new size rebuilds the view; 0 turns paging off, so _pgView then holds every
                // item.
                if (value != _pgSz)
                {
                    _pgSz = value;
                    refresh();
                }
            }
        }

        public int totalItemCount
        {
            get
            {
                return _view.Count;
            }
        }

        public int pageCount
        {
            get
            {
                // Example: 25 items with pageSize 10 gives ceiling(2.5) = 3 pages. With paging
                // off, the view counts as one page.
                if (this.pageSize == 0)
                    return 1;

                return (int)Math.Ceiling(this.totalItemCount * 1.0 / this.pageSize);
            }
        }
        #endregion

        #region ICollectionView methods

        public bool moveCurrentTo(object item)
        {
            // An item not on the current page maps to -1, which clears the current item.
            return this.moveCurrentToPosition(_pgView.IndexOf(item));
        }

        public bool moveCurrentToFirst()
        {
            return this.moveCurrentToPosition(0);
        }

        public bool moveCurrentToLast()
        {
            // On an empty page this asks for -1 and clears the current item.
            return this.moveCurrentToPosition(_pgView.Count - 1);
        }

        public bool moveCurrentToPrevious()
        {
            // Returns false at the first item, or when there is no current item, instead of
            // clearing the cursor.
            if (_idx <= 0)
                return false;

            return this.moveCurrentToPosition(_idx - 1);
        }

        public bool moveCurrentToNext()
        {
            // At the last item this asks for one past the end, which is out of range and returns
            // false.
            return this.moveCurrentToPosition(_idx + 1);
        }

        public bool moveCurrentToPosition(int index)
        {
            // Accepts -1 (no current item) through Count - 1; any other index changes nothing.
            if (index >= -1 && index < _pgView.Count)
            {
                CancelEventArgs e = new CancelEventArgs();
                // Nothing happens when the position is unchanged or a currentChanging handler
                // cancels.
                if (_idx != index && this.onCurrentChanging(e))
                {
                    object target = index < 0 ? null : _pgView[index];
                    // Leaving the item under edit or the new item commits it first. A commit runs
                    // _performRefresh, which can reorder the page, so the target is looked up
                    // again afterwards.
                    if (_edtItem != null && (index < 0 || _pgView[index] != _edtItem))
                        this.commitEdit();
                    if (_newItem != null && (index < 0 || _pgView[index] != _newItem))
                        this.commitNew();
                    if (target != null)
                        index = _pgView.IndexOf(target);

                    _idx = index;
                    this.onCurrentChanged();
                }
            }
            // True when the cursor ended on the requested item, or was already there.
            return _idx == index;
        }

        private void refresh()
        {
            // Held back during beginUpdate/endUpdate and while an item is being added or edited,
            // so an open edit is not reordered. endUpdate and the commit methods rebuild the view
            // afterwards.
            if (_updating > 0 || this._newItem != null || this._edtItem != null)
                return;

            this._performRefresh();
            this.onCollectionChanged(null);
        }

        private void _performRefresh()
        {
            // Remembered so that the cursor can follow the same item after the rebuild.
            object currItem = this.currentItem;
            if (_src == null)
                _view = new List<object>();
            else if (this._filter == null || !this.canFilter)
            {
                // Both branches copy the source, so sorting never reorders _src.
                if (_srtDsc.Count > 0 && this.canSort)
                    _view = _src.ToList();
                else
                    _view = new List<object>(_src);
            }
            else
                _view = this._performFilter(_src);

            if (this.canSort && _srtDsc.Count > 0)
                this._performSort(_view);

            // Grouping reorders _view through _mergeGroupItems so each group's items are
            // contiguous, in group order. Groups appear in the order their first item is met, so
            // the sort order is kept within each group.
            _groups = this.canGroup
                ? this._createGroups(_view)
                : null;

            _fullGroups = _groups;
            if (_groups != null)
                _view = this._mergeGroupItems(_groups);

            // A negative page index becomes 0, and a value above pageCount drops to pageCount - 1.
            _pgIdx = _pgIdx < 0
                ? 0
                : _pgIdx > this.pageCount
                    ? this.pageCount - 1
                    : _pgIdx;

            _pgView = this._getPageView();
            // With several pages, groups are rebuilt from the page's items alone. The merge call
            // is made for its effect of filling the parent groups' item lists.
            if (_groups != null && this.pageCount > 1)
            {
                _groups = this._createGroups(_pgView);
                this._mergeGroupItems(_groups);
            }

            // The previous item keeps the cursor if it is still on the page. Otherwise the old
            // position is kept, clamped to the last index. Example: _idx 7 on a page that now has
            // 5 items gives 4; an empty page gives -1.
            int currPgIndex = _pgView.IndexOf(currItem);
            if (currPgIndex < 0)
                currPgIndex = Math.Min(_idx, _pgView.Count - 1);

            _idx = currPgIndex;

            // currentChanged fires only when the resulting item differs.
            if (this.currentItem != currItem)
                this.onCurrentChanged();
        }

        private void _performSort(List<object> items)
        {
            // List.Sort is not a stable sort, so items that are equal on every description may
            // change their relative order.
            items.Sort(_compareItems());
        }

        /// <summary>
        /// Builds a comparer that walks the sort descriptions in order. The first description whose
        /// values differ decides, with the sign flipped for descending; 0 means the items are equal
        /// on all descriptions. For each description the optional converter runs first, then the
        /// optional custom comparer. After that, strings compare case-insensitively, doubles
        /// numerically, and other values of the same IComparable type by CompareTo. Non-null values
        /// of differing types compare equal on that description.
        /// </summary>
        private System.Collections.Generic.Comparer<object> _compareItems()
        {
            ObservableCollection<SortDescription> _sortProps = this._srtDsc;
            StrCvtFunction _strConverter = this._srtCvt;
            StrComFunction _strComparer = this._srtCmp;
            // init is shared by every comparison made with this comparer, so only the very first
            // converted value is passed true.
            bool init = true;
            int cmp = 0;
            return System.Collections.Generic.Comparer<object>.Create(delegate (Object a, Object b)
            {
                for (int i = 0; i < _sortProps.Count; i++)
                {
                    SortDescription sort = _sortProps[i];
                    object aValue = sort._bnd.getValue(a);
                    object bValue = sort._bnd.getValue(b);

                    if (_strConverter != null)
                    {
                        aValue = _strConverter(sort, a, aValue, init);
                        bValue = _strConverter(sort, b, bValue, false);
                        init = false;
                    }

                    if (_strComparer != null)
                    {
                        cmp = _strComparer(aValue, bValue);
                        if (cmp != 0)
                        {
                            return sort.ascending ? cmp : -cmp;
                        }
                    }

                    // Example: "b" and "A" lower to "b" and "a", giving a positive result, so
                    // ascending puts "A" first and descending returns the negated value.
                    if (aValue is string && bValue is string)
                    {
                        cmp = string.Compare(aValue.ToString().ToLower(), bValue.ToString().ToLower());
                        if (cmp != 0)
                        {
                            return sort.ascending ? cmp : -cmp;
                        }
                        continue;
                    }
                    else if (aValue is double && bValue is double)
                    {
                        double? aTemp = aValue as double?;
                        double? bTemp = bValue as double?;

                        if (aTemp != null && bTemp != null)
                        {
                            cmp = aTemp < bTemp ? -1 : aTemp > bTemp ? 1 : 0;
                            if (cmp != 0)
                            {
                                return sort.ascending ? cmp : -cmp;
                            }
                            continue;
                        }
                    }
                    else if (aValue is IComparable && bValue != null && aValue.GetType() == bValue.GetType())
                    {
                        cmp = ((IComparable)aValue).CompareTo(bValue);
                        if (cmp != 0)
                        {
                            return sort.ascending ? cmp : -cmp;
                        }
                        continue;
                    }

                    // Reached when no typed comparison applied. A null sorts after a non-null
                    // value, and this is not flipped by descending.
                    if (aValue != null && bValue == null)
                    {
                        return -1;
                    }
                    if (aValue == null && bValue != null)
                    {
                        return 1;
                    }
                }
                return 0;
            });
        }

        /// <summary>
        /// Keeps the source order. With filtering disabled or no predicate, it returns a plain
        /// copy.
        /// </summary>
        public List<object> _performFilter(ObservableCollection<object> items)
        {
            return (this.canFilter && _filter != null)
               ? items.Where(x => _filter(x)).ToList<object>()
               : items.ToList();
        }

        public event EventHandler currentChanged;
        /// <summary>
        /// A null argument is sent as EventArgs.Empty.
        /// </summary>
        public void onCurrentChanged(EventArgs ee = null)
        {
            if (ee == null)
                ee = EventArgs.Empty;
            if (this.currentChanged != null)
                this.currentChanged(this, ee);
        }

        public event EventHandler currentChanging;
        /// <summary>
        /// Returns false when any handler sets Cancel; moveCurrentToPosition then leaves the cursor
        /// where it is.
        /// </summary>
        public bool onCurrentChanging(CancelEventArgs ee)
        {
            if (this.currentChanging != null)
                this.currentChanging(this, ee);
            return !ee.Cancel;
        }

        /// <summary>
        /// Calls nest: each beginUpdate needs a matching endUpdate, and an endUpdate that brings
        /// the counter to zero or below refreshes.
        /// </summary>
        private void beginUpdate()
        {
            _updating++;
        }

        private void endUpdate()
        {
            _updating--;
            if (_updating <= 0)
                this.refresh();
        }

        //IEditableCollectionView

        public void editItem(object item)
        {
            // Starts an edit only for a different item that can be made current, and commits the
            // previous edit first. The snapshot is a new instance of the item's type, made through
            // its parameterless constructor, with the item's properties copied into it so that
            // cancelEdit can restore them.
            if (item != _edtItem && this.moveCurrentTo(item))
            {
                this.commitEdit();
                _edtItem = item;
                if (_edtItem != null)
                {
                    System.Type type = _edtItem.GetType();
                    _edtClone = type.Assembly.CreateInstance(type.FullName);
                }
                this._extend(_edtClone, _edtItem);
            }
        }

        public void commitEdit()
        {
            object edtItem = _edtItem;
            if (edtItem != null)
            {
                // _committing keeps onCollectionChanged from tracking this item a second time.
                // Content is compared with the snapshot before both fields are cleared, so the
                // item is no longer under edit during the rebuild.
                _committing = true;
                bool sameContent = this._sameContent(edtItem, _edtClone);
                _edtItem = null;
                _edtClone = null;

                int pgIdx = _pgView.IndexOf(edtItem);
                string digest = _digest;
                this._performRefresh();

                // Only a real change in property values marks the item as edited.
                if (!sameContent)
                    this._trackItemChanged(edtItem);

                // The same page position and the same digest mean the layout did not move, so a
                // Replace is requested; otherwise a Reset is raised.
                if (_pgView.IndexOf(edtItem) == pgIdx && digest == _digest)
                    this._raiseCollectionChanged(NotifyCollectionChangedAction.Replace, edtItem, pgIdx);
                else
                    this._raiseCollectionChanged(NotifyCollectionChangedAction.Reset, null, -1);

                _committing = false;
            }
        }

        public void cancelEdit()
        {
            object edtItem = _edtItem;
            if (edtItem != null)
            {
                // The edit ends even when cancelling is not allowed. In that case the item keeps
                // its changed values and no notification is raised.
                _edtItem = null;
                if (!this.canCancelEdit)
                    return;

                int srcIdx = _src.IndexOf(edtItem);

                // Nothing is restored when the item has left the source or no snapshot exists.
                if (srcIdx < 0 || _edtClone == null)
                    return;

                // Copies the snapshot back onto the source item, then rebuilds the view.
                this._extend(_src[srcIdx], _edtClone);
                _edtClone = null;
                this._performRefresh();

                // _canceling keeps the restored item out of the edited list.
                _canceling = true;
                this._raiseCollectionChanged(NotifyCollectionChangedAction.Replace, edtItem, srcIdx);
                _canceling = false;
            }
        }

        public void commitNew()
        {
            object newItem = _newItem;
            if (newItem != null)
            {
                // Cleared first so the item is no longer treated as new during the rebuild.
                _newItem = null;

                int pgIdx = _pgView.IndexOf(newItem);
                string digest = _digest;
                this._performRefresh();

                // A new item is recorded as added rather than as edited.
                if (_trackChanges)
                {
                    int editIdx = _chgEdited.IndexOf(newItem);
                    if (editIdx > -1)
                        _chgEdited.RemoveAt(editIdx);

                    if (_chgAdded.IndexOf(newItem) < 0)
                        _chgAdded.Add(newItem);
                }

                if (_pgView.IndexOf(newItem) == pgIdx && digest == _digest)
                    this._raiseCollectionChanged(NotifyCollectionChangedAction.Replace, newItem, pgIdx);
                else
                    this._raiseCollectionChanged(NotifyCollectionChangedAction.Reset, null, -1);
            }
        }

        private void cancelNew()
        {
            object newItem = _newItem;
            // remove also clears _newItem when it removes the new item.
            if (newItem != null)
                this.remove(newItem);
        }

        private void remove(object item)
        {
            // A pending addition of this item is dropped, and an edit on it is cancelled before
            // removal.
            bool isNew = item == _newItem;
            if (isNew)
                _newItem = null;

            if (item == _edtItem)
                this.cancelEdit();

            // When removal is not allowed, only the pending add or edit state is cleared.
            if (!this.canRemove)
                return;

            int srcIdx = _src.IndexOf(item);
            if (srcIdx > -1)
            {
                object currItem = this.currentItem;
                // The counter stops _sourceChanged from refreshing during RemoveAt, so the rebuild
                // below happens once.
                _updating++;
                _src.RemoveAt(srcIdx);
                _updating--;

                string oldDigest = _digest;
                this._performRefresh();

                // An item that was added while tracking only leaves the added list. Only items
                // that were not added are recorded as removed, and any edited entry is dropped.
                if (_trackChanges)
                {
                    int idx = _chgAdded.IndexOf(item);
                    if (idx > -1)
                    {
                        _chgAdded.RemoveAt(idx);
                    }
                    int editIdx = _chgEdited.IndexOf(item);
                    if (editIdx > -1)
                    {
                        _chgEdited.RemoveAt(editIdx);
                    }

                    if (_chgRemoved.IndexOf(item) < 0 && !isNew && idx < 0)
                        _chgRemoved.Add(item);
                }

                // With sorting or paging on, or when the groups digest changed, a Reset is raised;
                // otherwise a Remove is raised for the item.
                bool append = sortDescriptions.Count > 0 ||
                              (pageSize > 0 && _pgIdx > -1);
                if (append || oldDigest != this._getGroupsDigest(this.groups))
                {
                    _raiseCollectionChanged(
                       NotifyCollectionChangedAction.Reset, null, -1);
                }
                else
                {
                    _raiseCollectionChanged(
                       NotifyCollectionChangedAction.Remove, item, srcIdx);
                }

                if (this.currentItem != currItem)
                    this.onCurrentChanged();
            }
        }

        public void removeAt(int index)
        {
            // The index refers to the current page. An index outside that page throws
            // ArgumentOutOfRangeException from the list indexer.
            this.remove(_pgView[index]);
        }

        public void _trackItemChanged(object item)
        {
            // An untracked item is added to the edited list. An item that is already edited or
            // added stays in the same list and slot, so nothing is listed twice.
            if (_trackChanges)
            {
                int i = _chgEdited.IndexOf(item);
                if (i < 0 && _chgAdded.IndexOf(item) < 0)
                {
                    _chgEdited.Add(item);
                }
                else
                {
                    if (i > -1)
                    {
                        _chgEdited[i] = item;
                        return;
                    }
                    i = _chgAdded.IndexOf(item);
                    if (i > -1)
                    {
                        _chgAdded[i] = item;
                    }
                }
            }
        }

        /// <summary>
        /// For each property name that ReflectionExtends.GetProperties reports for src, copies the
        /// value from src onto dst.
        /// </summary>
        private void _extend(object dst, object src)
        {
            foreach (string key in ReflectionExtends.GetProperties(src))
            {
                ReflectionExtends.SetProperty(dst, key, ReflectionExtends.GetProperty(src, key));
            }
        }

        private bool _sameContent(object dst, object src)
        {
            // Property names from both objects are checked, so a name that appears on either side
            // is compared.
            foreach (string key in ReflectionExtends.GetProperties(src))
            {
                if (!this._sameValue(ReflectionExtends.GetProperty(dst, key), ReflectionExtends.GetProperty(src, key)))
                {
                    return false;
                }
            }
            foreach (string key in ReflectionExtends.GetProperties(dst))
            {
                if (!this._sameValue(ReflectionExtends.GetProperty(dst, key), ReflectionExtends.GetProperty(src, key)))
                {
                    return false;
                }
            }
            return true;
        }

        private bool _sameValue(object v1, object v2)
        {
            // Uses reference equality or Equals, so equal boxed values count as the same.
            return v1 == v2 || object.Equals(v1, v2);
        }

        private bool moveToFirstPage()
        {
            return this.moveToPage(0);
        }
        private bool moveToLastPage()
        {
            return this.moveToPage(this.pageCount - 1);
        }

        private bool moveToNextPage()
        {
            return this.moveToPage(this.pageIndex + 1);
        }


        private bool moveToPage(int index)
        {
            int idx = Utils.Clamp(index, 0, this.pageCount - 1);

            return _pgIdx == index;
        }
        private bool moveToPreviousPage()
        {
            return this.moveToPage(this.pageIndex - 1);
        }


        public event EventHandler pageChanged;
        private void onPageChanged(EventArgs ee = null)
        {
            if (ee == null)
                ee = EventArgs.Empty;
            if (this.pageChanged != null)
                this.pageChanged(this, ee);
        }

        private CollectionViewGroup _getFullGroup(CollectionViewGroup g)
        {
            // Maps a group built from one page to the group with the same level and path among the
            // groups built from all filtered items. When none matches, the page group itself is
            // returned.
            CollectionViewGroup rslt = this._getGroupByPath(_fullGroups, g.level, g._path);
            if (rslt != null)
                g = rslt;
            return g;
        }
        private CollectionViewGroup _getGroupByPath(List<CollectionViewGroup> groups, double level, string path)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                CollectionViewGroup group = groups[i];
                if (group.level == level && group._path == path)
                {
                    return group;
                }
                // Descends only into lower-level groups whose path is a prefix of the target.
                // Example: level 1 with path "/A/x" finds "/A" at level 0, then searches that
                // group's children.
                if (group.level < level && path.IndexOf(group._path) == 0)
                {
                    group = this._getGroupByPath(group.groups, level, path);
                    if (group != null)
                        return group;
                }
            }
            return null;
        }

        public List<object> _getPageView()
        {
            // With paging off, _view itself is returned. Example: page size 10, page index 2 and
            // 25 items give first 20 and last min(30, 25) = 25, so items 20 to 24.
            if (this.pageSize <= 0 || _pgIdx < 0)
                return _view;

            int first = _pgSz * _pgIdx;
            int last = Math.Min(first + _pgSz, _view.Count);
            return _view.GetRange(first, last - first);
        }

        private List<CollectionViewGroup> _createGroups(List<object> items)
        {
            // Returns null when there is nothing to group by, which turns grouping off in
            // _performRefresh.
            if (_grpDesc == null || _grpDesc.Count == 0)
                return null;

            List<CollectionViewGroup> groups = new List<CollectionViewGroup>();
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, CollectionViewGroup>> maps =
              new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, CollectionViewGroup>>();
            System.Collections.Generic.Dictionary<string, CollectionViewGroup> groupMap = null;

            for (int i = 0; i < items.Count; i++)
            {
                object item = items[i];
                List<CollectionViewGroup> currentGroups = groups;
                int nLevels = _grpDesc.Count;
                // path grows as "/name0/name1" level by level. It becomes the group's _path and
                // keys the per-parent dictionary in maps, so repeated names under a parent are
                // found without a scan. Example: an item named Fruit at level 0 and Red at level 1
                // lands in group "/Fruit", then "/Fruit/Red", and is added to the Red group's
                // items.
                string path = "";
                for (int l = 0; l < nLevels; l++)
                {
                    GroupDescription gd = _grpDesc[l];
                    MultiType name = gd.groupNameFromItem(item, l);
                    bool isBottomLevel = l == nLevels - 1;

                    if (maps.ContainsKey(path))
                        groupMap = maps[path];
                    else
                        groupMap = null;

                    // A dictionary for a parent path is created only when a name with a primitive
                    // value arrives there.
                    if (groupMap == null && name != null && Utils.isPrimitive(name._Value))
                    {
                        maps[path] = new System.Collections.Generic.Dictionary<string, CollectionViewGroup>();
                        groupMap = maps[path];
                    }

                    CollectionViewGroup group = this._getGroup(gd, currentGroups, groupMap, name, l, isBottomLevel);
                    // A null name contributes an empty segment.
                    path = path + '/' + (name == null ? string.Empty : name.ToString());
                    group._path = path;
                    if (isBottomLevel)
                        group.items.Add(item);

                    currentGroups = group.groups;
                }
            }
            return groups;
        }

        private string _getGroupsDigest(List<CollectionViewGroup> groups)
        {
            // Builds a nested text summary of group names and item counts. Example: two flat
            // groups whose names print as A and B, with 3 and 2 items, give "{A:3}{B:2}". A group
            // without an items list shows "*".
            string rslt = "";
            for (int i = 0; groups != null && i < groups.Count; i++)
            {
                CollectionViewGroup g = groups[i];
                rslt += "{" + g.name + ":" + (g.items != null ? g.items.Count.ToString() : "*");
                if (g.groups.Count > 0)
                {
                    rslt += ",";
                    rslt += this._getGroupsDigest(g.groups);
                }
                rslt += "}";
            }
            return rslt;
        }

        private List<object> _mergeGroupItems(List<CollectionViewGroup> groups)
        {
            // Flattens groups depth-first in group order. Each parent group's _items receives all
            // items merged from its children, so a parent lists every descendant item.
            List<object> rslt = new List<object>();
            for (int g = 0; g < groups.Count; g++)
            {
                CollectionViewGroup group = groups[g];
                if (!group._isBottomLevel)
                {
                    List<object> mergedItems = this._mergeGroupItems(group.groups);
                    for (int i = 0; i < mergedItems.Count; i++)
                        group._items.Add(mergedItems[i]);
                }
                for (int i = 0; i < group._items.Count; i++)
                    rslt.Add(group._items[i]);
            }
            return rslt;
        }

        private CollectionViewGroup _getGroup(GroupDescription gd, List<CollectionViewGroup> groups, System.Collections.Generic.Dictionary<string, CollectionViewGroup> map, MultiType name, double level, bool isBottomLevel)
        {
            // Primitive names are found through the dictionary, other names by a linear scan with
            // gd.namesMatch. A name that is not found creates a new group, which is appended to
            // the given list and recorded in the dictionary when its name is non-null.
            if (map != null && name != null && Utils.isPrimitive(name._Value))
            {
                if (map.ContainsKey(name.ToString()))
                {
                    CollectionViewGroup found = map[name.ToString()];
                    if (found != null)
                        return found;
                }
            }
            else
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    if (gd.namesMatch(groups[i].name, name))
                    {
                        return groups[i];
                    }
                }
            }
            CollectionViewGroup g = new CollectionViewGroup(gd, name, level, isBottomLevel);
            groups.Add(g);
            if (map != null && name != null && !name.IsNull())
            {
                map[name.ToString()] = g;
            }
            return g;
        }
        #endregion

        /// <summary>
        /// Custom comparer for sort values; a nonzero result decides the order before the built-in
        /// comparisons apply. StrCvtFunction converts each value before comparing, with init true
        /// only for the first value a comparer converts.
        /// </summary>
        public delegate int StrComFunction(object oa, object ob);
        public delegate object StrCvtFunction(SortDescription sort, object obj, object value, bool init);
    }
}
