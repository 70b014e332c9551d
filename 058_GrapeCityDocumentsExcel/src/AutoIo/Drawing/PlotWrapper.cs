/*
 * Holds one PlotFormat; ShapeContainer creates this wrapper on first assignment to Plot.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class PlotWrapper
{
  private PlotFormat plot;

  public PlotFormat Plot
  {
    get => this.plot;
    set => this.plot = value;
  }
}
