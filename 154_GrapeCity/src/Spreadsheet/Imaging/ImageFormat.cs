/*
 * Image encodings known to the imaging code: BMP, PNG, or Unspecified.
 */
namespace GrapeCity.Spreadsheet.Imaging
{
    internal enum ImageFormat
    {
        Bmp,
        Png,
        Unspecified,
    }
}
