/*
 * Tells whether text is a custom name and evaluates text to an untyped result.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IFormulaResolver
  {
    bool IsCustomName(string text);

    object Evaluate(string text);
  }
}
