using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	/// <summary>
	/// Static factory class that provides the <see cref="IFilteredDocument"/> interface based on a native format (e.g. <see cref="SectionDocument"/>).
	/// </summary>
	public static class FilteredDocumentFactory
	{
		/// <summary>
		/// Extension that filters a document by the specified page range 
		/// </summary>
		/// <param name="document">The specified document.</param>
		/// <param name="range">The standard range string.<remarks>See <see cref="PageRangeFilteredDocument"/> for standard range syntax</remarks></param>
		/// <returns>An <see cref="IFilteredDocument"/> containing the pages within the specified range.</returns>
		public static IFilteredDocument FilterByPageRange(this IFilteredDocument document, string range)
		{
			return FilterByPageRange(document, range, null);
		}

		/// <summary>
		/// Extension that filters a document by the specified page range 
		/// </summary>
		/// <param name="document">The specified document.</param>
		/// <param name="range">The standard range string.<remarks>See <see cref="PageRangeFilteredDocument"/> for standard range syntax</remarks></param>
		/// <param name="pagesMap">
		/// Optional dictionary that receives the mapping between source and target page numbers, or &lt;null&gt;.</param>
		/// <returns>An <see cref="IFilteredDocument"/> containing the pages within the specified range.</returns>
		public static IFilteredDocument FilterByPageRange(this IFilteredDocument document, string range, IDictionary<int, int> pagesMap)
		{
			return new PageRangeFilteredDocument(document, range, pagesMap);
		}

		/// <summary>
		/// Wraps every page of the section document without copying anything. The pages are loaded
		/// on demand when they are accessed.
		/// </summary>
		public static IFilteredDocument ConvertToFilteredDocument(this SectionDocument document)
		{
			return new IdentityFilteredDocument(document);
		}

		public static IFilteredPage ConvertToFilteredPage(this Core.Document.Page page)
		{
			// A page wrapped directly has no collection to look it up in, so it gets an empty
			// identifier.
			return new IdentityFilteredPage(page, Guid.Empty);
		}
	}
	
	internal class IdentityFilteredDocument : IFilteredDocument
	{
		private readonly SectionDocument _document;

		internal IdentityFilteredDocument(SectionDocument document)
		{
			if (document == null) throw new ArgumentNullException(nameof(document));
			_document = document;
		}

		public IEnumerable<IFilteredPage> Pages
		{
			get
			{
				for (int i = 0, count = _document.Pages.Count; i < count; i++)
				{
					// Each page is yielded as a lazy wrapper that holds only its identifier. The
					// page itself is fetched only when one of the wrapper's members is first read.
					yield return new IdentityFilteredPage(_document.Pages, _document.Pages.GetIdentifierByIndexInternal(i));
				}
			}
		}

		/// <summary>
		/// Reads the count from the live collection, so it matches what Pages enumerates when both
		/// are read together.
		/// </summary>
		public int PagesCount => _document.Pages.Count;
	}

	internal class IdentityFilteredPage : IFilteredPage
	{
		/// <summary>
		/// This field is either set by the constructor or filled from _pages on first access. Every
		/// later access then reuses the cached page.
		/// </summary>
		private Core.Document.Page _page;
		private readonly PagesCollection _pages;

		public IdentityFilteredPage(PagesCollection pages, Guid pageIdentifier)
		{
			_pages = pages;
			PageIdentifier = pageIdentifier;
		}

		public IdentityFilteredPage(Core.Document.Page page, Guid pageIdentifier)
		{
			_page = page;
			PageIdentifier = pageIdentifier;
		}

		/// <summary>
		/// Only one constructor sets _pages. A wrapper created from a page does not need it,
		/// because _page is never null for that wrapper.
		/// </summary>
		private Core.Document.Page SectionPage => _page ?? (_page = _pages.GetPageByIdentifier(PageIdentifier));

		public Guid PageIdentifier { get; }
		public IList<CanvasItem> CanvasItems => SectionPage.CanvasItems;
		public FontsCollection Fonts => SectionPage.Fonts;
		public RectangleF EvaluationBounds => SectionPage.EvaluationBounds;
		public string[] EvaluationMessage => SectionPage.EvaluationMessage;
		public bool IsEval => SectionPage.IsEval;
		public System.Collections.IList Bookmarks => SectionPage.Bookmarks;
		public Margins Margins => SectionPage.Margins;
		public float Width => SectionPage.Width;
		public float Height => SectionPage.Height;
		public Units Units => SectionPage.Units;
		public PageOrientation Orientation => SectionPage.Orientation;
		public SizeF Size => SectionPage.Size;
	}
}
