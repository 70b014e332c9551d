/*
 * Declares an empty type with no fields, properties or methods.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Colors
{
  internal class NoneStyle
  {
  }
}
