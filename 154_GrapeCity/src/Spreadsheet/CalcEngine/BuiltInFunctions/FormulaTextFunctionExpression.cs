/*
 * Implements a function that returns the formula of a referenced cell as text starting with "=".
 * GuessReturnTypeCore decides from the argument's expression shape whether the argument yields a
 * reference, looking through intersections and defined names. EvaluateAsMultiCellsCore resolves
 * the worksheet and cell, and unparses that cell's formula in that cell's own context.
 */
using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class FormulaTextFunctionExpression : OneArgumentFunctionExpression
    {
        private const long SpilledArrayOperatorFlag = 0x400000L;

        public FormulaTextFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // A single-cell argument is allowed only when spilled arrays are enabled in the
            // context.
            return context._enableSpilledArray; // depends on SPILL operator.
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        internal override ExpressionFlags GuessReturnTypeCore()
        {
            // Reports ReferenceAllowed when the argument's form means it produces a reference, and
            // ValueAllowed when it does not. The DefinedName and intersection cases fall through
            // the switch into the defined-name check after it.
            DefinedNameExpression defExpr;
            switch (Argument._exprType)
            {
                case ExpressionTypes.FunctionSpilled:
                    Function targetFunc = (Argument as FunctionExpression).Function;
                    // A spilled function call whose flags include SpilledArrayOperatorFlag is
                    // treated as returning a reference without further inspection.
                    if (((long)targetFunc._flags & SpilledArrayOperatorFlag) != 0)
                    {
                        return ExpressionFlags.ReferenceAllowed;
                    }
                    // Otherwise the called function's own guessed return type decides: any kind of
                    // reference or multi-cell result maps to ReferenceAllowed.
                    var returnType = Argument.GuessReturnType();
                    if (returnType == ExpressionFlags.ExcelReferenceAllowed)
                    {
                        if (Argument._exprType != ExpressionTypes.FunctionSimple)
                        {
                            return ExpressionFlags.ReferenceAllowed;
                        }
                    }
                    else if (returnType == ExpressionFlags.ReferenceAllowed || returnType == ExpressionFlags.MultiCellAllowed)
                    {
                        return ExpressionFlags.ReferenceAllowed;
                    }
                    return ExpressionFlags.ValueAllowed;

                case ExpressionTypes.OperatorIntersection:
                    // For an intersection, only the right operand matters: a plain reference gives
                    // a reference, a defined name is resolved below, and anything else is a value.
                    var expr = ((BinaryOperatorExpression)Argument)._rightExpr;
                    switch (expr._exprType)
                    {
                        case ExpressionTypes.Reference:
                            return ExpressionFlags.ReferenceAllowed;

                        case ExpressionTypes.DefinedName:
                            defExpr = (DefinedNameExpression)expr;
                            break;

                        default:
                            return ExpressionFlags.ValueAllowed;
                    }
                    break;

                case ExpressionTypes.DefinedName:
                    defExpr = (DefinedNameExpression)Argument;
                    break;

                case ExpressionTypes.OperatorRange:
                case ExpressionTypes.OperatorUnion:
                case ExpressionTypes.ThreeDReference:
                case ExpressionTypes.ExternalDefinedName:
                case ExpressionTypes.Reference:
                    return ExpressionFlags.ReferenceAllowed;

                default:
                    return ExpressionFlags.ValueAllowed;
            }

            var definedName = defExpr.GetDefinedName();
            // An unknown name, or one without an expression, is treated as a value.
            if (definedName != null)
            {
                var definedNameExpr = definedName.Expression;
                // Only name expressions ranking after ArrayConstant in ExpressionTypes can give a
                // reference. Of those, a plain function call gives a value, an intersection gives
                // a reference only if its right side is a reference or name, and every other form
                // gives a reference.
                if (definedNameExpr != null && definedNameExpr._exprType > ExpressionTypes.ArrayConstant)
                {
                    switch (definedNameExpr._exprType)
                    {
                        case ExpressionTypes.OperatorIntersection:
                            Expression intersectionRightExpr = ((BinaryOperatorExpression)definedNameExpr)._rightExpr;
                            switch (intersectionRightExpr._exprType)
                            {
                                case ExpressionTypes.Reference:
                                case ExpressionTypes.DefinedName:
                                    return ExpressionFlags.ReferenceAllowed;
                            }
                            break;

                        case ExpressionTypes.FunctionSimple:
                            break;

                        default:
                            return ExpressionFlags.ReferenceAllowed;
                    }
                }
            }
            return ExpressionFlags.ValueAllowed;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            Worksheet worksheet;
            RangeReference rangeReference;
            switch (operand._valueType)
            {
                // Only the first area of a multi-area reference is used. When a reference has no
                // source of its own, the context's reference source is used, and anything that is
                // not a Worksheet leads to NotAvailable.
                case ValueType.MultiReference:
                    worksheet = (operand.ReferenceSource ?? context._contextRefSource) as Worksheet;
                    rangeReference = operand.GetAccessibleMultiReference(context, 0);
                    break;
                case ValueType.Reference:
                case ValueType.MultiCell:
                    worksheet = (operand.ReferenceSource ?? context._contextRefSource) as Worksheet;
                    rangeReference = operand.GetAccessibleReference(context);
                    break;
                case ValueType.Reference3D:
                    // A 3D reference must cover a single sheet; one spanning several sheets fails
                    // with InvalidOperation.
                    if (operand.Start3DReferenceIndex != operand.End3DReferenceIndex)
                    {
                        context.Error = CalcError.InvalidOperation;
                        return;
                    }
                    worksheet = context.GetReferenceSource(operand.Start3DReferenceIndex) as Worksheet;
                    rangeReference = operand.GetAccessibleReference3D(context, worksheet);
                    break;
                default:
                    // A non-reference argument, such as a number or text, gives #NAME?.
                    context.Error = CalcError.Name;
                    return;
            }
            if (worksheet != null)
            {
                // During array evaluation, the cell read is the range's top-left shifted by the
                // current array offsets. A range at row 2, column 3 with offsets (1, 0), for
                // example, reads row 3, column 3.
                int row = rangeReference.Row + context._arrayRowOffset;
                int col = rangeReference.Column + context._arrayColumnOffset;
                var expr = worksheet.GetExpression(row, col);
                if (expr != null)
                {
                    var book = worksheet._workbook;
                    var formula = book._formulaEngine;
                    // The engine is pointed at the target cell while unparsing, so relative
                    // references print as they appear in that cell, then the context is exited.
                    formula.EnterContext(worksheet, row, col);
                    var un = formula.Unparse(expr);
                    formula.ExitContext();
                    // Only non-empty text of up to 8192 characters is returned. Longer text, a
                    // cell without a formula, or an unresolved worksheet all give NotAvailable.
                    if (un.Length > 0 && un.Length <= 8192)
                    {
                        result.SetValue("=" + un);
                        return;
                    }
                }
            }
            context.Error = CalcError.NotAvailable;
        }
    }
}
