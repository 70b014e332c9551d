using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Represents an MCID - based logical content item - a reference between a structural element in <see cref="LogicalStructure"/> and
	/// content displayed on the PDF page.
	/// </summary>
	public class McidContentItem : ContentItem
	{
		/// <summary>
		/// Needs both the link's structure element and its default page; the MCID alone does not
		/// name a page.
		/// </summary>
		internal static McidContentItem CreateMcid(Element element, McidContentItemLink mcidContentItemLink, StructureRecognizer recognitionContext)
		{
			StructElement se = mcidContentItemLink.StructElement;
			if (se == null)
			{
				return null;
			}

			Page page = se.DefaultPage;
			if (page == null)
			{
				return null;
			}

			// Returns null when the page has no marked content with this MCID.
			var pdfContentItem = recognitionContext.FindMarkedContent(page, mcidContentItemLink.MCID);
			if (pdfContentItem != null)
			{
				return new McidContentItem() { m_Element = element, m_Page = page, ContentStream = pdfContentItem };
			}

			return null;
		}
	}
}
