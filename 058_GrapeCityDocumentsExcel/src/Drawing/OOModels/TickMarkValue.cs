/*
 * Wraps a TickMarkType as a reference object that starts at cross, converts implicitly from the
 * enum and clones memberwise.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.ComponentModel;
#nullable disable
internal class TickMarkValue
{
  private TickMarkType tickMark;

  /// <summary>
  /// New instances start at cross, which matches the DefaultValue attribute below.
  /// </summary>
  public TickMarkValue() => this.tickMark = TickMarkType.cross;

  [DefaultValue(TickMarkType.cross)]
  public TickMarkType TickMark
  {
    get => this.tickMark;
    set => this.tickMark = value;
  }

  public static implicit operator TickMarkValue(TickMarkType tickMark) => new TickMarkValue() { TickMark = tickMark };

  public TickMarkValue Clone() => (TickMarkValue) this.MemberwiseClone();
}
