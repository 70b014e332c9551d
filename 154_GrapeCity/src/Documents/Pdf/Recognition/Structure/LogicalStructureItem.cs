/*
 * Common base of structure items, holding the underlying structure tree item.
 */
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
  public abstract class LogicalStructureItem
  {
    private protected StructTreeItem m_StructureItem;
  }
}
