using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Represents a collection of codes.
    /// </summary>
    internal sealed class DesignCodeClassCollection : System.Collections.CollectionBase, IBindingList
    {
        private readonly PropertyDescriptor _descriptor;
        private readonly Report _report;
        private CodeClassCollection _realCollection;

        /// <summary>
        /// Gets the mapping name of this collection.
        /// </summary>
        public static string MappingName
        {
            get { return nameof(DesignCodeClassCollection); }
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
        /// Initializes a new instance of <see cref="DesignCodeClassCollection"/> with Report and CodeClass collection.
        /// </summary>
        /// <param name="report">Report.</param>
        /// <param name="descriptor">PropertyDescriptor.</param>
        /// <param name="codeClasses">Codeclass collection.</param>
        public DesignCodeClassCollection(Report report, PropertyDescriptor descriptor, CodeClassCollection codeClasses)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            _descriptor = descriptor;
            _report = report;
            _realCollection = codeClasses;
            // When codeClasses is null, the list starts empty.
            if (codeClasses != null)
                foreach (CodeClass codeClass in codeClasses)
                    InnerList.Add(CreateDesignWrapper(codeClass));
        }
        private DesignCodeClass CreateDesignWrapper(CodeClass realObject)
        {
            return new DesignCodeClass(this, realObject);
        }
        #endregion

        #region Add Remove

        //additional methods
        /// <summary>
        /// Add new codeclass and return index of added item.
        /// </summary>
        /// <param name="codeClass">CodeClass object.</param>
        /// <returns>Index of added item.</returns>
        public int Add(DesignCodeClass codeClass)
        {
            using (new ComponentUpdate(_report, _descriptor)) {
                // The cast passes the wrapped instance, so the report's collection and the wrapper
                // share one object. List.Add then raises ItemAdded.
                _realCollection?.Add((CodeClass)codeClass);
            }
            return List.Add(codeClass);
        }

        /// <summary>
        /// Removes codeclass.
        /// </summary>
        /// <param name="codeClass">Codeclass.</param>
        public void Remove(DesignCodeClass codeClass)
        {
            // Runs OnRemove, which removes the report's entry at the same index, then raises
            // ItemDeleted. CollectionBase throws ArgumentException when the item is not present.
            List.Remove(codeClass);
        }

        /// <summary>
        /// Gets codeclass item from the collection with specified index.
        /// </summary>
        public DesignCodeClass this[int index]
        {
            get { return List[index] as DesignCodeClass; }
        }
        #endregion

        #region CollectionBase Overrides

        /// <summary>
        /// Performs additional custom processes before clearing the contents of an instance of <see cref="DesignCodeClassCollection"/>.
        /// </summary>
        protected override void OnClear()
        {
            using (new ComponentUpdate(_report, _descriptor)) {
                // Empties the report's collection as one recorded change. No ListChanged is raised
                // for a clear.
                _realCollection?.Clear();
            }
            base.OnClear();
        }

        /// <summary>
        /// Performs an additional custom process when removing a value from an instance of <see cref="DesignCodeClassCollection"/>.
        /// </summary>
        /// <param name="index">Value index.</param>
        /// <param name="value">Value of the item to remove.</param>
        protected override void OnRemove(int index, object value)
        {
            using (new ComponentUpdate(_report, _descriptor)) {
                // The wrapper's index is applied as-is to the report's collection.
                _realCollection?.RemoveAt(index);
            }
            base.OnRemove(index, value);
        }
        #endregion

        #region Implementation of IBindingList

        public void AddIndex(PropertyDescriptor property)
        {
            //not supported
        }

        public bool AllowNew
        {
            // With AllowNew true and IsReadOnly false, a bound grid can create rows through
            // AddNew.
            get { return true; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            //not supported
        }

        public PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        /// <summary>
        /// Searching is not supported, so this returns 0 for any key.
        /// </summary>
        public int Find(PropertyDescriptor property, object key)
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
            // An empty CodeClass makes the wrapper new and makes it keep its own instance. A
            // commit with no names, or a cancel, removes the row again.
            var newCd = CreateDesignWrapper(new CodeClass());
            using (new ComponentUpdate(_report, _descriptor)) {
                // The report's entry is added before List.Add, so both lists hold the row at the
                // same index when ItemAdded is raised.
                _realCollection?.Add((CodeClass)newCd);
            }
            List.Add(newCd);

            return newCd;
        }

        public bool AllowEdit
        {
            get { return true; }
        }

        public void RemoveIndex(PropertyDescriptor property)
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
            if (eh != null)
                eh(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        #endregion Implementation of IBindingList
    }
}
