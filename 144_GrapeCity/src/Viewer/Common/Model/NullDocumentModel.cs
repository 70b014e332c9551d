/*
 * Singleton document with no pages. Its sizes are Size.Empty, both page counts are 0, search
 * returns no results, item text is empty, and selection does nothing. Every setter ignores its
 * value. Property-change subscriptions are dropped, so listeners attached to it never fire.
 * Rendering goes through the factory named in the attribute.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Viewer.Wpf.Rendering;

namespace GrapeCity.Viewer.Common.Model
{
    [DocumentRenderer(typeof(NullRenderer.Factory))]
    sealed class NullDocumentModel : DocumentModel
    {
        /// <summary>
        /// With the private constructor, this field is the only instance.
        /// </summary>
        private static readonly DocumentModel __instance = new NullDocumentModel();

        public static DocumentModel Instance { get { return __instance; } }

        private NullDocumentModel()
        {
        }

        #region Size properties

        public override Size MaxPageSize
        {
            get { return Size.Empty; }
            set {  }
        }

        public override Size PaperSize
        {
            get { return Size.Empty; }
        }

        #endregion

        #region Page properties

        public override int? PageCount
        {
            // Returns a non-null 0, so page-index checks against it treat the document as empty
            // rather than as one with an unknown page count.
            get { return 0; }
            set { }
        }

        public override int? TotalPageCount
        {
            get { return 0; }
            set { }
        }

        #endregion

        #region Search & text selection

        public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            return new SearchResult[0];
        }

        public override string GetItemText(SearchResult result)
        {
            return string.Empty;
        }

        public override void SelectItems(int pageIndex, Rect frame)
        {
        }

        #endregion

        protected override void AddPropertyChanged(System.ComponentModel.PropertyChangedEventHandler value) { }

        protected override void RemovePropertyChanged(System.ComponentModel.PropertyChangedEventHandler value) { }
    }
}
