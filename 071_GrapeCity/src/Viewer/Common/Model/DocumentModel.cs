using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Base document model.
    /// </summary>
    public abstract class DocumentModel : ActiveModel, ISearchableDocument, ISelectableDocument
    {
        /// <summary>
        /// Describes paper size and orientation.
        /// </summary>
        [DebuggerDisplay("{SizeIn}{IsLandscape? \",Land\" : \"\"}")]
        public struct PaperInfo
        {
            /// <summary>
            /// Paper size in inches.
            /// </summary>
            public readonly Size SizeIn;

            /// <summary>
            /// Paper orientation.
            /// True for landscape , false for portrait.
            /// </summary>
            public readonly bool IsLandscape;

            /// <summary>
            /// Paper information.
            /// </summary>
            /// <param name="sizeIn">Size in inches.</param>
            /// <param name="isLandscape">Paper size is landscape.</param>
            public PaperInfo(Size sizeIn, bool isLandscape)
            {
                SizeIn = sizeIn;
                IsLandscape = isLandscape;
            }

            /// <summary>
            /// Empty paper.
            /// </summary>
            public static PaperInfo Empty => new PaperInfo(Size.Empty, false);

            /// <summary>
            /// Determines whether the specified System.Object is equal to the current System.Object.
            /// </summary>
            /// <param name="obj">The System.Object to compare with the current System.Object.</param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                // Only an exact PaperInfo matches; a boxed value of any other type, even one that
                // converts, compares unequal.
                return obj != null && obj.GetType() == typeof(PaperInfo) && Equals((PaperInfo) obj);
            }

            /// <summary>Test for equality of two instances of the PaperInfo struct.</summary>
            public static bool operator ==(PaperInfo s1, PaperInfo s2)
            {
                return s1.Equals(s2);
            }

            /// <summary>Test for inequality of two instances of the PaperInfo struct.</summary>
            public static bool operator !=(PaperInfo s1, PaperInfo s2)
            {
                return !s1.Equals(s2);
            }

            /// <summary>Determines whether the specified Paper value is equal to this instance.</summary>
            public bool Equals(PaperInfo other)
            {
                // Two papers are equal only when both the size in inches and the orientation
                // match, so 8x11 portrait differs from 8x11 landscape.
                return other.SizeIn == SizeIn && other.IsLandscape == IsLandscape;
            }

            /// <summary>Returns the hash code for this instance.</summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    return (SizeIn.GetHashCode() * 397) ^ SizeIn.GetHashCode();
                }
            }
        }

        #region Nested Types

        /// <summary>
        /// Page item.
        /// Represents one of: text, image, line or other page element,
        /// with known position and size.
        /// </summary>
        public interface IPageItem
        {
            /// <summary>
            /// Gets page item index.
            /// </summary>
            int ItemIndex { get; }

            /// <summary>
            /// Gets item bounds.
            /// </summary>
            Rect Bounds { get; }
        }

        /// <summary>
        /// Page text item.
        /// Represents a rectangle with text.
        /// </summary>
        public abstract class TextItem : IPageItem
        {
            /// <summary>
            /// Textbox bounding box in units of inches.
            /// </summary>
            public Rect Bounds { get; private set; }

            /// <summary>
            /// Gets item index.
            /// </summary>
            public int ItemIndex { get; private set; }

            /// <summary>
            /// Gets item text.
            /// </summary>
            public abstract string Text { get; }

            /// <summary>
            /// Text item initialization.
            /// </summary>
            /// <param name="itemIndex">Item index.</param>
            /// <param name="bounds">Item bounds.</param>
            protected TextItem(int itemIndex, Rect bounds)
            {
                // The index identifies the item within its page; selection code compares items by
                // this index alone, not by reference.
                ItemIndex = itemIndex;
                Bounds = bounds;
            }
        }

        /// <summary>
        /// Page image item.
        /// </summary>
        public interface IImageItem : IPageItem
        {
            /// <summary>
            /// Gets image object.
            /// </summary>
            /// <param name="dpiX">Image DPI X.</param>
            /// <param name="dpiY">Image DPI Y.</param>
            /// <returns>Disposable image.</returns>
            IDisposable GetImage(float dpiX, float dpiY);
        }

        /// <summary>
        /// Represents a single page.
        /// Page is a container for page items.
        /// </summary>
        public interface IPage
        {
            /// <summary>
            /// Gets page size.
            /// </summary>
            PaperInfo PaperInfo { get; }

            /// <summary>
            /// Gets a list of page items.
            /// </summary>
            IList<IPageItem> GetItems();

            /// <summary>
            /// Gets page item.
            /// </summary>
            /// <param name="itemIndex">The index of page item.</param>
            IPageItem GetItem(int itemIndex);
        }

        #endregion Nested Types

        private TocTreeNode _bookmarks;
        private Size _maxPageSize;
        private int? _pageCount;
        private int? _totalPageCount;
        private SearchResult _highlightSearchResult;
        private SearchResult _notifySearchResult;
        private DocumentSelection _selection;

        /// <summary>
        /// Null object pattern.
        /// </summary>
        public static readonly DocumentModel NullInstance = NullDocumentModel.Instance;

        /// <summary>
        /// Document paper size.
        /// </summary>
        public abstract Size PaperSize { get; }

        /// <summary>
        /// Document in initial state.
        /// </summary>
        protected DocumentModel()
        {
            // A new document starts with no known page size, the search cursor placed before the
            // first result, and nothing selected.
            _maxPageSize = Size.Empty;
            // Starting before the first result lets the first search begin at the top of the
            // document.
            _highlightSearchResult = SearchResult.BeforeBegin;
            _selection = DocumentSelection.Empty;
        }

        /// <summary>
        /// Gets/sets total page count.
        /// </summary>
        public virtual int? TotalPageCount
        {
            get { return _totalPageCount; }
            // Null means the count is not known yet; SetProperty raises a change notification only
            // through the property it names.
            set { SetProperty(() => TotalPageCount, ref _totalPageCount, value); }
        }

        /// <summary>
        /// Gets/sets page count.
        /// </summary>
        public virtual int? PageCount
        {
            get { return _pageCount; }
            // Null stands for a page count that is not known yet, kept apart from the total count
            // above.
            set { SetProperty(() => PageCount, ref _pageCount, value); }
        }

        /// <summary>
        /// Gets bookmarks.
        /// </summary>
        public TocTreeNode Bookmarks
        {
            get { return _bookmarks; }
            set { SetProperty(() => Bookmarks, ref _bookmarks, value); }
        }

        /// <summary>
        /// Gets/sets result max page size in inches.
        /// </summary>
        public virtual Size MaxPageSize
        {
            get { return _maxPageSize; }
            set { SetProperty(() => MaxPageSize, ref _maxPageSize, value); }
        }

        /// <summary>
        /// Gets annotations.
        /// </summary>
        public virtual AnnotationBook Annotations => AnnotationBook.NullInstance;

        /// <summary>
        /// By default a document holds its own annotations; derived models may point this at
        /// another document.
        /// </summary>
        public virtual DocumentModel AnnotationsDocument => this;

        #region ISearchable Implementation

        /// <summary>
        /// Gets or sets bookmark index where cursor should move after assign to corresponding content on client side.
        /// </summary>
        public SearchResult HighlightSearchResult
        {
            get => _highlightSearchResult;
            set { SetProperty(() => HighlightSearchResult, ref _highlightSearchResult, value); }
        }

        /// <summary>
        /// Gets or sets value that indicates which bookmark index is has been founded by last search action.
        /// </summary>
        public SearchResult NotifySearchResult
        {
            get => _notifySearchResult;
            set
            {
                // This setter raises the notification on every assignment, even when the same
                // result is found again, so the client hears about each search.
                _notifySearchResult = value;
                RaisePropertyChanged(() => NotifySearchResult);
            }
        }

        /// <summary>
        /// finds text in document.
        /// </summary>
        /// <param name="options">find options.</param>
        /// <param name="startFrom">result to search nex item from.</param>
        public abstract IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom);

        /// <summary>
        /// Retrieves string from document at <paramref name="result"/>
        /// </summary>
        public abstract string GetItemText(SearchResult result);

        #endregion ISearchable Implementation

        #region ISelectable Implementation

        /// <summary>
        /// Gets or sets value with selection state from the client side.
        /// </summary>
        public DocumentSelection CurrentSelection
        {
            get => _selection;
            // Only derived models can set the selection, through selection methods such as
            // SelectItems.
            protected set { SetProperty(() => CurrentSelection, ref _selection, value); }
        }

        /// <summary>
        /// Clears current selection and text highlight.
        /// </summary>
        public void ClearSelection()
        {
            // Assigning the shared empty value raises a change only when the previous selection
            // was not already empty.
            CurrentSelection = DocumentSelection.Empty;
        }

        /// <summary>
        /// Selects all items in specified frame.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index.</param>
        /// <param name="frame">Selection frame in inches.</param>
        /// <param name="append">Append to existing selection.</param>
        public abstract void SelectItems(int pageIndex, Rect frame, bool append = true);

        #endregion ISelectable Implementation

        #region Annotations

        /// <summary>
        /// Creates renderer to render annotations
        /// If not supported will return null
        /// </summary>
        public virtual IDocumentRenderer CreateAnnotationsRenderer()
        {
            // Callers must treat null as "annotations cannot be rendered".
            return null;
        }

        #endregion Annotations
    }
}
