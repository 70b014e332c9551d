/*
 * Pairs two strings, Name and Value, with no checks, so either may be null or empty.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class KeyValueEntry
{
  private string name;
  private string value;

  public string Name
  {
    get => this.name;
    set => this.name = value;
  }

  public string Value
  {
    get => this.value;
    set => this.value = value;
  }
}
