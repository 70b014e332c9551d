/*
 * Holds one MarkerFormat; ShapeContainer creates this wrapper on first assignment to Marker.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class MarkerWrapper
{
  private MarkerFormat marker;

  public MarkerFormat Marker
  {
    get => this.marker;
    set => this.marker = value;
  }
}
