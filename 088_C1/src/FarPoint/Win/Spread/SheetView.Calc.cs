using System.Collections.Generic;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The sheet hosts the formula engine (148): the engine reads the sheet's cells through
    /// <see cref="IReferenceSource"/>, and a formula cell's value is calculated whenever it is read,
    /// so it follows the cells it refers to.
    /// </summary>
    public partial class SheetView : IReferenceSource
    {
        private FormulaEngine engine;
        private readonly HashSet<long> calculating = new HashSet<long>();
        private bool circular;

        private bool TryParse(string formula, int row, int column, out Expression expression)
        {
            if (engine == null)
            {
                engine = new FormulaEngine();
                var functions = new FunctionResolver();
                functions.AddFunction(new SumFunction());
                functions.AddAutoLoadFunctions();
                engine.AddResolver(functions);
            }
            engine.EnterContext(this, row, column);
            return engine.Parse(formula, out expression);
        }

        /// <summary>The formula's value, a <see cref="CalcError"/> when it fails; cells whose formulas refer back to themselves read as 0.</summary>
        private object Calculate(int row, int column, string formula)
        {
            long key = Key(row, column);
            if (!calculating.Add(key))
            {
                circular = true;
                return 0d;
            }
            try
            {
                // a formula whose references left a smaller sheet no longer parses
                if (!TryParse(formula, row, column, out Expression expression))
                    return CalcError.Reference;
                var context = new EvaluationContext(null, null);
                context.EnterContext(this, row, column);
                var result = new Value();
                expression.EvaluateCore(context, result);
                if (result._valueType >= ValueType.ValuesArray)
                    result.ReadValueFromNonPrimitive(context);
                return circular ? 0d : context.Error != CalcError.None ? context.Error : result.GetValue();
            }
            finally
            {
                calculating.Remove(key);
                circular &= calculating.Count > 0;
            }
        }

        private object ReadCell(int row, int column) => row < rowCount && column < columnCount ? GetValue(row, column) : null;

        string IReferenceSource.Name => SheetName;
        bool IReferenceSource.Supports3DReference => false;
        bool IReferenceSource.Date1904 => false;
        WorkbookCompatibility IReferenceSource.Compatibility => WorkbookCompatibility.Version1;
        bool IReferenceSource.IsUndefined() => false;
        int IReferenceSource.Get3DReferenceIndex() => -1;
        int System.IComparable.CompareTo(object obj) => ReferenceEquals(obj, this) ? 0 : 1;

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, IPrimitiveValue result) => result.SetValue(ReadCell(row, column));

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, ref CellValue result) => result.SetValue(ReadCell(row, column));

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool keepEmptyValue)
        {
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    result[r - row, c - column].SetValue(ReadCell(r, c));
        }

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] result, int index)
        {
            for (int r = row; r <= row2; r++)
                for (int c = column; c <= column2; c++)
                    result[index++].SetValue(ReadCell(r, c));
        }

        string IReferenceSource.GetText(IEvaluationContext context, int row, int column) => row < rowCount && column < columnCount ? GetText(row, column) : null;

        // formula cells are calculated as they are read
        void IReferenceSource.EnsureCalculated(IEvaluationContext context, int row, int column, int row2, int column2) { }

        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine) => null;
        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2) => null;
        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, Expression expression) => null;

        /// <summary>
        /// SUM for the sheet's formulas (the engine's own SUM reads the spreadsheet layer's
        /// worksheets only): numbers given directly, and the numbers of ranges, where text, logical
        /// and empty cells are skipped; the first error is the result.
        /// </summary>
        private sealed class SumFunction : Function
        {
            public SumFunction() : base("SUM", 1, 255, FunctionAttributes.Number)
            {
            }

            protected internal override bool IsArrayParameter(int argIndex) => true;

            protected internal override void Evaluate(IArguments arguments, IValue result)
            {
                IEvaluationContext context = arguments.EvaluationContext;
                double sum = 0;
                for (int i = 0; i < arguments.Count; i++)
                {
                    IValue argument = arguments[i];
                    if (argument.ValueType < ValueType.ValuesArray)
                    {
                        sum += argument.GetNumber(context);
                        if (context.Error != CalcError.None)
                            return;
                        continue;
                    }
                    IValuesArray values = argument.GetValuesArray();
                    if (values == null)
                    {
                        RangeReference range = argument.GetReference(context);
                        values = argument.CreateValuesArray(range.Row2 - range.Row + 1, range.Column2 - range.Column + 1);
                        argument.GetReferenceSource(context).GetValue(context, range.Row, range.Column, range.Row2, range.Column2, values);
                    }
                    for (int r = 0; r < values.RowCount; r++)
                        for (int c = 0; c < values.ColumnCount; c++)
                        {
                            IPrimitiveValue value = values[r, c];
                            if (value.ValueType == PrimitiveValueType.Error)
                            {
                                result.SetValue(value.GetError(context));
                                return;
                            }
                            if (value.ValueType == PrimitiveValueType.Number)
                                sum += value.GetNumber(context);
                        }
                }
                result.SetValue(context, sum);
            }
        }
    }
}
