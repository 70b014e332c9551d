/*
 * Render modes 0 to 2; Design is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum RenderMode
  {
    Design,
    PaginatedPreview = 1,
    Preview = 2,
  }
}
