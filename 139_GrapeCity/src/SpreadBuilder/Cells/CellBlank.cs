/*
 * Cell with no content: both kinds report Blank, and Value stays the inherited empty string.
 */
namespace GrapeCity.SpreadBuilder.Cells
{
   internal class CellBlank : CellBase
   {
      public CellBlank(BiffRow parentRow, int iColumn, int iXFIndex)
         : base(parentRow, iColumn, iXFIndex)
      {
      }

      public override CellTypes CellType
      {
         get { return CellTypes.Blank; }
      }

      public override CellValueTypes CellValueType
      {
         get { return CellValueTypes.Blank; }
      }
   }
}
