/*
 * Presents a report item's custom property definitions to a data-bound designer list as a list of
 * DesignMailMergeField wrappers. The two reserved entries, "html" and "EncodeMailMergeFields",
 * stay in the real collection but are left out of the list, and their positions are kept so that
 * list indexes can be mapped to real indexes. Adds and removals change the real collection first,
 * inside a ComponentUpdate scope, and then the design list. ListChanged events report each change
 * to the bound view.
 */
using System;
using System.ComponentModel;
using System.Collections;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
    internal sealed class DesignMailMergeFields : CollectionBase, IBindingList
    {
        /// <summary>
        /// The backing definitions that the design list mirrors. It can be null, and then
        /// Synchronize leaves the list empty.
        /// </summary>
        private CustomPropertyDefinitionCollection _realCollection = null;
        private CustomReportItem _reportItem = null;
        private PropertyDescriptor _propertyDescriptor = null;

        public CustomReportItem ReportItem
        {
            get
            {
                return _reportItem;
            }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return _propertyDescriptor;
            }
        }

        /// <summary>
        /// Real-collection positions of the reserved entries. int.MinValue means "not found" and
        /// never equals a loop index.
        /// </summary>
        private int _indexOfHtmlProperty = int.MinValue;
        private int _indexOfEncodeProperty = int.MinValue;

        public DesignMailMergeFields(CustomPropertyDefinitionCollection realCollection, CustomReportItem reportItem)
        {
            _realCollection = realCollection;
            _reportItem = reportItem;
            // Looks up the report item's "CustomProperties" property by name. It is passed to
            // every ComponentUpdate scope below.
            _propertyDescriptor = TypeDescriptor.GetProperties(_reportItem.GetType())["CustomProperties"];
            Synchronize();
        }

        /// <summary>
        /// Синхронизует состояние с настоящей коллекцией.
        /// </summary>
        private void Synchronize()
        {
            // Rebuilds the whole list from the real collection. Null entries are skipped, and
            // names are matched without regard to case, so "HTML" is also kept out of the list.
            InnerList.Clear();
            if (_realCollection == null)
                return;
            foreach (CustomPropertyDefinition realMailMergeField in _realCollection)
            {
                if (realMailMergeField == null)
                    continue;
                if (string.Compare(realMailMergeField.Name, "html", true) == 0)
                    _indexOfHtmlProperty = _realCollection.IndexOf(realMailMergeField);
                else if (string.Compare(realMailMergeField.Name, "EncodeMailMergeFields", true) == 0)
                    _indexOfEncodeProperty = _realCollection.IndexOf(realMailMergeField);
                else
                {
                    DesignMailMergeField designMailMergeField = new DesignMailMergeField(realMailMergeField, this);
                    this.InnerList.Add(designMailMergeField);
                }
            }
        }        

        #region 'List overrides
        /// <summary>
        /// The loop runs from the end so each removal leaves lower indexes unchanged, and the
        /// recorded reserved positions stay valid while it runs.
        /// </summary>
        protected override void OnClear()
        {
            // update DesemblerDocument field value
            using (new ComponentUpdate(_reportItem, _propertyDescriptor))
            {
                for (int i = _realCollection.Count - 1; i >= 0; i--)
                    if (i != _indexOfHtmlProperty && i != _indexOfEncodeProperty)
                        _realCollection.RemoveAt(i);
            }
            // The reserved entries now sit at the front. Synchronize records their new positions
            // and rebuilds the list, which then holds no fields.
            Synchronize();
            base.OnClear();
        }

        protected override void OnRemove(int index, object value)
        {
            //Не даем удалить свойство "html" и "EncodeMailMergeFields"
            var i = index;
            // Steps the index forward past each reserved slot at or before it; with html at 0, grid
            // index 0 removes real entry 1.
            for (int r = 0; r <= i; r++)
                if (r == _indexOfHtmlProperty || r == _indexOfEncodeProperty)
                    i++;
            // update DesemblerDocument field value
            using (new ComponentUpdate(_reportItem, _propertyDescriptor))
            {
                _realCollection.RemoveAt(i);
            }
            // The removed entry lay before any reserved entry with a higher index, so those
            // positions shift down by one to stay aligned with the real collection.
            if (_indexOfHtmlProperty > i)
                _indexOfHtmlProperty--;
            if (_indexOfEncodeProperty > i)
                _indexOfEncodeProperty--;
            base.OnRemove(i, value);
        }
        #endregion

        /// <summary>
        /// The completion hooks raise ListChanged so that a bound grid refreshes after the base
        /// list has changed.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            OnListChanged(ListChangedType.ItemChanged, index, -1);
        }

        protected override void OnInsertComplete(int index, Object value)
        {
            base.OnInsertComplete(index, value);
            OnListChanged(ListChangedType.ItemAdded, index, -1);

        }
        protected override void OnRemoveComplete(int index, Object value)
        {
            base.OnRemoveComplete(index, value);

            OnListChanged(ListChangedType.ItemDeleted, index, -1);
        }

        /// <summary>
        /// Typed indexer over the design list. Its indexes leave out the reserved entries, so they
        /// can differ from real-collection indexes.
        /// </summary>
        public DesignMailMergeField this[int index] => (DesignMailMergeField)InnerList[index];

        /// <summary>
        /// Goes through List, so CollectionBase calls OnRemove, which removes the matching real
        /// entry, and then OnRemoveComplete, which raises ItemDeleted.
        /// </summary>
        public void Remove(DesignMailMergeField mailMergeField)
        {
            this.List.Remove(mailMergeField);
        }

        /// <summary>
        /// The real collection is updated first. List.Add then appends to the design list and
        /// triggers OnInsertComplete, which raises ItemAdded.
        /// </summary>
        public int Add(DesignMailMergeField field)
        {
            // update DesemblerDocument field value
            using (new ComponentUpdate(_reportItem, _propertyDescriptor))
            {
                _realCollection.Add(field);
            }
            return List.Add(field);
        }

        /// <summary>
        /// Called by a field wrapper after it has been edited, so the view redraws that row.
        /// </summary>
        internal void NotifyListItemChanged(DesignMailMergeField mailMergeField)
        {
            int index = InnerList.IndexOf(mailMergeField);
            // This should never happen.
            if (index < 0)
                return;
            OnListChanged(ListChangedType.ItemChanged, index, -1);
        }

        private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
        {
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
        }

        /// <summary>
        /// Picks the first "FieldN" name, counting from 1, that no real entry uses. For example,
        /// with Field1 and Field2 present it tries Field1, then Field2, and returns Field3. "Field"
        /// is returned only when the real collection is null.
        /// </summary>
        private string NextName()
        {
            CustomPropertyDefinitionCollection current = _realCollection;
            while (current != null)
            {
                for (int i = 1; ; i++)
                {
                    string name = string.Format("{0}{1}", "Field", i);
                    bool found = false;
                    foreach (CustomPropertyDefinition definition in _realCollection)
                    {
                        if (definition.Name == name)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        continue;

                    return name;
                }
            }
            return "Field";
        }

        #region 'IBindingList implementations'
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        /// Creates a definition with the next free name and an expression built from an empty
        /// string, adds it to the real collection, and then wraps it and appends it to the design
        /// list.
        /// </summary>
        public object AddNew()
        {
            var property = new CustomPropertyDefinition(NextName(), ExpressionInfo.FromString(string.Empty));
            using (new ComponentUpdate(_reportItem, _propertyDescriptor))
            {
                _realCollection.Add(property);

            }
            var mailMergeField = new DesignMailMergeField(property, this);

            int index = List.Add(mailMergeField);
            return mailMergeField;
        }

        /// <summary>
        /// Uses a count above one because the field being checked is itself in the collection. A
        /// name used by exactly one entry counts as not duplicated.
        /// </summary>
        internal bool NameExist(string name)
        {
            int count = 0;
            foreach (var f in _realCollection)
                if (f.Name == name)
                    count++;
            return count > 1;
        }

        /// <summary>
        /// Indexing, sorting and searching are not offered. These members throw, matching the
        /// Supports flags below that report false.
        /// </summary>
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new System.NotSupportedException();
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new System.NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new System.NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new System.NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// New, edited and removed rows are all allowed. Change notification is on because
        /// ListChanged is raised.
        /// </summary>
        bool IBindingList.AllowNew
        {
            get { return true; }
        }

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new System.NotSupportedException(); }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// The setter writes only the design list. It does not touch the real collection and raises
        /// no ListChanged event.
        /// </summary>
        object IList.this[int index]
        {
            get { return InnerList[index]; }
            set { InnerList[index] = value; }
        }
        #endregion
    }
}
