/*
 * Content item for an object reference. It keeps no region, only the page, taken from the link or
 * else from the structure element's default page. PdfObject reads the object from the link that
 * ContentItemBase.Create stores.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  internal class ObjrContentItem : ContentItemBase
  {
    public object PdfObject => (m_ContentItemLink as ObjrContentItemLink)?.Obj;

    internal static ObjrContentItem Create(
      Element element, ObjrContentItemLink objr, LogicalStructureBuilder recognitionInfo)
    {
      var page = objr.Page;
      if (page == null)
        page = objr.StructElement?.DefaultPage;
      if (page == null)
        return null;
      return new ObjrContentItem()
      {
        m_Element = element,
        m_Page = page,
      };
    }
  }
}
