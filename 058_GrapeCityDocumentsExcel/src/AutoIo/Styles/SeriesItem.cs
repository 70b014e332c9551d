/*
 * Holds one entry's name, a formula string and an optional row and column. The formula is stored
 * as raw text and is never parsed or checked against Row and Column here.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class SeriesItem
  {
    private string name;
    private string formula;
    private int? row;
    private int? column;

    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }

    public string Formula
    {
      get
      {
        return this.formula;
      }
      set
      {
        this.formula = value;
      }
    }

    public int? Row
    {
      get
      {
        return this.row;
      }
      set
      {
        this.row = value;
      }
    }

    public int? Column
    {
      get
      {
        return this.column;
      }
      set
      {
        this.column = value;
      }
    }
  }
}
