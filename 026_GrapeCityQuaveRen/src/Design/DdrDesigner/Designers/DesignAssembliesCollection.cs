using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Grid-bindable list of DesignAssembly wrappers, kept in step by index with the report's
    /// string collection of assemblies.
    /// </summary>
    internal sealed class DesignAssembliesCollection : CollectionBase, IBindingList
    {
        StringCollection _realCollection;
        readonly Report _report;
        readonly System.ComponentModel.PropertyDescriptor _descriptor;

        /// <summary>
        /// Gets the Assemblies collection mapping key.
        /// </summary>
        public static string MappingName
        {
            get { return "DesignAssembliesCollection"; }
        }

        /// <summary>
        /// Gets the report which details assemblies are wrappered in the collection.
        /// </summary>
        public Report Report
        {
            get
            {
                return _report;
            }
        }

        /// <summary>
        /// Gets the PropertyDescriptor of Assemblies property in the report.
        /// </summary>
        public System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get { return _descriptor; }
        }

        /// <summary>
        /// Initializes a new instance of the DesignAssembliesCollection class with a report, a properity descriptor
        /// and an string collection.
        /// </summary>
        public DesignAssembliesCollection(Report report, System.ComponentModel.PropertyDescriptor descriptor, StringCollection assemblies)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            _descriptor = descriptor;
            _report = report;
            // The same collection instance is kept and changed in place; wrappers are created in
            // the same order so indexes line up.
            _realCollection = assemblies ?? new StringCollection();
            if (assemblies != null)
                foreach (string item in assemblies)
                    InnerList.Add(CreateDesignWrapper(item));
        }

        /// <summary>
        /// Create a design Assembly instance with a specifc assembly name.
        /// </summary>
        DesignAssembly CreateDesignWrapper(string assembly)
        {
            return new DesignAssembly(this, assembly);
        }

        /// <summary>
        /// Add a new design Assembly instance to the DesignAssembliesCollection.
        /// </summary>
        public int Add(DesignAssembly assembly)
        {
            // The real collection is updated first under ComponentUpdate, then the wrapper is
            // added, keeping both lists at the same length.
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add(assembly.AssemblyName);
            }

            return List.Add(assembly);
        }

        /// <summary>
        /// Remove a design Assembly instance from the DesignAssembliesCollection.
        /// </summary>
        public void Remove(DesignAssembly assembly)
        {
            // Removal reaches the real collection through OnRemove, which runs before the wrapper
            // leaves the list.
            List.Remove(assembly);
        }

        /// <summary>
        /// Puts the name of a DesignAssembly at its index in the report's collection; one that is
        /// not in this collection has no entry there.
        /// </summary>
        internal void SetRealName(DesignAssembly assembly)
        {
            int index = List.IndexOf(assembly);
            if (index >= 0)
                _realCollection[index] = assembly.AssemblyName;
        }

        /// <summary>
        /// Gets the DesignAssembly instance at the specified index.
        /// </summary>
        public DesignAssembly this[int index]
        {
            get { return List[index] as DesignAssembly; }
        }

        /// <summary>
        /// Called internally when the DesignAssembliesCollection object is being cleared.
        /// </summary>
        protected override void OnClear()
        {
            // Clearing empties the report's collection as one undoable change before the wrapper
            // list is cleared.
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Clear();
            }
            base.OnClear();
        }

        /// <summary>
        /// Called internally when an Assembly is being removed from the DesignAssembliesCollection.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                // Relies on the wrapper list and the real collection having the same order; the
                // index of the wrapper is the index in the report.
                _realCollection.RemoveAt(index);
            }
            base.OnRemove(index, value);
        }

        #region IBindingList Members

        public void AddIndex(System.ComponentModel.PropertyDescriptor property)
        {
            //Not support
        }

        // Summary:
        //     Gets a value indicating whether AddNew is supported. 
        //
        // Returns:
        //     false in all cases.
        public bool AllowNew
        {
            get { return false; }
        }

        /// <summary>
        /// Reports read-only and no add or remove to binders, though the list methods still change
        /// it.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public void ApplySort(System.ComponentModel.PropertyDescriptor property, ListSortDirection direction)
        {
            //Not support
        }

        public System.ComponentModel.PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        /// <summary>
        /// Searching is not supported; this always answers 0.
        /// </summary>
        public int Find(System.ComponentModel.PropertyDescriptor property, object key)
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
            //Not support
        }

        /// <summary>
        /// Adds an empty name to the report at once, so the row exists in the report even before
        /// the user types; CancelEdit on the new row removes it again.
        /// </summary>
        public object AddNew()
        {
            DesignAssembly designAssembly = CreateDesignWrapper(string.Empty);

            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add(designAssembly.AssemblyName);
            }

            List.Add(designAssembly);
            return designAssembly;
        }

        public bool AllowEdit
        {
            get { return true; }
        }

        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
        {
            //Not support
        }
        #endregion

        #region ListChanged events
        /// <summary>
        /// Called internally after an item is inserted or added to the collection.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            ListChangedEventHandler handler = ListChanged;
            // The handler is copied so a concurrent unsubscribe cannot null it between the check
            // and the call.
            if (handler != null)
                handler(this,
                    new ListChangedEventArgs(
                    ListChangedType.ItemAdded, index, index));
        }

        /// <summary>
        /// Caled internally after an item is removed from the collection.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            ListChangedEventHandler handler = ListChanged;
            if (handler != null)
                handler(this,
                    new ListChangedEventArgs(
                    ListChangedType.ItemDeleted, index));
        }
        #endregion ListChanged events        
    }
}
