/*
 * Stands in for each interior cell of a worksheet data table, pointing region blocking and the
 * DataTable property at the owning WorksheetDataTable. Its calculated value starts at zero. Only
 * the top-left cell of the table's InteriorCells region reports itself as the primary owner of the
 * value.
 */
using System.Diagnostics;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel
{
    internal sealed class DataTableInteriorFormula : SingleTargetFormula, IRegionBlockingSingleCellComponent
    {
        #region Member Vars

        private readonly WorksheetDataTable _dataTable;

        #endregion // Member Vars

        #region Constructor

        internal DataTableInteriorFormula(WorksheetDataTable dataTable)
            : base(dataTable)
        {
            Debug.Assert(dataTable != null);
            _dataTable = dataTable;

            // Every new instance, including each one made by Clone, starts at 0 instead of taking
            // the source's calculated value.
            this.CalculatedValue = new ExcelCalcValue(0d);
        }

        #endregion // Constructor

        #region IRegionBlockingSingleCellComponent Members

        IRegionBlockingValue IRegionBlockingSingleCellComponent.OwningValue
        {
            get { return _dataTable; }
        }

        #endregion // IRegionBlockingSingleCellComponent Members

        #region Base class overrides

        internal override Formula Clone()
        {
            return new DataTableInteriorFormula(_dataTable);
        }

        internal override bool IsDataTableInteriorFormula
        {
            get { return true; }
        }

        public override bool IsTargetThePrimaryOwnerOfValue
        {
            get
            {
                var cellReference = this.TargetReference as CellCalcReference;
                // A null InteriorCells region or a target that is not a single cell makes the
                // result false.
                WorksheetRegion region = _dataTable.InteriorCells;

                return cellReference != null && region != null
                    && cellReference.Row.Index == region.FirstRow
                    && cellReference.ColumnIndex == region.FirstColumnInternal;
            }
        }


        #endregion // Base class overrides

        #region Internal Properties

        public WorksheetDataTable DataTable
        {
            get { return _dataTable; }
        }

        #endregion // Internal Properties
    }
}
