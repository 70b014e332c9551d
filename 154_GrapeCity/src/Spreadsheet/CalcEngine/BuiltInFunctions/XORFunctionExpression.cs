#nullable disable
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// XOR(logical1, ...): TRUE when an odd number of the arguments' values are TRUE. Arguments are
    /// read as OR reads them: direct numbers, text and blanks convert to logicals (text that does
    /// not convert is an error); in references and arrays only logicals and numbers (non-zero is
    /// TRUE) count and text and blanks are skipped; the first error is the result; with nothing
    /// that counts the result is #VALUE!.
    /// </summary>
    internal sealed class XORFunctionExpression : MultiArgumentsFunctionExpression
    {
        public XORFunctionExpression(GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            bool isCalculatingArrayFormula = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            int trueCount = 0;
            bool set = false;
            bool failed = false;
            var cell = context.AllocValue();
            Expression[] args = _arguments;
            for (int i = 0; i < args.Length && !failed; ++i)
            {
                if (rebuild)
                    args[i].EvaluateRebuild(context, result);
                else
                    args[i].EvaluateCore(context, result, allowSpilling: true);
                if (context.Error != CalcError.None)
                {
                    failed = true;
                    break;
                }
                switch (result._valueType)
                {
                    case ValueType.Error:
                        context.Error = result._error;
                        failed = true;
                        break;
                    case ValueType.Logical:
                    case ValueType.Number:
                    case ValueType.Text:
                    case ValueType.Empty:
                        if (result.GetLogical(context, true))
                            trueCount++;
                        set = true;
                        failed = context.Error != CalcError.None;
                        break;
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        failed = !CountRange(context, result._refSource ?? context._contextRefSource, result.GetAccessibleReference(context), cell, ref trueCount, ref set);
                        break;
                    case ValueType.MultiReference:
                        for (int j = 0, count = result.ReferenceCount; j < count && !failed; ++j)
                            failed = !CountRange(context, result._refSource ?? context._contextRefSource, result.GetAccessibleMultiReference(context, j), cell, ref trueCount, ref set);
                        break;
                    case ValueType.Reference3D:
                        for (int j = result.Start3DReferenceIndex, last = result.End3DReferenceIndex; j <= last && !failed; ++j)
                        {
                            var source = context.GetReferenceSource(j);
                            failed = !CountRange(context, source, result.GetAccessibleReference3D(context, source), cell, ref trueCount, ref set);
                        }
                        break;
                    case ValueType.ValuesArray:
                        {
                            var array = result.GetValuesArray();
                            var items = array.GetArrayItems();
                            for (int j = 0, count = array._rowCount * array._columnCount; j < count && !failed; ++j)
                            {
                                cell.SetValue(ref items[j]);
                                failed = !Count(context, cell, ref trueCount, ref set);
                            }
                            break;
                        }
                    default:
                        context.Error = CalcError.Value;
                        failed = true;
                        break;
                }
            }
            context.DeallocValue();
            if (!failed && context.Error == CalcError.None)
            {
                if (!set)
                    context.Error = CalcError.Value;
                else
                    result.SetValue((trueCount & 1) != 0);
            }
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = isCalculatingArrayFormula;
        }

        /// <summary>Counts the cells of range on source; false (context error set) at an error cell.</summary>
        private static bool CountRange(EvaluationContext context, IReferenceSource source, RangeReference range, Value cell, ref int trueCount, ref bool set)
        {
            for (int row = range.Row; row <= range.Row2; row++)
            {
                for (int column = range.Column; column <= range.Column2; column++)
                {
                    context.GetValue(source, row, column, cell, false);
                    if (!Count(context, cell, ref trueCount, ref set))
                        return false;
                }
            }
            return true;
        }

        /// <summary>A referenced or array value: logicals and numbers count, an error stops.</summary>
        private static bool Count(EvaluationContext context, Value value, ref int trueCount, ref bool set)
        {
            switch (value._valueType)
            {
                case ValueType.Error:
                    context.Error = value._error;
                    return false;
                case ValueType.Logical:
                    if (value._boolean)
                        trueCount++;
                    set = true;
                    break;
                case ValueType.Number:
                case ValueType.Integer:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    if (value.GetNumber(context, true) != 0)
                        trueCount++;
                    set = true;
                    break;
            }
            return true;
        }
    }
}
