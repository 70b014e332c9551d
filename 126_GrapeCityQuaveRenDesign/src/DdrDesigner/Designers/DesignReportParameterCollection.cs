/*
 * Keeps a bindable list of parameter wrappers index-aligned with the report's own parameter
 * collection. The constructor wraps each existing parameter, and add, remove, clear and move also
 * update the model list inside a ComponentUpdate scope for the report and descriptor.
 * CollectionBase's insert, remove and set hooks raise ListChanged events, and wrappers report
 * their own property edits back through NotifyListItemChanged. The IBindingList members allow
 * adding, editing and removing but offer no sorting or searching, and AddNew builds a parameter
 * with the first unused default name.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DesignReportParameterCollection : CollectionBase, IBindingList
    {
        /// <summary>
        /// This is the model list mirrored by InnerList. Position i in each must hold the same
        /// parameter, because OnRemove removes from it by index.
        /// </summary>
        public ReportParameterCollection _realCollection;
        private readonly Report _report;
        private readonly PropertyDescriptor _descriptor;
        /// <summary>
        /// Backing delegate for ListChanged, replaced atomically by the event accessors.
        /// </summary>
        private ListChangedEventHandler? listChangedHandler;

        public Report Report { get { return _report; } }

        internal PropertyDescriptor PropertyDescriptor
        {
            get { return _descriptor; }
        }

        public DesignReportParameterCollection(Report report, PropertyDescriptor descriptor, ReportParameterCollection reportParameters, IMasterContentService masterContentService)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }
            if (masterContentService == null)
            {
                throw new ArgumentNullException("masterContentService");
            }
            _descriptor = descriptor;
            _report = report;
            _realCollection = reportParameters;
            if (reportParameters != null)
            {
                foreach (ReportParameter param in reportParameters)
                {
                    // A parameter is read-only when the master owns it and the current report is
                    // not the master, so a master report can still edit its own parameters.
                    var isReadOnly = masterContentService.GetOwner(param) == ItemOwners.Master && !masterContentService.IsMaster;
                    InnerList.Add(CreateDesignWrapper(report, param, isReadOnly));
                }
            }
        }

        /// <summary>
        /// Rebuilds the model list from scratch in wrapper order within one ComponentUpdate. It
        /// runs after InnerList is reordered directly, because that bypasses the CollectionBase
        /// hooks.
        /// </summary>
        private void UpdateRealCollection()
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                ReportParameterCollection collection = _realCollection;
                collection.Clear();
                for (int i = 0; i < List.Count; i++)
                {
                    _realCollection.Add((ReportParameter)this[i]);
                }
            }
        }

        private DesignReportParameter CreateDesignWrapper(Report report, ReportParameter realObject, bool isReadOnly)
        {
            return new DesignReportParameter(report, this, realObject, isReadOnly);
        }

        public int Add(DesignReportParameter reportParameter)
        {
            // The model add comes first and List.Add second, so both lists grow at the same index;
            // List.Add then raises ItemAdded via OnInsertComplete.
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add((ReportParameter)reportParameter);
            }
            return List.Add(reportParameter);
        }

        public void Remove(DesignReportParameter reportParameter)
        {
            // Goes through CollectionBase, so OnRemove drops the model entry at the same index and
            // OnRemoveComplete raises ItemDeleted.
            List.Remove(reportParameter);
        }

        public void MoveUp(int index)
        {
            // Valid indexes run from 1 to Count-1; the first item cannot move up.
            if (index <= 0)
                throw new ArgumentOutOfRangeException("index");
            if (index >= Count)
                throw new ArgumentOutOfRangeException("index");
            object obj = InnerList[index];
            if (obj == null)
                return;
            // Traced for [A,B,C] and index 2: inserting C at 1 gives [A,C,B,C], and the model list
            // is rebuilt to match. ItemMoved then reports the move from 2 to 1, and RemoveAt(3)
            // drops the old copy from both lists through OnRemove, also raising ItemDeleted for
            // index 3.
            InnerList.Insert(index - 1, obj);
            UpdateRealCollection();
            ListChangedEventHandler? handler = listChangedHandler;
            if (handler != null)
                handler(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
            RemoveAt(index + 1);
        }

        public void MoveDown(int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index");
            // Valid indexes run from 0 to Count-2; the last item cannot move down.
            if (index >= Count - 1)
                throw new ArgumentOutOfRangeException("index");
            object obj = InnerList[index];
            if (obj == null)
                return;
            // Removal goes through CollectionBase first, which removes the model entry and raises
            // ItemDeleted, and the direct insert then bypasses the hooks. For example, [A,B,C]
            // with index 0 becomes [B,C] and then [B,A,C], and the rebuild brings the model list
            // back in line.
            RemoveAt(index);
            InnerList.Insert(index + 1, obj);
            UpdateRealCollection();
            ListChangedEventHandler? handler = listChangedHandler;
            if (handler != null)
                handler(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
        }

        public DesignReportParameter this[int index]
        {
            get
            {
                // The as cast yields null for an entry that is not a wrapper, and an index out of
                // range throws from List.
                return List[index] as DesignReportParameter;
            }
        }

        protected override void OnClear()
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Clear();
            }
            base.OnClear();
        }

        /// <summary>
        /// The index is the wrapper's position, which equals the model position as long as the two
        /// lists stay aligned.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.RemoveAt(index);
            }
            base.OnRemove(index, value);
        }

        private ReportParameter CreateDefaultReportParameter()
        {
            ReportParameter reportParameter = new ReportParameter();

            // The for header only supplies a counter: the inner while advances i until
            // GetDefaultName gives a name absent from the model list, and break ends the loop
            // after one pass. For example, with the default names for 1 and 2 taken, the name for
            // 3 is used.
            for (int i = 1; ; i++)
            {
                var rulename = GetDefaultName(i);
                while (!IsUniqueName(rulename))
                {
                    rulename = GetDefaultName(++i);
                }
                reportParameter.Name = rulename;
                break;
            }

            // The prompt starts as the generated name, converted explicitly to ExpressionInfo.
            reportParameter.Prompt = (ExpressionInfo)reportParameter.Name;
            return reportParameter;
        }

        private bool IsUniqueName(string name)
        {
            // Checks the model list, not the wrappers, using case-sensitive ordinal string
            // equality.
            foreach (ReportParameter param in _realCollection)
                if (param.Name == name)
                    return false;

            return true;
        }

        private static string GetDefaultName(int count)
        {
            // The count is substituted into the resource format string.
            return string.Format
                (CommonResources.DefaultReportParameterName, count);
        }

        internal void NotifyListItemChanged(DesignReportParameter reportParameter)
        {
            // IndexOf compares by reference because the wrapper does not override Equals; a
            // wrapper not in this list, such as one already removed, raises nothing.
            int oldValue = InnerList.IndexOf(reportParameter);

            if (oldValue < 0)
                return;
            OnListChanged(ListChangedType.ItemChanged, oldValue, -1);
        }

        private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
        {
            if (listChangedHandler != null)
            {
                listChangedHandler(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
            }
        }

        #region IBindingList Members

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
        }

        bool IBindingList.AllowNew
        {
            get { return true; }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { return null; }
        }

        /// <summary>
        /// Always returns 0, whatever the arguments, since searching is reported as unsupported.
        /// </summary>
        int IBindingList.Find(PropertyDescriptor property, object key) => 0;

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }


        ListSortDirection IBindingList.SortDirection
        {
            get { return ListSortDirection.Ascending; }
        }

        public event ListChangedEventHandler? ListChanged
        {
            add
            {
                // Lock-free subscribe: the handler is combined with a snapshot and swapped in only
                // if the field still holds that snapshot; otherwise the loop retries with the
                // value another thread stored.
                ListChangedEventHandler? handler = this.listChangedHandler;
                ListChangedEventHandler? comparand;
                do
                {
                    comparand = handler;
                    ListChangedEventHandler? combined = (ListChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<ListChangedEventHandler?>(ref this.listChangedHandler, combined, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                // Uses the same retry loop as add, removing the handler instead of combining it.
                ListChangedEventHandler? handler = this.listChangedHandler;
                ListChangedEventHandler? comparand;
                do
                {
                    comparand = handler;
                    ListChangedEventHandler? remaining = (ListChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<ListChangedEventHandler?>(ref this.listChangedHandler, remaining, comparand);
                }
                while (handler != comparand);

            }
        }


        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        void IBindingList.RemoveSort()
        {
        }

        object IBindingList.AddNew()
        {
            return AddNew();
        }

        public DesignReportParameter AddNew()
        {
            // The new wrapper is not read-only. The default parameter is added to the model before
            // List.Add so the indexes stay aligned, and List.Add then raises ItemAdded.
            DesignReportParameter reportParameter = CreateDesignWrapper(_report, CreateDefaultReportParameter(),false);
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add((ReportParameter)reportParameter);
            }
            List.Add(reportParameter);
            return reportParameter;
        }

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
        }
        #endregion

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            // A replacement through the IList indexer reports ItemChanged at that index.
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
    }
}
