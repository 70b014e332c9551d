/*
 * Wraps a CrossesType value as a reference object, with implicit conversion from the enum and a
 * memberwise Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class CrossesValue
{
  private CrossesType crosses;

  public CrossesType Crosses
  {
    get => this.crosses;
    set => this.crosses = value;
  }

  public static implicit operator CrossesValue(CrossesType crosses) => new CrossesValue() { Crosses = crosses };

  public CrossesValue Clone() => (CrossesValue) this.MemberwiseClone();
}
