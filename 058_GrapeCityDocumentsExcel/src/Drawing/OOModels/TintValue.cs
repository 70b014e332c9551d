/*
 * Holds an OfPieChartType with a flag recording whether it was assigned, and converts implicitly
 * from the enum.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class TintValue
{
  private OfPieChartType value;
  private bool isSet;

  public OfPieChartType Value
  {
    get => this.value;
    // Any assignment marks the value as set, even the enum's default. The conversion operator goes
    // through this setter, so converted values report IsSet true.
    set
    {
      this.value = value;
      this.isSet = true;
    }
  }

  public bool IsSet
  {
    get => this.isSet;
    set => this.isSet = value;
  }

  public static implicit operator TintValue(OfPieChartType o) => new TintValue() { Value = o };
}
