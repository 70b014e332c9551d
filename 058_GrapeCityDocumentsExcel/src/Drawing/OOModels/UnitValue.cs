/*
 * Holds a BuiltInUnitType with a flag recording whether it was assigned. It converts implicitly
 * from the enum and clones memberwise.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class UnitValue
{
  private BuiltInUnitType unit;
  private bool isSet;

  /// <summary>
  /// MemberwiseClone copies both fields, so a copy keeps the original's IsSet state.
  /// </summary>
  public UnitValue Clone() => (UnitValue) this.MemberwiseClone();

  public BuiltInUnitType Unit
  {
    get => this.unit;
    // Every assignment sets IsSet to true, including through the implicit conversion.
    set
    {
      this.unit = value;
      this.isSet = true;
    }
  }

  public bool IsSet
  {
    get => this.isSet;
    set => this.isSet = value;
  }

  public static implicit operator UnitValue(BuiltInUnitType s) => new UnitValue() { Unit = s };
}
