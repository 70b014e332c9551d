/*
 * Presents a section document as a filtered document in which each page is a lazy FilteredPage
 * that holds the page's identifier rather than the page itself.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;

namespace GrapeCity.QuaveRen.Document.Internal
{
	internal class SectionFilteredDocument : IFilteredDocument
	{
		private readonly SectionDocument _document;

		internal SectionFilteredDocument(SectionDocument document)
		{
			if (document == null)
				throw new ArgumentNullException("document");

			_document = document;
		}

		public IEnumerable<IFilteredPage> Pages
		{
			get
			{
				// The count is read when enumeration starts, so pages added afterwards are not
				// yielded.
				var count = _document.Pages.Count;
				for (var i = 0; i < count; i++)
				{
					// Each enumeration creates new wrappers, and a page is fetched only when one
					// of its properties is read.
					yield return new FilteredPage(_document.Pages, _document.Pages.GetIdentifierByIndexInternal(i));
				}
			}
		}

		public int PagesCount
		{
			get { return _document.Pages.Count; }
		}
	}
}
