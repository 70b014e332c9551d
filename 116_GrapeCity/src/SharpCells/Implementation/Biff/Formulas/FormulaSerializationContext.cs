/*
 * Carries per-formula state shared by token serializers during one pass. LastPostDataPosition
 * tracks where the next post-data block starts.
 */
using System.Collections;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class FormulaSerializationContext
  {
    public Stack SpaceTokensStack = new Stack();
    public long LastPostDataPosition;
    public long Start;
    public int FormulaSize;
    public WorkbookData Workbook;
  }
}
