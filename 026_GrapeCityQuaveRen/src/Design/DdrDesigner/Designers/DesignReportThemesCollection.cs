/*
 * Presents a report's theme list, a StringCollection, as a bindable list for the designer. It
 * keeps a second copy in CollectionBase's List and mirrors every change into the original. Adds
 * and inserts first ask the report site's ITheme service to create the theme, then write both
 * lists. Removals, clears and edits reach the original through the CollectionBase hooks, which
 * apply the same index to both lists. Writes to the original run inside a ComponentUpdate scope
 * built from the report and descriptor, and moves rebuild the original from List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using ITheme = GrapeCity.QuaveRen.Expressions.ITheme;
    internal sealed class DesignReportThemesCollection : CollectionBase, IBindingList
    {
        /// <summary>
        /// The caller's collection, written in place; it is null when the constructor received
        /// null, and List then starts empty.
        /// </summary>
        private readonly StringCollection _realCollection;
        private readonly Report _report;
        private readonly PropertyDescriptor _descriptor;

        public Report Report
        {
            get
            {
                return _report;
            }
        }

        internal PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return _descriptor;
            }
        }

        /// <summary>
        /// Copies the existing themes into List without calling CreateTheme; each List.Add runs
        /// OnInsertComplete, but no ListChanged handler can be attached yet, so nothing is raised.
        /// </summary>
        public DesignReportThemesCollection(Report report, PropertyDescriptor descriptor, StringCollection reportThemes)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");

            _descriptor = descriptor;
            _report = report;
            _realCollection = reportThemes;
            if (reportThemes != null)
            {
                foreach (var item in reportThemes)
                {
                    List.Add(item);
                }
            }
        }

        /// <summary>
        /// Clears the original and re-adds List in order; the move methods need this because their
        /// InnerList edits skip the OnRemove hook that otherwise keeps both lists aligned.
        /// </summary>
        private void UpdateRealCollection()
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Clear();

                for (int i = 0; i < List.Count; i++)
                {
                    _realCollection.Add(this[i]);
                }
            }
        }

        public void Add(string theme)
        {
            // The service is optional: an unsited report or a site without ITheme skips
            // CreateTheme and only records the name.
            var themeService = _report.Site != null ? _report.Site.GetService(typeof (ITheme)) as ITheme : null;
            using (new ComponentUpdate(_report, _descriptor))
            {
                if (themeService != null)
                {
                    themeService.CreateTheme(theme);
                }

                // The original is written before List, so when List.Add raises ItemAdded,
                // listeners already find the theme through Contains.
                _realCollection.Add(theme);
                List.Add(theme);
            }
        }

        public void AddRange(IEnumerable<string> themes)
        {
            var themeService = _report.Site != null ? _report.Site.GetService(typeof(ITheme)) as ITheme : null;
            // One ComponentUpdate scope covers the whole batch, while each theme still gets its
            // own CreateTheme call and its own ItemAdded event.
            using (new ComponentUpdate(_report, _descriptor))
            {
                foreach (var theme in themes)
                {
                    if (themeService != null)
                    {
                        themeService.CreateTheme(theme);
                    }

                    _realCollection.Add(theme);
                    List.Add(theme);
                }
            }
        }

        public void Insert(int index, string value)
        {
            var themeService = _report.Site != null ? _report.Site.GetService(typeof(ITheme)) as ITheme : null;
            using (new ComponentUpdate(_report, _descriptor))
            {
                if (themeService != null)
                {
                    themeService.CreateTheme(value);
                }

                // The same index goes to both lists; an index above Count makes
                // StringCollection.Insert throw before List is touched.
                _realCollection.Insert(index, value);
                List.Insert(index, value);
            }
        }

        public bool Contains(string theme)
        {
            return _realCollection.Contains(theme);
        }

        public void Remove(string theme)
        {
            // List.Remove finds the first equal entry, OnRemove drops that index from the
            // original, and OnRemoveComplete raises ItemDeleted; a theme not in the list makes
            // CollectionBase throw ArgumentException.
            List.Remove(theme);
        }

        public void MoveUp(int index)
        {
            // Index 0 cannot move up, so valid indices run from 1 to Count-1; with [A, B, C],
            // MoveUp(2) gives [A, C, B].
            if (index <= 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            object value = InnerList[index];
            if (value == null)
                return;

            // InnerList.RemoveAt and InnerList.Insert bypass the hooks, so no ItemDeleted or
            // ItemAdded event fires, and only ItemMoved is raised below.
            InnerList.RemoveAt(index);
            InnerList.Insert(index - 1, value);

            UpdateRealCollection();
            ListChangedEventHandler handler = ListChanged;
            // The new position comes first and the old one second: MoveUp(2) raises ItemMoved with
            // newIndex 1 and oldIndex 2.
            handler?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
        }

        public void MoveDown(int index)
        {
            // The last item cannot move down, so valid indices run from 0 to Count-2 and a list of
            // one theme rejects every index. With [A, B, C], MoveDown(0) gives [B, A, C] and
            // raises ItemMoved(1, 0).
            if (index < 0 || index >= Count - 1)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            object value = InnerList[index];
            if (value == null)
                return;

            InnerList.RemoveAt(index);
            InnerList.Insert(index + 1, value);

            UpdateRealCollection();
            ListChangedEventHandler handler = ListChanged;
            handler?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
        }

        public string this[int index]
        {
            get
            {
                // Read-only here; writes go through IList's indexer and reach OnSetComplete. A
                // non-string entry reads as null because of the as cast.
                return List[index] as string;
            }
        }

        protected override void OnClear()
        {
            // Empties the original before base.OnClear. CollectionBase.Clear then empties
            // InnerList, and because OnClearComplete is not overridden, a clear raises no
            // ListChanged event.
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Clear();
            }
            base.OnClear();
        }

        protected override void OnRemove(int index, object value)
        {
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.RemoveAt(index);
            }
            base.OnRemove(index, value);
        }

        private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
        {
            // Callers pass -1 as oldIndex for add, delete and change notifications.
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
        }

        #region IBindingList implementation

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
        }

        bool IBindingList.AllowNew
        {
            get
            {
                return true;
            }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get
            {
                return null;
            }
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            return 0;
        }

        bool IBindingList.SupportsSorting
        {
            get
            {
                return false;
            }
        }

        bool IBindingList.IsSorted
        {
            get
            {
                return false;
            }
        }

        bool IBindingList.AllowRemove
        {
            get
            {
                return true;
            }
        }

        bool IBindingList.SupportsSearching
        {
            get
            {
                return false;
            }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get
            {
                return ListSortDirection.Ascending;
            }
        }

        public event ListChangedEventHandler ListChanged;

        bool IBindingList.SupportsChangeNotification
        {
            get
            {
                return true;
            }
        }

        void IBindingList.RemoveSort()
        {
        }

        object IBindingList.AddNew()
        {
            return AddNew();
        }

        public string AddNew()
        {
            // Adds an empty string to both lists without calling CreateTheme; only the write to
            // the original is inside the scope, and List.Add then raises ItemAdded.
            string row = string.Empty;
            using (new ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add(row);
            }

            List.Add(row);
            return row;
        }

        bool IBindingList.AllowEdit
        {
            get
            {
                return true;
            }
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
        }

        #region Forwarders

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            using (new ComponentUpdate(_report, _descriptor))
            {
                // Runs after base so List already holds the new value; a non-string value is
                // stored in the original as null because of the as cast.
                _realCollection[index] = newValue as string;
            }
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

        #endregion
    }
}
