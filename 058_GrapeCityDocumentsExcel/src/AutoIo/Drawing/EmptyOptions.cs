/*
 * Declares an options type with no members, so an instance carries no data.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class EmptyOptions
  {
  }
}
