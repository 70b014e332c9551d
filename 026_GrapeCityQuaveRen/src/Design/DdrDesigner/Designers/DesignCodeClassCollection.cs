using System;
using System.Collections;
using System.ComponentModel;

using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Grid-bindable list of DesignCodeClass wrappers, kept in step by index with the report's code
    /// class collection.
    /// </summary>
    internal sealed class DesignCodeClassCollection : CollectionBase, IBindingList
    {
        CodeClassCollection _realCollection;
        readonly Report _report;
        readonly System.ComponentModel.PropertyDescriptor _descriptor;
        
        /// <summary>
        /// Gets the CodeClasses collection mapping key.
        /// </summary>
        public static string MappingName
        {
            get { return "DesignCodeClassCollection"; }
        }

        /// <summary>
        /// Gets the report which details code classes are wrappered in the collection.
        /// </summary>
        public Report Report
        {
            get
            {
                return _report;
            }
        }

        /// <summary>
        /// Gets the PropertyDescriptor of CodeClasses property in the report.
        /// </summary>
        public System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get { return _descriptor; }
        }

        /// <summary>
        /// Initializes a new instance of the DesignCodeClassCollection class with a report, a properity descriptor
        /// and an code classes collection.
        /// </summary>
        public DesignCodeClassCollection(Report report, System.ComponentModel.PropertyDescriptor descriptor, CodeClassCollection codeClasses)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            _descriptor = descriptor;
            _report = report;
            // The report's collection is kept and changed in place; wrappers are added in the same
            // order so indexes match.
            _realCollection = codeClasses ?? new CodeClassCollection();
            if (codeClasses != null)
                foreach (CodeClass item in codeClasses)
                    InnerList.Add(CreateDesignWrapper(item));
        }

        /// <summary>
        /// Create a design CodeClass instance with a specifc code class.
        /// </summary>
        DesignCodeClass CreateDesignWrapper(CodeClass realObject)
        {
            return new DesignCodeClass(this, realObject);
        }

        /// <summary>
        /// Add a new design CodeClass instance to the DesignCodeClassCollection.
        /// </summary>
        public int Add(DesignCodeClass codeClass)
        {
            // The wrapped CodeClass is added to the report first, then the wrapper, keeping both
            // lists at the same length.
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add((CodeClass)codeClass);
            }

            return List.Add(codeClass);
        }

        /// <summary>
        /// Remove a design CodeClass instance from the DesignCodeClassCollection.
        /// </summary>
        public void Remove(DesignCodeClass codeClass)
        {
            // The report entry is removed in OnRemove, before the wrapper leaves the list.
            List.Remove(codeClass);
        }

        /// <summary>
        /// Gets the DesignCodeClass instance at the specified index.
        /// </summary>
        public DesignCodeClass this[int index]
        {
            get { return List[index] as DesignCodeClass; }
        }

        /// <summary>
        /// Called internally when the DesignCodeClassCollection object is being cleared.
        /// </summary>
        protected override void OnClear()
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Clear();
            }
            base.OnClear();
        }

        /// <summary>
        /// Called internally when a CodeClass is being removed from the DesignCodeClassCollection.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                // Depends on both lists sharing order; the wrapper's index is also the code
                // class's index in the report.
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
        //     true in all cases.
        public bool AllowNew
        {
            // Unlike the assemblies list, new rows and edits are allowed, though AllowRemove is
            // still false.
            get { return true; }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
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

        public object AddNew()
        {
            // An empty CodeClass is added to the report at once; EndEdit or CancelEdit removes it
            // again if both names stay empty.
            DesignCodeClass designCodeClass = CreateDesignWrapper(new CodeClass());

            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add((CodeClass)designCodeClass);
            }

            List.Add(designCodeClass);
            return designCodeClass;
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
            // The handler is copied so it cannot become null between the check and the call.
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
