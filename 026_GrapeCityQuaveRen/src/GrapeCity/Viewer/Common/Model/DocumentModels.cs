/*
 * Defines the document model shared by the viewers. DocumentModel is an abstract base whose page
 * counts, bookmarks, sizes, search highlight and selection raise change notifications through
 * SetProperty or RaisePropertyChanged. It also nests the page and page-item contracts. Bookmark is
 * a named place on a page. DocumentSelection holds the selected items of a single page, compared
 * by ItemIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.Model
{
	public struct Bookmark
	{
		public static readonly Bookmark Empty = new Bookmark();
		private readonly string _name;
		public readonly int PageIndex;
		public readonly Rect Area;

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Only the name decides emptiness, so a bookmark on page 5 with a null or empty name still
		/// counts as empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(Name); }
		}

		public Bookmark(string name, int pageIndex)
			: this(name, pageIndex, Rect.Empty) { }
		public Bookmark(string name, int pageIndex, Rect area)
		{
			_name = name;
			PageIndex = pageIndex;
			Area = area;
		}

		public override int GetHashCode()
		{
			// A null name hashes like an empty string, so Empty hashes without throwing. For
			// example, Bookmark("A", 2) hashes as "A".GetHashCode() ^ 2 ^ the area's hash.
			return (_name ?? string.Empty).GetHashCode() ^ PageIndex ^ Area.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Null or another type compares unequal; otherwise the value is unboxed and compared.
			if (!(obj is Bookmark))
			{
				return false;
			}
			var other = (Bookmark)obj;
			return _name == other._name && PageIndex == other.PageIndex && Area.Equals(other.Area);
		}

		public static bool operator ==(Bookmark a, Bookmark b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			return a.Equals(b);
		}

		public static bool operator !=(Bookmark a, Bookmark b)
		{
			return !(a == b);
		}
	}

	public abstract class DocumentModel : ActiveModel, ISearchableDocument, ISelectableDocument
	{
		/// <summary>
		/// Shared placeholder for "no document", so callers can hold a model reference without
		/// checking for null.
		/// </summary>
		public static readonly DocumentModel NullInstance = NullDocumentModel.Instance;

		private TocTreeNode _bookmarks;
		private Size _maxPageSize;
		private int? _pageCount;
		private int? _totalPageCount;
		private SearchResult _highlightSearchResult;
		private SearchResult _notifySearchResult;
		private DocumentSelection _selection;

		public struct PaperInfo
		{
			public readonly Size SizeIn;
			public readonly bool IsLandscape;

			public PaperInfo(Size sizeIn, bool isLandscape)
			{
				SizeIn = sizeIn;
				IsLandscape = isLandscape;
			}

			public static PaperInfo Empty
			{
				get { return new PaperInfo(Size.Empty, false); }
			}

			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				// Only a boxed PaperInfo can be equal; null and every other type return false.
				if (obj.GetType() != typeof(PaperInfo)) return false;
				return Equals((PaperInfo)obj);
			}

			public static bool operator ==(PaperInfo s1, PaperInfo s2)
			{
				return s1.Equals(s2);
			}

			public static bool operator !=(PaperInfo s1, PaperInfo s2)
			{
				return !s1.Equals(s2);
			}

			public bool Equals(PaperInfo other)
			{
				return other.SizeIn == SizeIn && other.IsLandscape == IsLandscape;
			}

			public override int GetHashCode()
			{
				unchecked
				{
					int result = SizeIn.GetHashCode();
					result = (result * 397) ^ SizeIn.GetHashCode();
					return result;
				}
			}
		}

		public interface IPageItem
		{
			int ItemIndex { get; }
			Rect Bounds { get; }
		}

		public abstract class TextItem : IPageItem
		{
			protected TextItem(int itemIndex, Rect bounds)
			{
				ItemIndex = itemIndex;
				Bounds = bounds;
			}
			public abstract string Text { get; }
			public Rect Bounds { get; private set; }
			public int ItemIndex { get; private set; }
		}

		public interface IImageItem : IPageItem
		{
			IDisposable GetImage(float dpiX, float dpiY);
		}

		public interface IPage
		{
			PaperInfo PaperInfo { get; }
			IList<IPageItem> GetItems();
			IPageItem GetItem(int itemIndex);
		}

		protected DocumentModel()
		{
			_maxPageSize = Size.Empty;
			// A new document starts with no search hit highlighted and an empty selection.
			_highlightSearchResult = SearchResult.BeforeBegin;
			_selection = DocumentSelection.Empty;
		}

		public virtual int? TotalPageCount
		{
			get { return _totalPageCount; }
			set { this.SetProperty(() => TotalPageCount, ref _totalPageCount, value); }
		}

		public virtual int? PageCount
		{
			get { return _pageCount; }
			set { this.SetProperty(() => PageCount, ref _pageCount, value); }
		}

		public TocTreeNode Bookmarks
		{
			get { return _bookmarks; }
			set { this.SetProperty(() => Bookmarks, ref _bookmarks, value); }
		}

		public virtual Size MaxPageSize
		{
			get { return _maxPageSize; }
			set { this.SetProperty(() => MaxPageSize, ref _maxPageSize, value); }
		}

		public abstract Size PaperSize { get; }

		public virtual AnnotationBook Annotations
		{
			get { return AnnotationBook.NullInstance; }
		}

		/// <summary>
		/// Defaults to this model. A wrapping model can return another model that holds the
		/// annotations.
		/// </summary>
		public virtual DocumentModel AnnotationsDocument
		{
			get
			{
				return this;
			}
		}

		public SearchResult HighlightSearchResult
		{
			get { return _highlightSearchResult; }
			set { this.SetProperty(() => HighlightSearchResult, ref _highlightSearchResult, value); }
		}

		/// <summary>
		/// Unlike the other properties, this one raises PropertyChanged on every assignment,
		/// including when the same value is assigned again.
		/// </summary>
		public SearchResult NotifySearchResult
		{
			get { return _notifySearchResult; }
			set
			{
				_notifySearchResult = value;
				RaisePropertyChanged(() => NotifySearchResult);
			}
		}

		public DocumentSelection CurrentSelection
		{
			get { return _selection; }
			protected set { this.SetProperty(() => CurrentSelection, ref _selection, value); }
		}

		public void ClearSelection()
		{
			CurrentSelection = DocumentSelection.Empty;
		}

		public abstract IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom);
		public abstract string GetItemText(SearchResult result);

		/// <summary>
		/// Returns null by default, meaning this document supplies no annotations renderer.
		/// </summary>
		public virtual IDocumentRenderer CreateAnnotationsRenderer()
		{
			return null;
		}

		public abstract void SelectItems(int pageIndex, Rect frame, bool append = true);
	}

	public struct DocumentSelection : IEquatable<DocumentSelection>
	{
		#region Nested types

		/// <summary>
		/// Treats two page items as the same when their ItemIndex matches, whatever their bounds or
		/// text.
		/// </summary>
		private class PageItemComparer : IEqualityComparer<DocumentModel.IPageItem>
		{
			public static readonly IEqualityComparer<DocumentModel.IPageItem> Instance = new PageItemComparer();

			public bool Equals(DocumentModel.IPageItem x, DocumentModel.IPageItem y)
			{
				return x.ItemIndex == y.ItemIndex;
			}

			public int GetHashCode(DocumentModel.IPageItem obj)
			{
				return obj.ItemIndex;
			}
		}

		#endregion

		#region .ctor

		/// <summary>
		/// A negative page index throws. The items are copied into a read-only list, so later
		/// changes to the passed sequence do not affect the selection.
		/// </summary>
		public DocumentSelection(int pageIndex, IEnumerable<DocumentModel.IPageItem> items)
			: this()
		{
			if (pageIndex < 0)
			{
				throw new ArgumentOutOfRangeException("pageIndex");
			}
			PageIndex = pageIndex;
			Items = items.ToList().AsReadOnly();
		}

		#endregion

		/// <summary>
		/// An empty selection accepts only an empty sequence and throws for anything else.
		/// Otherwise the union keeps the existing order and drops items whose ItemIndex is already
		/// present; for example, items {1, 2} plus {2, 3} gives {1, 2, 3} on the same page.
		/// </summary>
		public DocumentSelection Append(IEnumerable<DocumentModel.IPageItem> items)
		{
			if (IsEmpty)
			{
				if (items.Any(i => true))
				{
					throw new InvalidOperationException(@"Cannot append to empty selection");
				}
			}
			return new DocumentSelection(PageIndex, ((IEnumerable<DocumentModel.IPageItem>)Items).Union(items, PageItemComparer.Instance));
		}

		public bool IsEmpty
		{
			get { return Items.Count == 0; }
		}

		public int PageIndex { get; private set; }
		public System.Collections.Generic.IList<DocumentModel.IPageItem> Items { get; private set; }

		public bool Equals(DocumentSelection other)
		{
			// Any two empty selections are equal, whatever their page. Non-empty ones must match
			// page, count and ItemIndex order.
			if (IsEmpty)
			{
				return other.IsEmpty;
			}
			return PageIndex == other.PageIndex && Items.Count == other.Items.Count && ((IEnumerable<DocumentModel.IPageItem>)Items).SequenceEqual(other.Items, PageItemComparer.Instance);
		}

		/// <summary>
		/// Page 0 with no items; IsEmpty is true.
		/// </summary>
		public static DocumentSelection Empty = new DocumentSelection(0, new DocumentModel.IPageItem[0]);
	}
}
