/*
 * Stands in for a reference to a source that is not defined, with UndefinedReferenceSource.Error
 * as a shared unnamed instance. Reading a single cell gives the Reference error and sets it on the
 * context. Range reads and EnsureCalculated do nothing, text reads give null, and IsUndefined
 * reports true. Sizes are fixed at 1048576 rows by 16384 columns. Reference expressions built from
 * it keep pointing at this source, and structured references are rebuilt around the structured
 * object passed in.
 */
namespace GrapeCity.CalcEngine
{
    using System;

    internal sealed class UndefinedReferenceSource : IReferenceSource, IComparable
    {
        public static IReferenceSource Error;

        static UndefinedReferenceSource()
        {
            Error = new UndefinedReferenceSource(null);
        }

        public UndefinedReferenceSource(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        bool IReferenceSource.Supports3DReference => false;

        int IReferenceSource.RowCount => 1048576;
        int IReferenceSource.ColumnCount => 16384;

        bool IReferenceSource.Date1904 => false;

        public WorkbookCompatibility Compatibility => WorkbookCompatibility.Version1;

        /// <summary>
        /// Range reads leave the result as it is; nothing is written for an undefined source.
        /// </summary>
        public void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool keepEmptyValue = false)
        {
        }

        public void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] result, int index)
        {
        }

        int IReferenceSource.Get3DReferenceIndex() => -1;

        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine)
        {
            return new ReferenceSourceExpression(this);
        }

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, IPrimitiveValue result)
        {
            // Assigning to context.Error yields the error itself, so the context and the result
            // both get the Reference error.
            result.SetValue(context.Error = CalcError.Reference);
        }

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, ref CellValue result)
        {
            result.SetValue(context.Error = CalcError.Reference);
        }

        string IReferenceSource.GetText(IEvaluationContext context, int row, int column) => null;

        bool IReferenceSource.IsUndefined() => true;

        /// <summary>
        /// Instances are ordered by Name using string comparison; against any other kind of object
        /// this one always sorts after.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (obj is UndefinedReferenceSource wrs)
                return this.Name.CompareTo(wrs.Name);

            return 1;
        }

        public void EnsureCalculated(IEvaluationContext context, int row, int column, int row2, int column2)
        {
        }

        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject
            , StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2)
        {
            return new StructuredReferenceExpression(structuredObject, itemSpecifiers, columnId, columnId2);
        }

        /// <summary>
        /// Copies the item specifiers and range data from the given structured expression onto the
        /// given object. A StructuredWorksheet expression is rebuilt with the object cast to a
        /// worksheet; any other expression is treated as a structured reference.
        /// </summary>
        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, Expression expression)
        {
            if (expression._exprType == ExpressionTypes.StructuredWorksheet)
            {
                StructuredWorksheetExpression str = (StructuredWorksheetExpression)expression;
                return new StructuredWorksheetExpression((ICalcWorksheet)structuredObject, str.ItemSpecifiers, str._rangeReference);
            }
            else
            {
                StructuredReferenceExpression str = (StructuredReferenceExpression)expression;
                return new StructuredReferenceExpression(structuredObject, str.ItemSpecifiers, str.ColumnId, str.ColumnId2);
            }
        }
    }
}
