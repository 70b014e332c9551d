/*
 * Wraps a TimeUnit2 as a reference object that starts at days and converts implicitly from the
 * enum. It has no Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.ComponentModel;
#nullable disable
internal class TimeUnitValue
{
  private TimeUnit2 unit;

  public TimeUnitValue() => this.unit = TimeUnit2.days;

  /// <summary>
  /// The attribute's default agrees with the constructor's starting value of days.
  /// </summary>
  [DefaultValue(TimeUnit2.days)]
  public TimeUnit2 Unit
  {
    get => this.unit;
    set => this.unit = value;
  }

  public static implicit operator TimeUnitValue(TimeUnit2 v) => new TimeUnitValue() { Unit = v };
}
