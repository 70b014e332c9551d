/*
 * Color modes for a graphic, with Mixed as the only negative value.
 */
namespace GrapeCity.Documents.Excel
{
  public enum GraphicColorType
  {
    Mixed = -2,
    Automatic = 1,
    Grayscale = 2,
    BlackAndWhite = 3,
    Watermark = 4,
  }
}
