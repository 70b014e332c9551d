/*
 * Supplies one shared document model that has no content: sizes read as Size.Empty, page counts
 * read as zero, setters and property-change subscriptions are ignored, and search, item text and
 * selection throw NotSupportedException. Code holding it gets empty answers instead of a null
 * model, but must not search or select on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
    [DocumentRenderer(typeof(NullRenderer.Factory))]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class NullDocumentModel : DocumentModel
    {
        public static DocumentModel Instance
        {
            get
            {
                return __instance;
            }
        }

        /// <summary>
        /// Created once when the type initializes; together with the private constructor below,
        /// this is the only instance.
        /// </summary>
        private static readonly DocumentModel __instance = new NullDocumentModel();

        private NullDocumentModel()
        {
        }

        public override Size MaxPageSize
        {
            get
            {
                return Size.Empty;
            }

            // The assigned size is discarded, so later reads still return Size.Empty.
            set
            {
            }
        }

        public override Size PaperSize
        {
            get
            {
                return Size.Empty;
            }
        }

        public override int? PageCount
        {
            get
            {
                // A non-null zero, so callers see a known empty count rather than an unknown one.
                return 0;
            }

            set
            {
            }
        }

        public override int? TotalPageCount
        {
            get
            {
                return 0;
            }

            set
            {
            }
        }

        public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            throw new NotSupportedException();
        }

        public override string GetItemText(SearchResult result)
        {
            throw new NotSupportedException();
        }

        public override void SelectItems(int pageIndex, Rect frame, bool append)
        {
            throw new NotSupportedException();
        }

        protected override void AddPropertyChanged(PropertyChangedEventHandler value)
        {
        }

        protected override void RemovePropertyChanged(PropertyChangedEventHandler value)
        {
        }
    }
}
