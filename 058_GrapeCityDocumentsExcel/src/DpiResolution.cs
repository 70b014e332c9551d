/*
 * Resolution steps valued 0 to 7 by position; Dpi96 is 1, not 96.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum DpiResolution
  {
    Dpi72,
    Dpi96,
    Dpi144,
    Dpi200,
    Dpi300,
    Dpi600,
    Dpi1200,
    Dpi2400,
  }
}
