/*
 * Holds a BarDirection with a flag recording whether it has been assigned. Unlike the similar
 * wrappers, it has no implicit conversion.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class SizingValue
{
  private BarDirection sizing;
  private bool isSet;

  public BarDirection Sizing
  {
    get => this.sizing;
    // Any assignment, including the enum's default value, sets IsSet to true.
    set
    {
      this.sizing = value;
      this.isSet = true;
    }
  }

  public bool IsSet
  {
    get => this.isSet;
    set => this.isSet = value;
  }
}
