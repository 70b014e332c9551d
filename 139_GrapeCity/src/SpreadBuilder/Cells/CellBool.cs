/*
 * Boolean cell stored under the BoolErr cell type, with Value rendering the flag as digit text.
 */
namespace GrapeCity.SpreadBuilder.Cells
{
   internal class CellBool : CellBase
   {
      private bool _bool;

      public CellBool(BiffRow parentRow, int iColumn, int iXFIndex)
         : base(parentRow, iColumn, iXFIndex)
      {
      }

      public override CellTypes CellType
      {
         get { return CellTypes.BoolErr; }
      }

      public override CellValueTypes CellValueType
      {
         get { return CellValueTypes.Boolean; }
      }

      public bool ValueBool
      {
         get { return _bool; }
         set { _bool = value; }
      }

      public override string Value
      {
         // false renders as "0" and true as "1"; a new cell starts out false.
         get { return _bool == false ? "0" : "1"; }
      }

   }
}
