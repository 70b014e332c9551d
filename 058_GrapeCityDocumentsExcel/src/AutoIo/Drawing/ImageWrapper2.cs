/*
 * Holds one ImageFormat; ShapeContainer creates this wrapper on first assignment to Image.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ImageWrapper2
{
  private ImageFormat image;

  public ImageFormat Image
  {
    get => this.image;
    set => this.image = value;
  }
}
