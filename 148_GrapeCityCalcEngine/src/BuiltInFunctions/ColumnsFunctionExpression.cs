/*
 * Implements COLUMNS: evaluates the argument in single-cell mode and returns its width, 1 for any
 * scalar, or an error. The single-cell flag returned by RequestSingleCellEvaluating is restored at
 * the end. No path returns early, so callers always get their own mode back.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ColumnsFunctionExpression : OneArgumentFunctionExpression
    {
        public ColumnsFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // We cannot convert "{=COLUMNS(<Non-Reference>)}" to "{=SINGLE(COLUMNS(<Non-Reference>))}".
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            // "COLUMNS(<Non-Reference>)" causes Implicit Intersection, but the result may be acceptable for "<Array>
            // INTERSECTION <Non-Reference>" when "<Array> INTERSECTION <Non-Reference>" is calculating.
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
            var savedIsCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            if (rebuild)
            {
                // During rebuild, the precedents the argument adds are marked as affecting no
                // data, since only the reference's shape is read and its cells are not.
                var savedPrecedenLength = context.PrecedentNodeLength;
                Argument.EvaluateRebuild(context, result);
                context.MarkPrecedentsAsAffectNoData(savedPrecedenLength);
            }
            else
            {
                Argument.EvaluateCore(context, result, true);
            }
            if (context.Error == CalcError.None)
            {
                // References and values arrays give their column count, and logical, text, number,
                // date and time values give 1. An error value is raised, multi-area and 3D
                // references give #REF!, and anything else gives #VALUE!.
                switch (result._valueType)
                {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    result.SetValue(result.GetColumnCount(context));
                    break;
                case ValueType.ValuesArray:
                    result.SetValue(result.GetValuesArray()._columnCount);
                    break;
                case ValueType.Logical:
                case ValueType.Text:
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    result.SetValue(1);
                    break;
                case ValueType.Error:
                    context.Error = result._error;
                    break;
                case ValueType.MultiReference:
                case ValueType.Reference3D:
                    context.Error = CalcError.Reference;
                    break;
                default:
                    context.Error = CalcError.Value;
                    break;
                }
            }
            context._isCalculatingSingleCellFormula = savedIsCalculatingSingleCellFormula;
        }
#endregion
    }
}
