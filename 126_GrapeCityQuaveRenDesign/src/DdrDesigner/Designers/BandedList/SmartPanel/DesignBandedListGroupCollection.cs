/*
 * Keeps a bindable list of design wrappers in step with a report model's group collection, so a
 * designer grid can add, remove, reorder and edit banded-list groups. The model's order must match
 * the wrapper order index for index. CollectionBase hooks copy removals and clears into the model
 * and raise ListChanged. Add and AddNew put the group into the model themselves before the wrapper
 * list raises ItemAdded. MoveUp and MoveDown reorder through InnerList, rebuild the model and
 * report one move.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal class DesignBandedListGroupCollection : CollectionBase, IBindingList
    {
        /// <summary>
        /// The model collection that wrapper-list changes are copied into; OnRemove relies on its
        /// positions matching the wrapper list's.
        /// </summary>
        private GroupCollection _realCollection;

        public DesignBandedListGroupCollection(GroupCollection bandedListGroupCollection)
        {
            _realCollection = bandedListGroupCollection;
            // A null collection leaves the wrapper list empty; filling goes through InnerList, so
            // no ListChanged fires during construction.
            if (bandedListGroupCollection != null)
                foreach (Group group in bandedListGroupCollection)
                    InnerList.Add(CreateDesignWrapper(group));
        }

        private void UpdateRealCollection()
        {
            // Clearing and re-adding in wrapper order is how a reorder reaches the model.
            _realCollection.Clear();
            for (int i = 0; i < List.Count; i++)
                _realCollection.Add((Group)this[i]);
        }

        private DesignBandedListGroup CreateDesignWrapper(Group realObject)
        {
            return new DesignBandedListGroup(realObject, this);
        }

        public int Add(DesignBandedListGroup group)
        {
            // The model gets the group here because no OnInsert override does it; List.Add then
            // raises ItemAdded through OnInsertComplete.
            _realCollection.Add((Group)group);
            return List.Add(@group);
        }

        public void Remove(DesignBandedListGroup group)
        {
            // Going through List runs OnRemove, which drops the model group at the same index,
            // then OnRemoveComplete raises ItemDeleted.
            List.Remove(@group);
        }

        public void MoveUp(int index)
        {
            // Index 0 has nothing above it. With four groups, MoveUp(2) puts the item at 1 and
            // reports ItemMoved with new index 1 and old index 2.
            if ((index <= 0) || (index >= Count))
                throw new ArgumentOutOfRangeException("index");
            var temp = InnerList[index];
            if (temp == null)
                return;
            // The removal and reinsert go through InnerList, which raises no event, and the real
            // collection is then rebuilt, so listeners see only a move.
            InnerList.RemoveAt(index);
            InnerList.Insert(index - 1, temp);
            UpdateRealCollection();
            if (ListChanged == null)
                return;
            ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
        }

        public void MoveDown(int index)
        {
            // The last index has nothing below it. With four groups the valid indexes are 0 to 2;
            // MoveDown(1) puts the item at 2 and reports new index 2 and old index 1.
            if ((index < 0) || (index >= Count - 1))
                throw new ArgumentOutOfRangeException("index");
            var temp = InnerList[index];
            if (temp == null)
                return;
            InnerList.RemoveAt(index);
            InnerList.Insert(index + 1, temp);
            UpdateRealCollection();

            if (ListChanged == null)
                return;
            ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
        }

        public DesignBandedListGroup this[int index]
        {
            // Returns null rather than throwing if the stored item isn't a DesignBandedListGroup.
            get { return List[index] as DesignBandedListGroup; }
        }

        protected override void OnClear()
        {
            // Empties the model first, then the base clear empties the wrapper list.
            _realCollection.Clear();
            base.OnClear();
        }

        protected override void OnRemove(int index, Object value)
        {
            _realCollection.RemoveAt(index);
            base.OnRemove(index, value);
        }

        #region override CollectionEditor

        internal void NotifyListItemChanged(DesignBandedListGroup bandedListGroup)
        {
            // Raises ItemChanged at the wrapper's position; a wrapper not found in this list
            // raises nothing.
            var index = InnerList.IndexOf(bandedListGroup);

            if (index < 0)
                return;

            OnListChanged(ListChangedType.ItemChanged, index, -1);
        }

        #endregion

        #region IBindingList Members

        public void AddIndex(PropertyDescriptor property)
        {

        }

        public bool AllowNew
        {
            get { return true; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {

        }

        public PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        public int Find(PropertyDescriptor property, object key)
        {
            return 0;
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        public bool IsSorted
        {
            get { return false; }
        }

        public bool AllowRemove
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public ListSortDirection SortDirection
        {
            get { return ListSortDirection.Ascending; }
        }

        public event ListChangedEventHandler ListChanged;

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public void RemoveSort()
        {

        }

        public object AddNew()
        {
            // A new group gets a header and footer before it is wrapped, and it goes into the
            // model before List.Add raises ItemAdded, so both collections are already in step.
            var group = new Group(_realCollection.BandedListComponent);
            group.CreateHeader();
            group.CreateFooter();
            var designGroup = CreateDesignWrapper(group);

            _realCollection.Add((Group)designGroup);
            List.Add(designGroup);

            return designGroup;
        }

        public bool AllowEdit
        {
            get { return true; }
        }

        public void RemoveIndex(PropertyDescriptor property)
        {

        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            // Reports an indexer replacement as ItemChanged at that index.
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

        private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
        {
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
        }
    }
}
