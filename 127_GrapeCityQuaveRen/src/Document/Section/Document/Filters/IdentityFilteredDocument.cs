/*
 * Presents every page of a section document, unchanged and in order, through the filtered-document
 * interface.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	internal class IdentityFilteredDocument:IFilteredDocument
	{
		private readonly SectionDocument _document;

		internal IdentityFilteredDocument(SectionDocument document)
		{
			_document=document??throw new ArgumentNullException(nameof(document));
		}

		public IEnumerable<IFilteredPage> Pages
		{
			get
			{
				// The count is read once when enumeration starts. Each page is wrapped on demand,
				// using the identifier at that index.
				var count = _document.Pages.Count;
				for (var i = 0; i < count; i++)
					yield return new IdentityFilteredPage(_document.Pages, _document.Pages.GetIdentifierByIndexInternal(i));
			}
		}

		public int PagesCount => _document.Pages.Count;
	}
}
