/*
 * State passed to the sheet splitter: the workbook's name collection, one flag per name (sized
 * from names.Count at construction) and an integer position.
 */
namespace GrapeCity.Documents.Excel;

internal class SheetState
{
  private readonly INameCollection names;
  private bool[] flags;
  private int position;

  public SheetState(INameCollection names)
  {
    this.names = names;
    this.Flags = new bool[names.Count];
  }

  public INameCollection Document => this.names;

  public bool[] Flags
  {
    get => this.flags;
    set => this.flags = value;
  }

  public int Position
  {
    get => this.position;
    set => this.position = value;
  }
}
