using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Represents an OBJR - based logical content item - a reference between a structural element in <see cref="LogicalStructure"/> and
	/// content displayed on the PDF page.
	/// </summary>
	public class ObjrContentItem : ContentItemBase
	{
		/// <summary>
		/// Gets the PDF object referenced by this item.
		/// </summary>
		public object PdfObject => (ContentItemLink as ObjrContentItemLink)?.Obj;

		internal static ObjrContentItem CreateObjr(Element element, ObjrContentItemLink objrContentItemLink, StructureRecognizer recognitionContext)
		{
			// Unlike MCID items, no marked content is resolved; a page is the only requirement.
			Page page = objrContentItemLink.Page;
			if (page == null)
			{
				page = objrContentItemLink.StructElement?.DefaultPage;
			}

			if (page == null)
			{
				return null;
			}

			return new ObjrContentItem() { m_Element = element, m_Page = page };
		}
	}
}
