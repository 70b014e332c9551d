/*
 * Keeps what an array formula needs to be put back after a cell shift. That is the region it
 * covered and, only in manual calculation mode, each cell's calculated value keyed by its address
 * before the shift. Reapply puts the formula back onto that region, moves each saved address
 * through the shift, and restores the value onto the formula found there.
 */
#region Using directives

using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;

#endregion // Using directives

namespace Infragistics.Documents.Excel
{
    internal class ShiftingArrayFormulaInfo
    {
        #region Member Vars

        private readonly Dictionary<WorksheetCellAddress, ExcelCalcValue> _calculatedValues;
        private readonly WorksheetRegion _region;

        #endregion // Member Vars

        #region Constructor
        public ShiftingArrayFormulaInfo(ArrayFormula arrayFormula)
        {
            _region = arrayFormula.CellRange;

            Workbook workbook = arrayFormula.Workbook;
            if (workbook != null && workbook.CalculationMode == CalculationMode.Manual)
            {
                this._calculatedValues = new Dictionary<WorksheetCellAddress, ExcelCalcValue>();
                foreach (WorksheetCell cell in _region)
                    this._calculatedValues.Add(cell.Address, cell.Row.GetCellCalcReference(cell.ColumnIndexInternal).Value);
            }
        }
        #endregion // Constructor

        public void Reapply(CellShiftOperation shiftOperation, ArrayFormula arrayFormula)
        {
            // This runs before the values are restored, so they land on the formulas the cells
            // hold after reapplying. A cell with no formula is skipped.
            arrayFormula.ApplyTo(this._region);

            if (this._calculatedValues != null)
            {
                foreach (var entry in this._calculatedValues)
                {
                    var address = entry.Key;
                    shiftOperation.ShiftCellAddress(ref address);

                    var row = _region.Worksheet.Rows[address.RowIndex];
                    var formula = row.GetCellCalcReference(address.ColumnIndex).Formula;
                    if (formula != null)
                        formula.CalculatedValue = entry.Value;
                }
            }
        }
    }
}
