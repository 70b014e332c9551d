/*
 * The values skip 0 and include -2, so default(PrintQuality2) is no named member.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum PrintQuality2
  {
    Mixed = -2,
    Automatic = 1,
    Grayscale = 2,
    BlackAndWhite = 3,
    Watermark = 4,
  }
}
