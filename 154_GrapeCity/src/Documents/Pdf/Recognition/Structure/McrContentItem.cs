/*
 * Content item for a marked-content reference that may name its own page and form XObject.
 */
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  internal class McrContentItem : ContentItem
  {
    internal static McrContentItem Create(Element element,
      McrContentItemLink contentItemLink, LogicalStructureBuilder recognitionInfo)
    {
      // The link's own page takes precedence, and the structure element's default page is used
      // only as a fallback.
      Page page = contentItemLink.Page;
      
      if(page == null)
      {
        StructElement se = contentItemLink.StructElement;
        if (se == null)
          return null;
        page = se.DefaultPage;
        if (page == null)
          return null;
      }

      LogicalStructureBuilder.MarkedContentItem cd;
      // When a form XObject is given, the MCID is resolved inside that form's content on the page
      // instead of in the page's own content. A region that is not found gives null.
      if(contentItemLink.FormXObject != null)
      {
        cd = recognitionInfo.FindFormContent(page, contentItemLink.FormXObject, contentItemLink.MCID);
      }
      else
      {
        cd = recognitionInfo.FindMarkedContent(page, contentItemLink.MCID);
      }
      if (cd != null)
      {
        return new McrContentItem()
        {
          m_Element = element,
          m_Page = page,
          Region = cd
        };
      }
      return null;
    }
  }
}
