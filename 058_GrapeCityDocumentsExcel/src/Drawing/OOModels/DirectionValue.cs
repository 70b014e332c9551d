/*
 * Holds a BarGrouping value together with a flag that records whether it has been assigned, so a
 * default enum value can be told apart from one that was set.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class DirectionValue
{
  private BarGrouping direction;
  private bool isSet;

  public BarGrouping Direction
  {
    get => this.direction;
    // Any assignment, including one of the enum's default value, marks the value as set. Clearing
    // IsSet must be done through its own setter.
    set
    {
      this.direction = value;
      this.isSet = true;
    }
  }

  public bool IsSet
  {
    get => this.isSet;
    set => this.isSet = value;
  }

  /// <summary>
  /// Conversion from the enum goes through the setter, so IsSet is true on the result.
  /// </summary>
  public static implicit operator DirectionValue(BarGrouping g) => new DirectionValue() { Direction = g };
}
