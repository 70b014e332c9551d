/*
 * Base for items that link a structure element to page content, holding the owning element, the
 * link and the page.
 */
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  public abstract class ContentItemBase : LogicalStructureItem
  {
    private protected Element m_Element;
    private protected ContentItemLink m_ContentItemLink;

    private protected Page m_Page;

    public Element Element => m_Element;

    public LogicalStructure LogicalStructure => m_Element?.LogicalStructure;

    public ContentItemLink ContentItemLink => m_ContentItemLink;

    public Page Page => m_Page;

    /// <summary>
    /// Chooses the concrete item by link type (MCID, MCR or OBJR), and any other link gives null.
    /// The link is stored only after the factory returns a non-null item, so the factories do not
    /// set it themselves. Each factory returns null when it cannot resolve its page or region.
    /// </summary>
    internal static ContentItemBase Create(
      Element element, ContentItemLink contentItemLink, LogicalStructureBuilder recognitionInfo)
    {
      ContentItemBase result;
      
      if (contentItemLink is McidContentItemLink mcid)
      {
        result = McidContentItem.Create(element, mcid, recognitionInfo);
      }
      else if(contentItemLink is McrContentItemLink mcr)
      {
        result = McrContentItem.Create(element, mcr, recognitionInfo);
      }
      else if (contentItemLink is ObjrContentItemLink objr)
      {
        result = ObjrContentItem.Create(element, objr, recognitionInfo);
      }
      else
        return null;

      if (result != null)
        result.m_ContentItemLink = contentItemLink;

      return result;
    }
  }
}
