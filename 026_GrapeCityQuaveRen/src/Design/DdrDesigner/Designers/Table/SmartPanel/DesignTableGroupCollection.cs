/*
 * Gives list-bound smart panel controls an IBindingList view of a table's group collection. Each
 * model group gets a DesignTableGroup wrapper, and the wrapper list and the model collection are
 * kept in the same order, index for index. Adding goes to the model first and then to the list.
 * Removing and clearing reach the model through CollectionBase's OnRemove and OnClear hooks.
 * Moving an item rebuilds the whole model collection. ListChanged reports adds, deletes, moves and
 * per-item changes, including the changes that wrappers report through NotifyListItemChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class DesignTableGroupCollection : CollectionBase, IBindingList
    {
        #region Fields

        /// <summary>
        /// Must stay in the same order as InnerList, because OnRemove deletes from it by the same
        /// index.
        /// </summary>
        private TableGroupCollection _realCollection;

        #endregion

        #region Constructors

        public DesignTableGroupCollection(TableGroupCollection tableGroupCollection)
        {
            _realCollection = tableGroupCollection;
            // With a null source, the wrapper list stays empty.
            if (tableGroupCollection == null)
            {
                return;
            }

            foreach (TableGroup tableGroup in tableGroupCollection)
            {
                InnerList.Add(CreateDesignWrapper(tableGroup));
            }
        }

        #endregion

        #region Public methods

        public int Add(DesignTableGroup tableGroup)
        {
            // List.Add runs the CollectionBase insert hooks, which do not touch the model, so the
            // model group is added here first. The return value is the new item's index in the
            // list.
            _realCollection.Add((TableGroup)tableGroup);
            return List.Add(tableGroup);
        }

        public void Remove(DesignTableGroup tableGroup)
        {
            // Goes through OnRemove, which removes the model group at the same index, and
            // OnRemoveComplete, which raises ItemDeleted.
            List.Remove(tableGroup);
        }

        public void MoveUp(int index)
        {
            // Valid indexes are 1 to Count-1. For example, with index 2 the item moves to position
            // 1, and the event reports new index 1 and old index 2.
            if (index <= 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            var item = InnerList[index];
            if (item == null)
            {
                return;
            }

            // The removal and the insert go straight into InnerList, so no ItemDeleted or
            // ItemAdded fires and a single ItemMoved is sent instead.
            InnerList.RemoveAt(index);
            InnerList.Insert(index - 1, item);
            UpdateRealCollection();

            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
        }

        public void MoveDown(int index)
        {
            // Valid indexes are 0 to Count-2. For example, with Count 3 and index 1, the item
            // moves to 2, and the event reports new index 2 and old index 1.
            if (index < 0 || index >= Count - 1)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            var item = InnerList[index];
            if (item == null)
            {
                return;
            }

            InnerList.RemoveAt(index);
            InnerList.Insert(index + 1, item);
            // Rebuilds the model collection so that it matches the new wrapper order.
            UpdateRealCollection();

            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
        }

        /// <summary>
        /// Returns null for an entry that is not a DesignTableGroup.
        /// </summary>
        public DesignTableGroup this[int index] => List[index] as DesignTableGroup;

        #endregion

        #region Internal methods

        /// <summary>
        /// Called by a DesignTableGroup when one of its properties changes. A wrapper that is no
        /// longer in the list is ignored, so no event is raised for it.
        /// </summary>
        internal void NotifyListItemChanged(DesignTableGroup tableGroup)
        {
            var index = InnerList.IndexOf(tableGroup);
            if (index < 0)
            {
                return;
            }

            OnListChanged(ListChangedType.ItemChanged, index, -1);
        }

        #endregion

        #region Private methods

        private void UpdateRealCollection()
        {
            // Clears the model collection and refills it in wrapper order, using the explicit
            // conversion to reach each wrapped group.
            _realCollection.Clear();
            for (var i = 0; i < List.Count; i++)
            {
                _realCollection.Add((TableGroup)this[i]);
            }
        }

        private DesignTableGroup CreateDesignWrapper(TableGroup realObject)
        {
            return new DesignTableGroup(realObject, this);
        }

        private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
        {
            ListChanged?.Invoke(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
        }

        #endregion

        #region Protected methods

        protected override void OnClear()
        {
            _realCollection.Clear();
            base.OnClear();
        }

        /// <summary>
        /// CollectionBase calls this before it removes the item from InnerList, so the index still
        /// points to the matching model entry.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            _realCollection.RemoveAt(index);
            base.OnRemove(index, value);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            // Only raises the event; the model collection is left unchanged here.
            OnListChanged(ListChangedType.ItemChanged, index, -1);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            OnListChanged(ListChangedType.ItemAdded, index, -1);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            OnListChanged(ListChangedType.ItemDeleted, index, -1);
        }

        #endregion

        #region IBindingList

        public event ListChangedEventHandler ListChanged;

        public void AddIndex(PropertyDescriptor property)
        {
        }

        public object AddNew()
        {
            // Builds a new model group and its wrapper, adds the group to the model, and then adds
            // the wrapper to the list, which raises ItemAdded. The wrapper is returned to the
            // caller.
            var tableGroup = CreateDesignWrapper(new TableGroup());
            _realCollection.Add((TableGroup)tableGroup);
            List.Add(tableGroup);
            return tableGroup;
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
        }

        public int Find(PropertyDescriptor property, object key)
        {
            return 0;
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
        }

        public void RemoveSort()
        {
        }

        public bool AllowNew => true;

        public bool AllowEdit => true;

        public bool AllowRemove => true;

        public bool IsReadOnly => false;

        public PropertyDescriptor SortProperty => null;

        public bool SupportsSorting => false;

        public bool IsSorted => false;

        public bool SupportsSearching => false;

        public ListSortDirection SortDirection => ListSortDirection.Ascending;

        /// <summary>
        /// Bound controls rely on ListChanged, because sorting and searching are reported as
        /// unsupported.
        /// </summary>
        public bool SupportsChangeNotification => true;

        #endregion
    }
}
