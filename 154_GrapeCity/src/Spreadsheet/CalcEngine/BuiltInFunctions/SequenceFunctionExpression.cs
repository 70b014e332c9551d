/*
 * Evaluates a sequence function, SEQUENCE(rows, columns, start, step), into an array whose items
 * start at start and grow by step. Both public entry points share one private routine, with a flag
 * choosing EvaluateRebuild or EvaluateCore for each argument. Arguments that are missing or
 * evaluate to empty default to 1.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class SequenceFunctionExpression : MultiArgumentsFunctionExpression
    {
        public SequenceFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override void EvaluateRebuild(
            EvaluationContext context, Value result)
        {
            EvaluateCore(context, result, true, true);
        }
        
        internal override void EvaluateCore(EvaluationContext context,
            Value result, bool allowSpilling)
        {
            EvaluateCore(context, result, false, allowSpilling);
        }

        /// <summary>
        /// The result Value is reused as scratch space for each argument in turn, so each number
        /// must be read before the next argument is evaluated into it.
        /// </summary>
        private void EvaluateCore(EvaluationContext context,
            Value result, bool rebuild, bool allowSpilling)
        {
            Expression[] args = _arguments;
            int argCount = args.Length;
            // Combines the flags of the first two arguments only, the rows and columns. A
            // dynamic-array reference in either one yields a #REF error. Without rebuild this is
            // checked before any evaluation; in rebuild mode it is checked only after all
            // arguments are evaluated.
            ExpressionFlags flags = argCount == 0 ? 0 :
                args[0]._exprFlags | (argCount > 1 ? args[1]._exprFlags : 0);
            if (!rebuild && (flags & ExpressionFlags.IsDynamicArrayReference) != 0)
            {
                context.Error = CalcError.Reference;
                return;
            }
            if (rebuild)
            {
                args[0].EvaluateRebuild(context, result);
            }
            else
            {
                args[0].EvaluateCore(context, result, true);
            }
            int rows =
                result._valueType == ValueType.Empty ? 
                    1 : context.CastToInt(result.GetNumber(context));

            int columns = 1;
            double start = 1;
            double step = 1;
            if (argCount > 1)
            {
                if (rebuild)
                {
                    args[1].EvaluateRebuild(context, result);
                }
                else
                {
                    args[1].EvaluateCore(context, result, true);
                }
                if (result._valueType != ValueType.Empty)
                {
                    columns = context.CastToInt(result.GetNumber(context));
                }
                if (argCount > 2)
                {
                    if (rebuild)
                    {
                        args[2].EvaluateRebuild(context, result);
                    }
                    else
                    {
                        args[2].EvaluateCore(context, result, true);
                    }
                    start = 
                        result._valueType == ValueType.Empty ? 
                            1 : result.GetNumber(context);

                    if (argCount > 3)
                    {
                        if (rebuild)
                        {
                            args[3].EvaluateRebuild(context, result);
                        }
                        else
                        {
                            args[3].EvaluateCore(context, result, true);
                        }
                        step =
                            result._valueType == ValueType.Empty ?
                                1 : result.GetNumber(context);
                    }
                }
            }
            if (rebuild && (flags & ExpressionFlags.IsDynamicArrayReference) != 0)
            {
                context.Error = CalcError.Reference;
                return;
            }
            // Zero rows or zero columns yields a #CALC error; a negative count yields a #VALUE
            // error. Zero is tested first, so 0 rows with -1 columns gives #CALC.
            if (rows == 0 || columns == 0)
            {
                context.Error = CalcError.Calc;
                return;
            }
            if (rows < 0 || columns < 0)
            {
                context.Error = CalcError.Value;
                return;
            }

            // Fills items in array order by repeated addition. Example: 2 rows, 3 columns, start
            // 10, step 5 gives 10, 15, 20, 25, 30, 35.
            ArrayConstants array = result.CreateValuesArray(rows, columns);
            CellValue[] arrItems = array.GetArrayItems();
            for (int i = 0; i < arrItems.Length; i++)
            {
                arrItems[i].SetValue(start);
                start += step;
            }
            result.SetValue(array);
        }
    }
}
