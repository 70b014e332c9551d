/*
 * Exposes one row or column axis of a pivot table and hands out a new line collection for that
 * table and axis on every read of PivotLines.
 */
namespace GrapeCity.Documents.Excel
{
  internal class PivotAxis : IPivotAxis
  {
    private readonly PivotTable3 owner;
    private readonly bool isRowAxis;

    public IPivotLines PivotLines => (IPivotLines) new PivotLineCollection(this.owner, this.isRowAxis);

    public PivotAxis(PivotTable3 owner, bool isRowAxis)
    {
      this.owner = owner;
      this.isRowAxis = isRowAxis;
    }
  }
}
