/*
 * Holds one ValueAxisFormat; ShapeContainer creates this wrapper on first assignment to Ticks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TickWrapper
{
  private ValueAxisFormat ticks;

  public ValueAxisFormat Ticks
  {
    get => this.ticks;
    set => this.ticks = value;
  }
}
