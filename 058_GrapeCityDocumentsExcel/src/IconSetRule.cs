/*
 * Holds a CellStateFlags value and a list of indexes, with no evaluation logic of its own. The
 * list is created empty on first read, so PriorityIndex never returns null.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class IconSetRule : ConditionalFormatRule2
  {
    private CellStateFlags flags;
    private List<int> indexes;

    public CellStateFlags Priority
    {
      get
      {
        return this.flags;
      }
      set
      {
        this.flags = value;
      }
    }

    public List<int> PriorityIndex
    {
      get
      {
        if (this.indexes == null)
          this.indexes = new List<int>();
        return this.indexes;
      }
    }
  }
}
