using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Represents a collection of assemblies.
    /// </summary>
    internal sealed class DesignAssembliesCollection : System.Collections.CollectionBase, IBindingList
    {
        private readonly PropertyDescriptor _descriptor;
        private readonly Report _report;
        private StringCollection _realCollection;

        /// <summary>
        /// Gets the mapping name of this collection.
        /// </summary>
        public static string MappingName
        {
            get { return nameof(DesignAssembliesCollection); }
        }

        public Report Report
        {
            get { return _report; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return _descriptor; }
        }
        #region Constructors


        /// <summary>
        /// Initializes a new instance of <see cref="DesignAssembliesCollection"/> with Report and assembly collection.
        /// </summary>
        /// <param name="report">Report.</param>
        /// <param name="descriptor">PropertyDescriptor.</param>
        /// <param name="assemblies">Assembly collection.</param>
        public DesignAssembliesCollection(Report report, System.ComponentModel.PropertyDescriptor descriptor, StringCollection assemblies)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            _descriptor = descriptor;
            _report = report;
            // When assemblies is null, the list starts empty.
            _realCollection = assemblies ?? new StringCollection();
            if (assemblies != null)
                foreach (string assembly in assemblies)
                    InnerList.Add(CreateDesignWrapper(assembly));
        }
        private DesignAssembly CreateDesignWrapper(string assembly)
        {
            return new DesignAssembly(this, assembly);
        }
        #endregion

        #region Add Remove

        //additional methods
        /// <summary>
        /// Add new assembly and return index of added item.
        /// </summary>
        /// <param name="assembly">Assembly object.</param>
        /// <returns>Index of added item.</returns>
        public int Add(DesignAssembly assembly)
        {
            // The name goes into the report's list first, as a recorded designer change. List.Add
            // then raises ItemAdded at the matching index.
            using (new ComponentUpdate(_report, _descriptor)) {
                _realCollection.Add(assembly.AssemblyName);
            }
            return List.Add(assembly);
        }

        /// <summary>
        /// Removes assembly.
        /// </summary>
        /// <param name="assembly">Assembly.</param>
        public void Remove(DesignAssembly assembly)
        {
            // Going through List runs OnRemove and OnRemoveComplete. CollectionBase throws
            // ArgumentException when the item is not in the list.
            List.Remove(assembly);
        }

        /// <summary>
        /// Puts the name of an assembly at its index in the report's list; one that is not in this
        /// collection has no entry there.
        /// </summary>
        internal void SetRealName(DesignAssembly assembly)
        {
            int index = List.IndexOf(assembly);
            if (index >= 0)
                _realCollection[index] = assembly.AssemblyName;
        }

        /// <summary>
        /// Gets assembly item from the collection with specified index.
        /// </summary>
        public DesignAssembly this[int index]
        {
            // An index out of range throws, and the cast gives null only for an item of another
            // type.
            get { return List[index] as DesignAssembly; }
        }
        #endregion

        #region CollectionBase Overrides

        /// <summary>
        /// Performs additional custom processes before clearing the contents of an instance of <see cref="DesignAssembliesCollection"/>.
        /// </summary>
        protected override void OnClear()
        {
            // The report's list is emptied as one recorded change. Clearing raises no ListChanged,
            // because only insert and remove completions are handled.
            using (new ComponentUpdate(_report, _descriptor)) {
                _realCollection.Clear();
            }
            base.OnClear();
        }

        /// <summary>
        /// Performs an additional custom process when removing a value from an instance of <see cref="DesignAssembliesCollection"/>.
        /// </summary>
        /// <param name="index">Value index.</param>
        /// <param name="value">Value of the item to remove.</param>
        protected override void OnRemove(int index, object value)
        {
            using (new ComponentUpdate(_report, _descriptor)) {
                // The wrapper's index is used unchanged on the report's list, so this depends on
                // both lists having the same order.
                _realCollection.RemoveAt(index);
            }
            base.OnRemove(index, value);
        }
        #endregion

        #region Implementation of IBindingList

        public void AddIndex(System.ComponentModel.PropertyDescriptor property)
        {
            //not supported
        }

        public bool AllowNew
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void ApplySort(System.ComponentModel.PropertyDescriptor property, ListSortDirection direction)
        {
            //not supported
        }

        public PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        /// <summary>
        /// Searching is not supported, so this returns 0 for any property or key.
        /// </summary>
        public int Find(System.ComponentModel.PropertyDescriptor property, object key)
        {
            //not supported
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
            get { return false; }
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
            //not supported
        }

        public object AddNew()
        {
            // An empty name makes the wrapper new, so cancelling its first edit removes both the
            // row and the report's entry.
            var newCd = CreateDesignWrapper(string.Empty);
            using (new ComponentUpdate(_report, _descriptor)) {
                // The report's entry is added before List.Add. When ItemAdded fires, both lists
                // already hold the item at the same index.
                _realCollection.Add(newCd.AssemblyName);
            }
            List.Add(newCd);

            return newCd;
        }

        public bool AllowEdit
        {
            get { return true; }
        }

        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
        {
            //not supported
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler set.
            var eh = ListChanged;
            if (eh != null)
                eh(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index, index));
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            var eh = ListChanged;
            // ItemDeleted carries the index the item had before removal.
            if (eh != null)
                eh(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        #endregion Implementation of IBindingList
    }
}
