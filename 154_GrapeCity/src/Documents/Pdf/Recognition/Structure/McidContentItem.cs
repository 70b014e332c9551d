/*
 * Content item for a marked-content reference given by MCID alone. The page comes from the link's
 * structure element's default page, and the region is looked up on that page by MCID. Returns null
 * if any of these steps finds nothing.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  internal class McidContentItem : ContentItem
  {
    internal static McidContentItem Create(Element element,
      McidContentItemLink contentItemLink, LogicalStructureBuilder recognitionInfo)
    {
      StructElement se = contentItemLink.StructElement;
      if (se == null)
        return null;
      var page = se.DefaultPage;
      if (page == null)
        return null;
      var cd = recognitionInfo.FindMarkedContent(page, contentItemLink.MCID);
      if (cd != null)
      {
        return new McidContentItem()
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
