/*
 * Wraps one page, named by a Guid, and passes every page property through to the core page behind
 * it. The page is either given to the constructor or looked up in a pages collection by its
 * identifier. The lookup happens on the first property read and is then cached, so building a
 * wrapper costs nothing until a value is needed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using CoreDocument = GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Document.Internal
{
	internal class FilteredPage : IFilteredPage
	{
		/// <summary>
		/// Null until the first SectionPage read when the wrapper was built from a pages
		/// collection, then holds the page found for every later read.
		/// </summary>
		private CoreDocument.Page _page;
		private readonly PagesCollection _pages;
		private readonly System.Guid _pageIdentifier;

		public FilteredPage(PagesCollection pages, System.Guid pageIdentifier)
		{
			_pages = pages;
			_pageIdentifier = pageIdentifier;
		}

		public FilteredPage(CoreDocument.Page page, System.Guid pageIdentifier)
		{
			_page = page;
			_pageIdentifier = pageIdentifier;
		}

		private CoreDocument.Page SectionPage
		{
			// Returns the cached page, or else looks it up once by identifier and stores it, so
			// later property reads skip the lookup.
			get { return _page ?? (_page = _pages.GetPageByIdentifier(_pageIdentifier)); }
		}

		public System.Guid PageIdentifier
		{
			get { return _pageIdentifier; }
		}

		public IList<CanvasItem> CanvasItems
		{
			get { return SectionPage.CanvasItems; }
		}

		public FontsCollection Fonts
		{
			get { return SectionPage.Fonts; }
		}

		public RectangleF EvaluationBounds
		{
			get { return SectionPage.EvaluationBounds; }
		}

		public string[] EvaluationMessage
		{
			get { return SectionPage.EvaluationMessage; }
		}

		public bool IsEval
		{
			get { return SectionPage.IsEval; }
		}

		public IList Bookmarks
		{
			get { return SectionPage.Bookmarks; }
		}

		public Margins Margins
		{
			get { return SectionPage.Margins; }
		}

		public float Width
		{
			get { return SectionPage.Width; }
		}

		public float Height
		{
			get { return SectionPage.Height; }
		}

		public Units Units
		{
			get { return SectionPage.Units; }
		}

		public PageOrientation Orientation
		{
			get { return SectionPage.Orientation; }
		}

		public SizeF Size
		{
			get { return SectionPage.Size; }
		}
	}
}
