/*
 * Outline group node spanning StartIndex to EndIndex at a level, with collapse state, parent and
 * children.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface IGroupInfo
  {
    void Expand();

    void Collapse();

    int StartIndex { get; }

    int EndIndex { get; }

    int Level { get; }

    bool IsCollapsed { get; }

    IGroupInfo Parent { get; }
    
    List<IGroupInfo> Children { get; }
  }
}
