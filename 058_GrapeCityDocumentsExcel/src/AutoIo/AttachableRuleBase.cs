/*
 * Common base for rules that hook themselves into a SourceGenerator.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal abstract class AttachableRuleBase
  {
    public abstract void Attach(SourceGenerator generator);
  }
}
