/*
 * Wraps a RangeSet; the two-argument constructor creates one and adds a first segment built from
 * its arguments.
 */
namespace GrapeCity.Documents.Excel.Template
{
  internal class RangeHolder
  {
    private RangeSet cells;

    public RangeSet Cells
    {
      get => this.cells;
      set => this.cells = value;
    }

    public RangeHolder()
    {
    }

    public RangeHolder(int segmentCount, int intervals)
    {
      this.Cells = new RangeSet();
      this.Cells.Add(segmentCount, intervals, true);
    }

  }
}
