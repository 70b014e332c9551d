using System;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Represents a logical content item - a reference between a structural element in  <see cref="LogicalStructure"/>  and
	/// content displayed on the PDF page.
	/// </summary>
	public abstract class ContentItemBase : LogicalStructureItem
	{
		private protected Element m_Element;
		private protected ContentItemLink m_ContentItemLink;
		private protected Page m_Page;

		/// <summary>
		/// The logical structure element that refers to the content item.
		/// </summary>
		public Element Element => m_Element;

		/// <summary>
		/// The logical structure tree this content item belongs to.
		/// </summary>
		public LogicalStructure LogicalStructure => m_Element?.LogicalStructure;

		/// <summary>
		/// Object describing the reference, e.g. MCID or marked content reference.
		/// </summary>
		public ContentItemLink ContentItemLink => m_ContentItemLink;

		/// <summary>
		/// Page that the content item is located on.
		/// </summary>
		public Page Page => m_Page;

		/// <summary>
		/// Maps a link to its content item by the link's runtime type; an unknown link type, or a
		/// factory that can't resolve a page or marked content, yields null and the caller drops
		/// the link.
		/// </summary>
		internal static ContentItemBase Create(Element element, ContentItemLink contentItemLink, StructureRecognizer recognitionContext)
		{
			ContentItemBase contentItemBase;
			switch (contentItemLink)
			{
				case McidContentItemLink mcidContentItemLink:
					contentItemBase = McidContentItem.CreateMcid(element, mcidContentItemLink, recognitionContext);
					break;
				case McrContentItemLink mcrContentItemLink:
					contentItemBase = McrContentItem.CreateMcr(element, mcrContentItemLink, recognitionContext);
					break;
				case ObjrContentItemLink objrContentItemLink:
					contentItemBase = ObjrContentItem.CreateObjr(element, objrContentItemLink, recognitionContext);
					break;
				default:
					return null;
			}

			// The factories don't set the link, so it is attached here once creation succeeds;
			// ObjrContentItem.PdfObject reads the object through it.
			if (contentItemBase != null)
			{
				contentItemBase.m_ContentItemLink = contentItemLink;
			}

			return contentItemBase;
		}
	}
}
