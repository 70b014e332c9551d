/*
 * IsFormulaFunctionExpression answers, cell by cell, whether a referenced cell holds a formula
 * expression on its worksheet. Its overrides keep the argument as a reference instead of reducing
 * it to a single value. GuessReturnTypeCore reports whether the argument can yield a reference.
 * EvaluateAsMultiCellsCore resolves the operand to a worksheet and a range, moves into that range
 * by the current array offsets, and asks the worksheet for the expression at that cell. When the
 * operand is not a usable reference, the result becomes an error on the evaluation context rather
 * than a boolean.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class IsFormulaFunctionExpression : OneArgumentFunctionExpression
    {
        public IsFormulaFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Whether the argument may be taken as one cell depends only on the context's
        /// spilled-array switch, not on the argument index.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return context._enableSpilledArray;
        }

        /// <summary>
        /// Neither wrapping by a single-value function nor implicit intersection is applied to the
        /// argument, so a multi-cell reference reaches EvaluateAsMultiCellsCore intact.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Inspects the argument's expression kind and returns ReferenceType3D whenever it can
        /// produce a reference; every path that only breaks out of the switch ends with None.
        /// </summary>
        internal override ExpressionFlags GuessReturnTypeCore()
        {
            switch (Argument._exprType)
            {
                case ExpressionTypes.Function:
                    var function = (FunctionExpression)Argument;
                    // A called function whose own flags mark it as returning a reference settles
                    // the answer without guessing that function's return type.
                    if ((function.Function._flags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Reference)
                        return ExpressionFlags.ReferenceType3D;

                    // Otherwise the function's guessed return type is checked: a reference, 3D
                    // reference or array guess is also treated as a reference result.
                    var retType = Argument.GuessReturnType();
                    if (retType == ExpressionFlags.ReferenceType || retType == ExpressionFlags.ReferenceType3D || retType == ExpressionFlags.ArrayType)
                    {
                        if (Argument._exprType != ExpressionTypes.Range)
                            return ExpressionFlags.ReferenceType3D;
                    }
                    break; // No result

                case ExpressionTypes.Operator:
                    var binaryExpr = (BinaryOperatorExpression)Argument;
                    // For an operator argument only the right operand is examined; a spill
                    // reference there, or a defined name whose expression resolves to a
                    // reference-like form, counts as a reference.
                    switch (binaryExpr._rightExpr._exprType)
                    {
                        case ExpressionTypes.SpillReference:
                            return ExpressionFlags.ReferenceType3D;

                        case ExpressionTypes.DefinedName:
                            var rightDefinedName = (DefinedNameExpression)binaryExpr._rightExpr;
                            // A defined name that cannot be found, or that has no expression,
                            // falls through to None.
                            var definedName = rightDefinedName.GetDefinedName();
                            if (definedName != null)
                            {
                                var name = definedName.Expression;
                                if (name != null)
                                {
                                    switch (name._exprType)
                                    {
                                        // A name whose expression is itself an operator counts as
                                        // a reference only when that operator's right side is a
                                        // spill reference or another defined name.
                                        case ExpressionTypes.Operator:
                                            var op = (BinaryOperatorExpression)name;
                                            switch (op._rightExpr._exprType)
                                            {
                                                case ExpressionTypes.SpillReference:
                                                    return ExpressionFlags.ReferenceType3D;

                                                case ExpressionTypes.DefinedName:
                                                    return ExpressionFlags.ReferenceType3D;
                                            }
                                            break;

                                        // A name bound to a plain range yields no guess, which
                                        // matches the treatment of a bare Range argument further
                                        // down.
                                        case ExpressionTypes.Range:
                                            break; // No result

                                        case ExpressionTypes.SpillReference:
                                            return ExpressionFlags.ReferenceType3D;

                                        // Any other name expression whose kind comes after Missing
                                        // in the ExpressionTypes ordering is reported as a
                                        // reference.
                                        default:
                                            if (name._exprType > ExpressionTypes.Missing)
                                                return ExpressionFlags.ReferenceType3D;
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                    break;

                // A defined name used directly as the argument goes through the same checks as the
                // defined name on an operator's right side.
                case ExpressionTypes.DefinedName:
                    var definedNameOfRange = (DefinedNameExpression)Argument;
                    var definedNameOfRange_ = definedNameOfRange.GetDefinedName();
                    if (definedNameOfRange_ != null)
                    {
                        var name = definedNameOfRange_.Expression;
                        if (name != null)
                        {
                            switch (name._exprType)
                            {
                                case ExpressionTypes.Operator:
                                    var op = (BinaryOperatorExpression)name;
                                    switch (op._rightExpr._exprType)
                                    {
                                        case ExpressionTypes.SpillReference:
                                            return ExpressionFlags.ReferenceType3D;

                                        case ExpressionTypes.DefinedName:
                                            return ExpressionFlags.ReferenceType3D;
                                    }
                                    break;

                                case ExpressionTypes.Range:
                                    break; // No result

                                case ExpressionTypes.SpillReference:
                                    return ExpressionFlags.ReferenceType3D;

                                default:
                                    if (name._exprType > ExpressionTypes.Missing)
                                        return ExpressionFlags.ReferenceType3D;
                                    break;
                            }
                        }
                    }
                    break;

                case ExpressionTypes.Range:
                    break; // No result

                // Cell, external, 3D, constant and spill-reference arguments are all reported as
                // reference results.
                case ExpressionTypes.CellReference:
                case ExpressionTypes.ExternalReference:
                case ExpressionTypes.Reference3D:
                case ExpressionTypes.Constant:
                case ExpressionTypes.SpillReference:
                    return ExpressionFlags.ReferenceType3D;
            }

            return ExpressionFlags.None;
        }

        /// <summary>
        /// Computes one cell of the result; the operand must resolve to a single sheet and range
        /// before a cell can be picked from it.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var primitive = (PrimitiveValue)operand;
            Worksheet? worksheet;
            RangeReference reference;
            switch (primitive._valueType)
            {
                case ValueType.MultiReference:
                    // The operand's own reference source wins, and the context's source is used
                    // only when the operand has none; a source that is not a Worksheet leaves
                    // worksheet null, which is caught below.
                    worksheet = (operand.ReferenceSource ?? context._contextRefSource) as Worksheet;
                    // Only the first range (index 0) of a multi-area reference is used.
                    reference = operand.GetAccessibleMultiReference(context, 0);
                    break;

                case ValueType.Reference:
                case ValueType.ReferenceCore:
                    reference = operand.GetAccessibleReference(context);
                    worksheet = (operand.ReferenceSource ?? context._contextRefSource) as Worksheet;
                    break;

                // A 3D reference is accepted only when its start and end sheet indexes are equal,
                // for example a single sheet given in 3D form; a span across two or more sheets
                // gives #VALUE!.
                case ValueType.Reference3DMulti:
                    if (operand.Start3DReferenceIndex != operand.End3DReferenceIndex)
                    {
                        context.Error = CalcError.ValueError;
                        return;
                    }
                    else
                    {
                        worksheet = context.GetReferenceSource(operand.Start3DReferenceIndex) as Worksheet;
                        reference = operand.GetAccessibleReference3D(context, worksheet!);
                    }
                    break;

                // An error operand is passed through unchanged as the context error.
                case ValueType.Error:
                    context.Error = primitive._error;
                    return;

                // Numbers, text and any other non-reference values give #VALUE!.
                default:
                    context.Error = CalcError.ValueError;
                    return;
            }

            // The array offsets pick which cell of the range this result cell maps to; for a range
            // with rows 2 to 4 and a row offset of 1, rowIndex is 3.
            var rowIndex = reference.Row + context._arrayRowOffset;
            var colIndex = reference.Column + context._arrayColumnOffset;
            // An offset that runs past the range's last row or column, such as an offset of 3 on a
            // three-row range, gives #N/A, as does a missing worksheet.
            if (rowIndex > reference.Row2 || colIndex > reference.Column2 || worksheet == null)
            {
                context.Error = CalcError.NotApplicable;
                return;
            }

            // The result is true when the worksheet returns any expression for the cell and false
            // when it returns null.
            result.SetValue(worksheet.GetExpression(rowIndex, colIndex) != null);
        }
    }
}
