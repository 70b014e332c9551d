/*
 * Error cell that shares the BoolErr cell type with CellBool but holds a BiffCellBoolErrValues
 * code, which SpreadUtility turns into the Value text.
 */
using System;

namespace GrapeCity.SpreadBuilder.Cells
{
   internal class CellError : CellBase
   {
      private BiffCellBoolErrValues _error;

      public CellError(BiffRow parentRow, int iColumn, int iXFIndex)
         : base(parentRow, iColumn, iXFIndex)
      {
      }

      public override CellTypes CellType
      {
         get { return CellTypes.BoolErr; }
      }

      public override CellValueTypes CellValueType
      {
         get { return CellValueTypes.Error; }
      }

      public BiffCellBoolErrValues ValueError
      {
         get
         {
            return _error;
         }
         set
         {
            // The enum also carries False and True, which would turn the cell into a boolean;
            // those throw ArgumentException and leave the stored code unchanged.
            if (value == BiffCellBoolErrValues.False || value == BiffCellBoolErrValues.True)
               throw new ArgumentException("Cannot set to a bool value.");
            _error = value;
         }
      }

      public override string Value
      {
         get { return SpreadUtility.ErrorValueToString(_error); }
      }
   }
}
