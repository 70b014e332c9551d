/*
 * ExpressionViewCell holds one calc-engine Value for a cell of an expression view. SetValue fills
 * it from an evaluated cell value. It is read back either into a PrimitiveValue by AssignValue or
 * through the typed getters. A getter returns the stored field directly when the type matches;
 * otherwise it converts through the workbook set's shared evaluation context and then clears that
 * context's error.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    public sealed class ExpressionViewCell
    {
        Worksheet _worksheet;
        internal Value Value;

        internal ExpressionViewCell(Worksheet worksheet)
        {
            _worksheet = worksheet;
            Value = new Value();
        }

        internal void AssignValue(PrimitiveValue result)
        {
            // Empty becomes zero; any type not listed here, such as a reference or an array,
            // becomes InvalidUsageOfFunction rather than being passed on.
            switch (Value._valueType)
            {
                case ValueType.Error:
                    result.SetValue(Value._error);
                    break;
                case ValueType.Logical:
                    result.SetValue(Value._boolean);
                    break;
                case ValueType.String:
                    result.SetValue(Value._text);
                    break;
                case ValueType.Number:
                    result.SetValue(Value._number);
                    break;
                case ValueType.Empty:
                    result.SetZero();
                    break;
                default:
                    result.SetValue(CalcError.InvalidUsageOfFunction);
                    break;
            }
        }

        public CellDataType DataType
        {
            // A plain cast, so CellDataType must use the same numbering as ValueType for the
            // result to be meaningful.
            get { return (CellDataType)Value._valueType; }
        }

        public double GetNumber()
        {
            if (Value._valueType == ValueType.Number)
                return Value._number;

            // A mismatched type is converted by the stored Value itself, using the engine's one
            // shared evaluation context.
            var evaluationContext = _worksheet._workbookSet._calcEngine._evaluationContext;
            var result = Value.GetNumber(evaluationContext, true);
            // The context is shared, so a conversion error is cleared here. The caller gets only
            // the converted value, and the error does not leak into the next evaluation.
            evaluationContext.SetErrorDirect(0);
            return result;
        }

        public bool GetLogical()
        {
            if (Value._valueType == ValueType.Logical)
                return Value._boolean;

            var evaluationContext = _worksheet._workbookSet._calcEngine._evaluationContext;
            var result = Value.GetLogical(evaluationContext, true);
            evaluationContext.SetErrorDirect(0);
            return result;
        }

        public CalcError GetError()
        {
            if (Value._valueType == ValueType.Error)
                return Value._error;

            // A cell that does not hold an error reports 0 instead of converting.
            return 0;
        }

        public string GetText()
        {
            if (Value._valueType == ValueType.String)
                return Value._text;

            var evaluationContext = _worksheet._workbookSet._calcEngine._evaluationContext;
            var result = Value.GetText(evaluationContext, true);
            evaluationContext.SetErrorDirect(0);
            return result;
        }

        internal void SetValue(ref ExpressionView.EvaluatedCellValue evaluatedCellValue)
        {
            // Date and TimeSpan are stored as plain numbers, just like Number. EmptyText becomes
            // an empty string, which is distinct from Null, which resets the value to empty.
            switch (evaluatedCellValue._valueType)
            {
                case FormulaData.ValueType.Number:
                    Value.SetValue(evaluatedCellValue.Value);
                    break;
                case FormulaData.ValueType.Logical:
                    Value.SetValue(evaluatedCellValue.Boolean);
                    break;
                case FormulaData.ValueType.Error:
                    Value.SetValue(evaluatedCellValue.Error);
                    break;
                case FormulaData.ValueType.Text:
                    Value.SetValue(evaluatedCellValue.Text);
                    break;
                case FormulaData.ValueType.EmptyText:
                    Value.SetValue(string.Empty);
                    break;
                case FormulaData.ValueType.Date:
                    Value.SetValue(evaluatedCellValue.Value);
                    break;
                case FormulaData.ValueType.TimeSpan:
                    Value.SetValue(evaluatedCellValue.Value);
                    break;
                case FormulaData.ValueType.Null:
                    Value.Reset();
                    break;
                case FormulaData.ValueType.Reference:
                    // End coordinates are inclusive: Row 3 with RowCount 2 and Column 1 with
                    // ColumnCount 1 gives rows 3..4 and column 1..1.
                    Value.SetReference(
                        new RangeReference(evaluatedCellValue.Row, evaluatedCellValue.Column, evaluatedCellValue.Row + evaluatedCellValue.RowCount - 1,
                            evaluatedCellValue.Column + evaluatedCellValue.ColumnCount - 1), evaluatedCellValue.ReferenceSource);
                    break;
                default:
                    // Any evaluated type not listed above is stored as zero.
                    Value.SetZero();
                    break;
            }
        }
    }
}
