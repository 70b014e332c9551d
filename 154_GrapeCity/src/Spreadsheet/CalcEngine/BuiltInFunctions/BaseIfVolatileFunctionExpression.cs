/*
 * Evaluates the arguments of a two- or three-argument criteria function during a rebuild, then
 * passes them to the base class's single-cell or multi-cell evaluation. With three arguments the
 * third is the data range. Its recorded precedent area is resized to the first argument's size and
 * clipped at the sheet edge.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

#region BaseIfVolatileFunctionExpression
internal abstract class BaseIfVolatileFunctionExpression : BaseIfFunctionExpression
{
    public BaseIfVolatileFunctionExpression(Function function, Expression[] args) : base(function, args)
    {
    }

    /// <summary>
    /// Evaluates the first two arguments, and the third when there are exactly three, into argCount
    /// temporary stack values, and frees them after dispatch. Each argument's error is stored into
    /// its own value instead of staying in the context.
    /// </summary>
    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
        int argCount = this.ExpressionCount;
        // In array-formula mode, implicit intersection is dropped when the function asks for that
        // or when any argument requires a single-cell reference. Single-cell evaluation is then
        // requested, and the previous flag is restored at the end.
        bool ignoreImplicitIntersection = context.IsCalculatingArrayFormula && _function.IgnoreImplicitIntersection;
        if (context.IsCalculatingArrayFormula && !ignoreImplicitIntersection)
        {
            for (int i = 0; i < argCount; i++)
            {
                ignoreImplicitIntersection |= (_arguments[i]._exprFlags & ExpressionFlags.SingleCellReferenceMask) == ExpressionFlags.RequireSingleCellReference;
            }
        }

        bool oldIsCalculatingSingleCellFormula = ignoreImplicitIntersection ? context.RequestSingleCellEvaluating() : false;
        int tempVaueIndex = context.AllocValue(argCount);
        // The caller's error is saved so that argument errors do not mix with it; it is restored
        // before dispatch.
        var savedError = context._calcError;
        context._calcError = CalcError.None;
        var dataArg = context.GetValue(tempVaueIndex);
        _arguments[0].EvaluateRebuild(context, dataArg);
        if (context._calcError != CalcError.None)
        {
            ((PrimitiveValue)dataArg).SetValue(context._calcError);
            context._calcError = CalcError.None;
        }
        // Becomes true if any evaluated argument needs single-cell evaluation, which selects
        // EvaluateAsSingleCell below.
        bool toSingleCell = this.IsRequiredSingleCell(context, _arguments[0], 0, tempVaueIndex);

        var criteria1Arg = context.GetValue(tempVaueIndex + 1);
        _arguments[1].EvaluateRebuild(context, criteria1Arg);
        if (context._calcError != CalcError.None)
        {
            ((PrimitiveValue)criteria1Arg).SetValue(context._calcError);
            context._calcError = CalcError.None;
        }
        toSingleCell |= this.IsRequiredSingleCell(context, _arguments[1], 1, tempVaueIndex);

        if (argCount == 3)
        {
            // Index of the first precedent node added while the third argument is evaluated; that
            // node is the one resized.
            int oldLength = context.PrecedentNodeLength;
            var range2Arg = context.GetValue(tempVaueIndex + 2);
            _arguments[2].EvaluateRebuild(context, range2Arg);
            if (context._calcError != CalcError.None)
            {
                ((PrimitiveValue)range2Arg).SetValue(context._calcError);
                context._calcError = CalcError.None;
            }
            toSingleCell |= this.IsRequiredSingleCell(context, _arguments[2], 2, tempVaueIndex);

            if ((((PrimitiveValue)range2Arg)._valueType == ValueType.RangeReference || ((PrimitiveValue)range2Arg)._valueType == ValueType.ReferenceArray))
            {
                if ((((PrimitiveValue)dataArg)._valueType == ValueType.RangeReference || ((PrimitiveValue)dataArg)._valueType == ValueType.ReferenceArray))
                {
                    // Modify the reference of worksheets precedent node to avoid to overflow unintended range.
                    int row = range2Arg._row;
                    int column = range2Arg._column;
                    var refSource = range2Arg.ReferenceSource ?? context._contextRefSource;
                    // Example on a 1000-row sheet with a 10-row first argument: a third argument
                    // at row 5 gives row2 = min(15, 1000) - 1 = 14, i.e. 10 rows. At row 995 it
                    // gives row2 = 999, i.e. 5 rows.
                    int row2 = Math.Min(row + dataArg.GetRowCount(context, false), refSource.RowCount) - 1;
                    int column2 = Math.Min(column + dataArg.GetColumnCount(context), refSource.ColumnCount) - 1;
                    context.PrecedentNodes[oldLength].RowCount = row2 - row + 1;
                    context.PrecedentNodes[oldLength].ColumnCount = column2 - column + 1;
                }
            }
        }

        context._calcError = savedError;
        if (toSingleCell)
        {
            this.EvaluateAsSingleCell(context, tempVaueIndex, result, true);
        }
        else
        {
            this.EvaluateAsMultiCells(context, tempVaueIndex, result, true);
        }
        context.DeallocValue(argCount);

        if (ignoreImplicitIntersection)
        {
            context._isCalculatingSingleCellFormula = oldIsCalculatingSingleCellFormula;
        }
        
    }

    /// <summary>
    /// Three arguments make index 2 the data range, which the base layout check accepts because 3 -
    /// 2 - 1 = 0. Any other count returns -1, so the first criteria range is used as data.
    /// </summary>
    protected override int GetDataRange()
    {
        if (this.ExpressionCount != 3)
            return -1;
        return 2;
    }
}
#endregion
