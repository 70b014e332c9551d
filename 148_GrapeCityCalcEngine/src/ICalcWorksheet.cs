using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A worksheet as seen by the engine: a reference source that is also a structured object (its
    /// whole used range) and belongs to a workbook.
    /// </summary>
    interface ICalcWorksheet : IReferenceSource, IStructuredObject
    {
        new string Name { get; }
        ICalcWorkbook Workbook { get; }
        ICalcWorksheet ColumnHeader { get; }
        ICalcWorksheet RowHeader { get; }
        ICalcWorksheet ColumnFooter { get; }
        ICalcWorksheet OwnerWorksheet { get; }
        ICalcWorksheet AssociatedWorksheet { get; }
        bool Visible { get; }

        bool IsExternal();
        bool IsReferredTo(ICalcWorksheet worksheet);
        bool IsLinkedWith(ICalcWorksheet worksheet);
        int GetDisplayNumberFormatId(int row, int column);
        int LastNonEmptyRow();
        /// <summary>
        /// Shrinks range to the part of the sheet that holds data.
        /// </summary>
        RangeReference TrimDataRange(EvaluationContext context, RangeReference range);

        /// <summary>
        /// Sets result to the spilled range anchored at the cell, or to #REF! when none is.
        /// </summary>
        void GetSpilledArrayReference(EvaluationContext context, int row, int column, Value result);
        bool IsSpillable(int row, int column, int row2, int column2);

        /// <summary>
        /// Puts two values in place of two cells while a data table is calculated; Reject takes them out.
        /// </summary>
        void Inject(int row, int column, int row2, int column2, out InjectedValue cellValue1, out InjectedValue cellValue2);
        void Reject(InjectedValue cellValue1, InjectedValue cellValue2);
    }
}
