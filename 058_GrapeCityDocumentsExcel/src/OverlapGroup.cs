/*
 * A set of template cells whose extents overlap, built and grown by TemplateSheetProcessor.
 * Recompute rebuilds range as the union of every member's combined extent, or leaves it empty when
 * members is null or empty.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

internal class OverlapGroup
{
  public CellRange4 range;
  public CellRange4 target;
  public List<TemplateCell> members;

  public void Recompute()
  {
    this.range = CellRange4.Empty;
    if (this.members == null)
      return;
    for (int index = 0; index < this.members.Count; ++index)
    {
      TemplateCell member = this.members[index];
      if (index == 0)
        this.range = member.CombinedExtent;
      else
        this.range.ExpandToInclude(member.CombinedExtent);
    }
  }
}
