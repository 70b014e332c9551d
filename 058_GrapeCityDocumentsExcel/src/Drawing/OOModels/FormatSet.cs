/*
 * Groups four optional members: a DoubleValue, a UnitValue, a MarkerFormat and an ExtensionList.
 * Every field starts null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class FormatSet
{
  private DoubleValue appearance;
  private UnitValue unit;
  private MarkerFormat format;
  private ExtensionList effects;

  /// <summary>
  /// Deep copy in which each non-null member is replaced by its own Clone after MemberwiseClone.
  /// Because UnitValue.Clone is memberwise, the copied Unit keeps its IsSet flag.
  /// </summary>
  public FormatSet Clone()
  {
    FormatSet copy = (FormatSet) this.MemberwiseClone();
    if (this.appearance != null)
      copy.appearance = this.appearance.Clone();
    if (this.unit != null)
      copy.unit = this.unit.Clone();
    if (this.format != null)
      copy.format = this.format.Clone();
    if (this.effects != null)
      copy.effects = this.effects.Clone();
    return copy;
  }

  public DoubleValue Appearance
  {
    get => this.appearance;
    set => this.appearance = value;
  }

  public UnitValue Unit
  {
    get => this.unit;
    set => this.unit = value;
  }

  public MarkerFormat Format
  {
    get => this.format;
    set => this.format = value;
  }

  public ExtensionList Effects
  {
    get => this.effects;
    set => this.effects = value;
  }
}
