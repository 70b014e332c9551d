/*
 * Stands in for each cell of an array formula's range and ties that cell back to the single
 * ArrayFormula that owns it. Evaluation uses the owner's tokens, and region blocking and the
 * ArrayFormula property both lead to the same owner. Only the cell at the top-left corner of the
 * owner's range reports itself as the primary owner of the value.
 */
#region Using directives

using System.Diagnostics;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

#endregion // Using directives

namespace Infragistics.Documents.Excel
{
    internal sealed class ArrayInteriorFormula : SingleTargetFormula, IRegionBlockingSingleCellComponent
    {
        #region Member Vars

        /// <summary>
        /// Clone passes this same owner to the copy rather than copying it.
        /// </summary>
        private readonly ArrayFormula _arrayFormula;

        #endregion // Member Vars

        #region Constructor

        internal ArrayInteriorFormula(ArrayFormula arrayFormula)
            : base(arrayFormula)
        {
            Debug.Assert(arrayFormula != null);
            _arrayFormula = arrayFormula;
        }

        #endregion // Constructor

        #region IRegionBlockingSingleCellComponent Members

        IRegionBlockingValue IRegionBlockingSingleCellComponent.OwningValue
        {
            get { return _arrayFormula; }
        }

        #endregion // IRegionBlockingSingleCellComponent Members

        #region Base class overrides

        internal override Formula Clone()
        {
            return new ArrayInteriorFormula(_arrayFormula);
        }

        internal override Formula FormulaOwningTokensToEvaluate
        {
            get { return _arrayFormula; }
        }

        internal override bool IsArrayInteriorFormula
        {
            get { return true; }
        }

        public override bool IsTargetThePrimaryOwnerOfValue
        {
            get
            {
                // The result is true only when the target is a single cell in the range's first
                // row and first column. A null CellRange or a target that is not a cell gives
                // false. For a range starting at row 2, column 3, only the cell at row 2, column 3
                // qualifies.
                var cellReference = this.TargetReference as CellCalcReference;
                return cellReference != null && _arrayFormula.CellRange != null
                    && cellReference.Row.Index == _arrayFormula.CellRange.FirstRow
                    && cellReference.ColumnIndex == _arrayFormula.CellRange.FirstColumnInternal;
            }
        }
        #endregion // Base class overrides

        #region Internal Properties

        public ArrayFormula ArrayFormula
        {
            get { return _arrayFormula; }
        }

        #endregion // Internal Properties
    }
}
