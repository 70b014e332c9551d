/*
 * An empty class with no members; TextFormat2 keeps a reference to one as Defaults.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class TextDefaults
  {
  }
}
