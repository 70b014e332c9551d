/*
 * Text script position; Baseline is 0, so it is the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum ScriptPosition
  {
    Baseline,
    Superscript = 1,
    Subscript = 2,
  }
}
