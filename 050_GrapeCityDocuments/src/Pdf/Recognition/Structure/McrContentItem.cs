using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Represents an MCR - based logical content item - a reference between a structural element in <see cref="LogicalStructure"/> and
	/// content displayed on the PDF page.
	/// </summary>
	public class McrContentItem : ContentItem
	{
		/// <summary>
		/// An explicit page on the link wins; the structure element's default page is only the
		/// fallback.
		/// </summary>
		internal static McrContentItem CreateMcr(Element element, McrContentItemLink mcrContentItemLink, StructureRecognizer recognitionContext)
		{
			Page page = mcrContentItemLink.Page;
			if (page == null)
			{
				StructElement se = mcrContentItemLink.StructElement;
				if (se == null)
				{
					return null;
				}
			
				page = se.DefaultPage;
				if (page == null)
				{
					return null;
				}
			}

			StructureRecognizer.MarkedContent pdfContentItem;
			// With a form XObject the MCID is looked up inside that form's content rather than the
			// page's content stream.
			if (mcrContentItemLink.FormXObject != null)
			{
				pdfContentItem = recognitionContext.FindFormMarkedContent(page, mcrContentItemLink.FormXObject, mcrContentItemLink.MCID);
			}
			else
			{
				pdfContentItem = recognitionContext.FindMarkedContent(page, mcrContentItemLink.MCID);
			}

			if (pdfContentItem != null)
			{
				return new McrContentItem() { m_Element = element, m_Page = page, ContentStream = pdfContentItem };
			}

			return null;
		}
	}
}
