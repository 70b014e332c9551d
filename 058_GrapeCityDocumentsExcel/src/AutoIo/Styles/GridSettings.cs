/*
 * Holds optional row and column counts, each null until set and stored without any check for zero
 * or negative values.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class GridSettings
  {
    private int? rows;
    private int? columns;

    public int? Rows
    {
      get
      {
        return this.rows;
      }
      set
      {
        this.rows = value;
      }
    }

    public int? Columns
    {
      get
      {
        return this.columns;
      }
      set
      {
        this.columns = value;
      }
    }
  }
}
