using GrapeCity.CalcEngine;
using System;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO;

#if INTERNAL_COMPILER
namespace GrapeCity.Spreadsheet.Compiler
#else
namespace GrapeCity.Spreadsheet
#endif
{
    sealed class UndefinedWorksheet : WorksheetBase, ICalcWorksheet
    {
        public UndefinedWorksheet(string name)
            : base(name, true)
        {
        }

        public override int RowCount
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public override int ColumnCount
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        void ICalcWorksheet.Inject(int cell1Row, int cell1Column, int cell2Row, int cell2Column, out InjectedValue cellValue1, out InjectedValue cellValue2)
        {
            cellValue1 = cellValue2 = null;
        }

        void ICalcWorksheet.Reject(InjectedValue cellValue1, InjectedValue cellValue2)
        {
        }

        public ICalcWorksheet ColumnHeader
        {
            get
            {
                return null;
            }
        }

        public ICalcWorksheet RowHeader
        {
            get
            {
                return null;
            }
        }

        public ICalcWorksheet ColumnFooter
        {
            get
            {
                return null;
            }
        }

        public ICalcWorksheet OwnerWorksheet
        {
            get
            {
                return null;
            }
        }

        public ICalcWorkbook Workbook
        {
            get
            {
                return null;
            }
        }

        public ICalcWorksheet AssociatedWorksheet
        {
            get
            {
                return null;
            }
        }

        public bool Visible
        {
            get
            {
                return true;
            }
        }

        public RangeReference Range
        {
            get
            {
                return RangeReference.EmptyInternal;
            }
        }

        public int HeaderRowCount
        {
            get
            {
                return 0;
            }
        }

        public int TotalsRowCount
        {
            get
            {
                return 0;
            }
        }

        public IReferenceSource ReferenceSource
        {
            get
            {
                return this;
            }
        }

        public bool Equals(IStructuredObject other)
        {
            return other == this;
        }

        public int GetColumnId(string columnName)
        {
            return -1;
        }

        public int GetColumnIndex(int id)
        {
            return -1;
        }

        public string GetColumnName(int id)
        {
            return null;
        }

        public int GetDisplayNumberFormatId(int row, int column)
        {
            return 0;
        }

        public IStructuredObject GetReplacedStructuredObj()
        {
            return this;
        }

        public bool IsExternal()
        {
            return false;
        }

        public bool IsReferredTo(ICalcWorksheet worksheet)
        {
            return worksheet == this;
        }

        public bool IsLinkedWith(ICalcWorksheet worksheet)
        {
            return worksheet == this;
        }

        public bool IsUndefined()
        {
            return true;
        }

        public void SetColumnName(int index, string columnName)
        {
        }

        protected override int Get3DReferenceIndex()
        {
            return -1;
        }

        internal override Workbook GetActualWorkbook()
        {
            return null;
        }

        internal override Names GetNames()
        {
            return null;
        }

        internal override void GetValue(SpreadEvaluationContext context, int row, int column, ref CellValue result)
        {
        }

        internal override void GetValue(SpreadEvaluationContext context, int row, int column, PrimitiveValue result, bool directValue = false)
        {
        }

        private protected override Expression GetReferenceExpression(FormulaEngine formulaEngine)
        {
            return null;
        }

        void ICalcWorksheet.GetSpilledArrayReference(EvaluationContext context, int row, int column, Value result)
        {
        }

        bool ICalcWorksheet.IsSpillable(int row, int column, int row2, int column2)
        {
            return false;
        }

        int ICalcWorksheet.LastNonEmptyRow()
        {
            return -1;
        }

        RangeReference ICalcWorksheet.TrimDataRange(EvaluationContext context, RangeReference range)
        {
            return new RangeReference(0, 0, 0, 0);
        }
    }
}
