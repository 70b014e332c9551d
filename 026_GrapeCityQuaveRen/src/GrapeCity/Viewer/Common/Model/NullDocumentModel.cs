/*
 * Singleton placeholder document with zero page counts and empty sizes. Its property setters
 * ignore assignments, and its change-notification hooks discard handlers, so listeners are never
 * called or kept. Find, GetItemText and SelectItems throw NotImplementedException, so callers must
 * not search or select on it. It is drawn through NullRenderer.Factory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
    [DocumentRenderer(typeof(NullRenderer.Factory))]
    internal sealed class NullDocumentModel : DocumentModel
    {
        private static readonly DocumentModel __instance = new NullDocumentModel();
        public static DocumentModel Instance
        {
            get { return __instance; }
        }

        private NullDocumentModel() { }
        public override Size MaxPageSize
        {
            get { return Size.Empty; }
            set { }
        }
        public override Size PaperSize
        {
            get { return Size.Empty; }
        }
        public override int? PageCount
        {
            get { return 0; }
            set { }
        }
        public override int? TotalPageCount
        {
            get { return 0; }
            set { }
        }

        public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            throw new NotImplementedException();
        }
        public override string GetItemText(SearchResult result)
        {
            throw new NotImplementedException();
        }
        public override void SelectItems(int pageIndex, Rect frame, bool append)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handlers are neither stored nor removed, so subscribing to this shared instance keeps
        /// nothing alive.
        /// </summary>
        protected override void AddPropertyChanged(PropertyChangedEventHandler value) {}
        protected override void RemovePropertyChanged(PropertyChangedEventHandler value) {}
    }
}
