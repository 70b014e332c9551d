/*
 * Static helpers that inspect and build calc-engine formula expression trees. Most members test
 * one node's _exprType or a bit of its _exprFlags, and several also hand back operands through out
 * parameters (parentheses, unary, binary, cell, range, name and source forms). The recursive
 * walkers ContainsUnsupportedExpression, IsSubtotal, ExprHasExternName and IsSingReference descend
 * child nodes through GetExpression or these unwrapping helpers, and IsSubtotal keeps a per-thread
 * set of defined names shared across its own recursive calls. The building side makes SUBTOTAL
 * aggregation expressions from lists of row indexes, and UnparseFormula turns an expression back
 * into text inside an engine context that must be entered before Unparse and exited after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    internal partial class ExpressionUtils
    {
        /// <summary>
        /// Reads bit 128 of this node's _exprFlags only; no child node is visited.
        /// </summary>
        public static bool IsFormulaHasCustomNameReference(GrapeCity.CalcEngine.Expression expr)
        {
            return ((long)expr._exprFlags & 128L) != 0L;
        }

        public static bool IsArrayFormulaExpression(GrapeCity.CalcEngine.Expression expression)
        {
            // Both Array and ArrayRowNumber count, while ConstantArray does not.
            return expression._exprType == GrapeCity.CalcEngine.ExpressionTypes.Array || expression._exprType == GrapeCity.CalcEngine.ExpressionTypes.ArrayRowNumber;
        }

        public static bool ContainsReferenceSourceExpression(GrapeCity.CalcEngine.Expression expression)
        {
            // Reads bit 1024 of this node's own _exprFlags, without walking children.
            return ((long)expression._exprFlags & 1024L) != 0L;
        }

        /// <summary>
        /// Returns true when the tree holds a node this walk rejects. Literals, cell references and
        /// cell relations pass; unions, intersections, lists, all array kinds, structured
        /// references and tables fail outright; a reference source passes only with a non-null
        /// ConstantValue; range and source operators follow operand rules; any other node passes
        /// only when every child passes.
        /// </summary>
        public static bool ContainsUnsupportedExpression(GrapeCity.CalcEngine.Expression expression)
        {
            GrapeCity.CalcEngine.ExpressionTypes exprType = expression._exprType;
            switch (exprType)
            {
                case GrapeCity.CalcEngine.ExpressionTypes.RangeOperator:
                    {
                        var rangeOperatorExpression = expression as RangeOperatorExpression;

                        // The left operand decides first. Two cell references joined by the range
                        // operator hit CellReference then CellReference and give false; a range
                        // operator whose left operand is itself a range operator gives true at
                        // once.
                        switch (rangeOperatorExpression._leftExpr._exprType)
                        {
                            case GrapeCity.CalcEngine.ExpressionTypes.RangeOperator:

                                return true;
                            case GrapeCity.CalcEngine.ExpressionTypes.CellReference:

                                // With a cell on the left only the right side matters: a range
                                // operator rejects, a cell accepts, anything else is checked
                                // recursively. The left cell is not recursed into because cells
                                // always pass.
                                switch (rangeOperatorExpression._rightExpr._exprType)
                                {
                                    case GrapeCity.CalcEngine.ExpressionTypes.RangeOperator:

                                        return true;
                                    case GrapeCity.CalcEngine.ExpressionTypes.CellReference:

                                        return false;
                                    default:

                                        return ContainsUnsupportedExpression(rangeOperatorExpression._rightExpr);
                                }

                            case GrapeCity.CalcEngine.ExpressionTypes.SourceConstantOperator:

                                // A source operator on both sides is rejected; with any other
                                // right operand the switch breaks and the left source operator is
                                // checked by the recursive call below.
                                if (rangeOperatorExpression._rightExpr._exprType == GrapeCity.CalcEngine.ExpressionTypes.SourceConstantOperator)
                                {
                                    return true;
                                }
                                break;
                        }

                        // Reached for every other left operand kind; the left subtree is checked
                        // first, then the right side gets the same three-way rule used in the cell
                        // case.
                        if (ContainsUnsupportedExpression(rangeOperatorExpression._leftExpr))
                        {
                            return true;
                        }

                        switch (rangeOperatorExpression._rightExpr._exprType)
                        {
                            case GrapeCity.CalcEngine.ExpressionTypes.RangeOperator:

                                return true;
                            case GrapeCity.CalcEngine.ExpressionTypes.CellReference:

                                return false;
                            default:

                                return ContainsUnsupportedExpression(rangeOperatorExpression._rightExpr);
                        }
                    }
                case GrapeCity.CalcEngine.ExpressionTypes.SourceConstantOperator:

                    // Child 0 is checked recursively, then child 1 is rejected when it is a cell
                    // relation, even though a bare cell relation passes elsewhere, and otherwise
                    // checked recursively.
                    return ContainsUnsupportedExpression(expression.GetExpression(0)) || expression.GetExpression(1)._exprType == GrapeCity.CalcEngine.ExpressionTypes.CellRelation || ContainsUnsupportedExpression(expression.GetExpression(1));
                case GrapeCity.CalcEngine.ExpressionTypes.Empty:

                case GrapeCity.CalcEngine.ExpressionTypes.Bool:

                case GrapeCity.CalcEngine.ExpressionTypes.Error:

                case GrapeCity.CalcEngine.ExpressionTypes.Integer:

                case GrapeCity.CalcEngine.ExpressionTypes.String:

                case GrapeCity.CalcEngine.ExpressionTypes.Double:

                case GrapeCity.CalcEngine.ExpressionTypes.CellReference:

                case GrapeCity.CalcEngine.ExpressionTypes.CellRelation:

                    return false;
                case GrapeCity.CalcEngine.ExpressionTypes.ReferenceSource:

                    // A reference source with a null ConstantValue makes the whole tree
                    // unsupported.
                    return ((ReferenceSourceExpression)expression).ConstantValue == null;
                case GrapeCity.CalcEngine.ExpressionTypes.UnionOperator:

                case GrapeCity.CalcEngine.ExpressionTypes.IntersectOperator:

                case GrapeCity.CalcEngine.ExpressionTypes.List:

                case GrapeCity.CalcEngine.ExpressionTypes.ConstantArray:

                case GrapeCity.CalcEngine.ExpressionTypes.Array:

                case GrapeCity.CalcEngine.ExpressionTypes.ArrayRowNumber:

                case GrapeCity.CalcEngine.ExpressionTypes.StructuredReference:

                case GrapeCity.CalcEngine.ExpressionTypes.Table:

                    return true;
                default:

                    // Each child is checked in order and the first rejection ends the walk; a node
                    // with zero children passes.
                    for (int i = 0, o = expression.ExpressionCount; i < o; ++i)
                    {
                        if (ContainsUnsupportedExpression(expression.GetExpression(i)))
                        {
                            return true;
                        }
                    }

                    return false;
            }
        }

        /// <summary>
        /// Returns the node's constant value cast to the CellReference type that resolves in this
        /// namespace.
        /// </summary>
        public static CellReference GetCellReferenceFromCellExpression(ConstantExpression<GrapeCity.CalcEngine.CellReference> expr)
        {
            return (CellReference)expr.ConstantValue;
        }

        /// <summary>
        /// Marked ThreadStatic, so each thread has its own set, starting null and created on first
        /// use by IsSubtotal. It holds only the names on the current recursion path, because each
        /// is removed in a finally, so it is empty again once a top-level call returns.
        /// </summary>
        [ThreadStatic]
        private static HashSet<object> _subtotalVisitedNames;

        /// <summary>
        /// True when SUBTOTAL appears anywhere reachable from the expression. The walk unwraps
        /// parentheses, unary and binary operators and function arguments, and it follows a defined
        /// name into the formula it stands for. A defined name already being followed is not
        /// followed again, so a name whose formula refers back to itself ends the walk there.
        /// </summary>
        public static bool IsSubtotal(GrapeCity.CalcEngine.Expression expr)
        {
            var result = false;

            GrapeCity.CalcEngine.Expression innerExpr;
            // Any depth of nesting is peeled before the type tests, so ((SUBTOTAL(9,A1))) is still
            // found.
            while (IsParenthesesExpression(expr, out innerExpr))
            {
                expr = innerExpr;
            }

            if(IsUnaryExpression(expr, out innerExpr))
            {
                result = IsSubtotal(innerExpr);
            }
            else if(IsBinaryOperatorExpression(expr, out GrapeCity.CalcEngine.Expression leftExp, out GrapeCity.CalcEngine.Expression rightExp))
            {
                result = IsSubtotal(leftExp) || IsSubtotal(rightExp);
            }
            else if (expr is FunctionExpression funExp)
            {
                result = funExp.Function._functionId == BuiltinFunction.Subtotal;
                // The condition stops the loop once result is true, and the increment clause ORs
                // in each argument before advancing. For SUM(1,SUBTOTAL(9,A1:A3)) the SUM node is
                // not SUBTOTAL, argument 0 gives false, argument 1 gives true, and the loop ends.
                for (int i = 0; !result && i  < funExp.ExpressionCount; result |= IsSubtotal(funExp.GetExpression(i)), i++);
            }
            else if(expr is DefinedNameExpression definedExpr)
            {
                var definedName = definedExpr.GetDefinedName();
                var visited = _subtotalVisitedNames ?? (_subtotalVisitedNames = new HashSet<object>());
                // Add returns false when the name is already on the current path, and result then
                // stays false.
                if (visited.Add(definedName))
                {
                    try
                    {
                        innerExpr = definedName.Expression;
                        result = IsSubtotal(innerExpr);
                    }
                    finally
                    {
                        // Removing in finally lets the same name be followed again from a sibling
                        // branch, so NAME1+NAME1 walks the name twice, and keeps the set from
                        // holding names after an exception.
                        visited.Remove(definedName);
                    }
                }
            }
            
            // Any other node kind, such as a literal or a cell reference, gives false.
            return result;
        }

        /// <summary>
        /// Peels one layer only; on a miss arg is null.
        /// </summary>
        public static bool IsParenthesesExpression(GrapeCity.CalcEngine.Expression expr, out GrapeCity.CalcEngine.Expression arg)
        {
            if (expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.Parentheses)
            {
                var parenExpr = expr as ParenthesesExpression;
                arg = parenExpr._expr;

                return true;
            }

            arg = null;
            return false;
        }

        public static bool ContainDefineName(GrapeCity.CalcEngine.Expression expr)
        {
            // Delegates to the engine's own ContainsDefinedName on the node.
            return expr.ContainsDefinedName();
        }

        public static bool IsMissingExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.MissingArgument;
        }

        public static bool IsConstantArrayExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.ConstantArray;
        }

        public static bool IsErrorExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.Error;
        }

        public static bool IsStringExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.String;
        }

        public static bool IsDoubleExpression(GrapeCity.CalcEngine.Expression expr)
        {
            // Integer nodes also count here, so any numeric literal matches; IsIntegerExpression
            // below accepts only Integer.
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.Double || expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.Integer;
        }

        public static bool IsIntegerExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.Integer;
        }

        public static bool IsBoolExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.Bool;
        }

        public static bool IsUnaryExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr is UnaryOperatorExpression;
        }

        /// <summary>
        /// Matched by class, not by _exprType, so every subclass of UnaryOperatorExpression counts;
        /// operExpr is null on a miss.
        /// </summary>
        public static bool IsUnaryExpression(GrapeCity.CalcEngine.Expression expr, out GrapeCity.CalcEngine.Expression operExpr)
        {
            operExpr = null;
            if (IsUnaryExpression(expr))
            {
                operExpr = (expr as UnaryOperatorExpression).Expression;
                return true;
            }

            return false;
        }

        public static bool IsBinaryOperatorExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr is BinaryOperatorExpression;
        }

        /// <summary>
        /// Matched by class, so every subclass of BinaryOperatorExpression counts; both outputs are
        /// null on a miss.
        /// </summary>
        public static bool IsBinaryOperatorExpression(GrapeCity.CalcEngine.Expression expr, out GrapeCity.CalcEngine.Expression leftExpr, out GrapeCity.CalcEngine.Expression rightExpr)
        {
            leftExpr = rightExpr = null;
            if (IsBinaryOperatorExpression(expr))
            {
                BinaryOperatorExpression bExpr = expr as BinaryOperatorExpression;
                leftExpr = bExpr.LeftExpression;
                rightExpr = bExpr.RightExpression;
                return true;
            }

            return false;
        }

        public static bool ContainStructureReferenceExpression(GrapeCity.CalcEngine.Expression expr)
        {
            // Reads bit 4096 of this node's own _exprFlags.
            return ((long)expr._exprFlags & 4096L) != 0L;
        }

        public static bool IsStructureReferenceExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.StructuredReference;
        }

        public static bool IsUnionOrIntersect(GrapeCity.CalcEngine.Expression expr)
        {
            GrapeCity.CalcEngine.ExpressionTypes exprType = expr._exprType;
            if (exprType == GrapeCity.CalcEngine.ExpressionTypes.UnionOperator || exprType == GrapeCity.CalcEngine.ExpressionTypes.IntersectOperator)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// On a miss cellReference is CellReference.EmptyInternal rather than a default value.
        /// </summary>
        public static bool IsCellExpression(GrapeCity.CalcEngine.Expression expr, out GrapeCity.CalcEngine.CellReference cellReference)
        {
            cellReference = GrapeCity.CalcEngine.CellReference.EmptyInternal;

            if (expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.CellReference)
            {
                cellReference = (expr as CellReferenceExpression).ConstantValue;
                return true;
            }

            return false;
        }

        /// <summary>Whether the node is a range reference; the range on a hit, the empty range on a miss.</summary>
        private static bool IsRangeConstantOperatorExpression(GrapeCity.CalcEngine.Expression expr, out RangeReference rangeReference)
        {
            rangeReference = RangeReference.EmptyInternal;
            if (expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.RangeReference)
            {
                rangeReference = (expr as RangeReferenceExpression).ConstantValue;
                return true;
            }

            return false;
        }

        public static bool IsRangeExpression(GrapeCity.CalcEngine.Expression expr)
        {
            // Tests the RangeOperator type, which differs from the RangeReference node type tested
            // by IsRangeConstantOperatorExpression.
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.RangeOperator;
        }

        public static bool IsSourceExpression(GrapeCity.CalcEngine.Expression expr)
        {
            return expr._exprType == GrapeCity.CalcEngine.ExpressionTypes.SourceConstantOperator;
        }

        /// <summary>
        /// Matches a source operator whose right operand is a defined name. source is filled from
        /// the left operand before the name test, so it can be set even when false is returned;
        /// name ends as string.Empty, not null, when the source test passes but the name test
        /// fails.
        /// </summary>
        public static bool IsSourceNameExpression(GrapeCity.CalcEngine.Expression expr, out string name, out IReferenceSource source)
        {
            name = null;
            source = null;
            if (IsSourceExpression(expr))
            {
                var srcExpr = expr as BinaryOperatorExpression;
                var srcRef = srcExpr._leftExpr;
                if (srcRef is ReferenceSourceExpression srcSourceExpr)
                {
                    source = srcSourceExpr.ConstantValue;
                }

                var rightExpr = srcExpr._rightExpr;
                if (IsNameExpression(rightExpr, out name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// source is read only after the right operand is confirmed as a cell, yet a true result
        /// can still carry a null source when the left operand is not a ReferenceSourceExpression.
        /// </summary>
        public static bool IsSourceCellExpression(GrapeCity.CalcEngine.Expression expr, out IReferenceSource source, out GrapeCity.CalcEngine.CellReference cell)
        {
            source = null;
            cell = GrapeCity.CalcEngine.CellReference.EmptyInternal;
            if (IsSourceExpression(expr))
            {
                var srcExpr = expr as BinaryOperatorExpression;
                var rightExpr = srcExpr._rightExpr;
                if (IsCellExpression(rightExpr, out cell))
                {
                    var srcRef = srcExpr._leftExpr;
                    if (srcRef is ReferenceSourceExpression srcSourceExpr)
                    {
                        source = srcSourceExpr.ConstantValue;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the right operand's range comes back; the source side is not read.
        /// </summary>
        public static bool IsSourceRangeExpression(GrapeCity.CalcEngine.Expression expr, out RangeReference rangRef)
        {
            rangRef = RangeReference.EmptyInternal;
            if (IsSourceExpression(expr))
            {
                var srcExpr = expr as BinaryOperatorExpression;
                var rightExpr = srcExpr._rightExpr;
                if (IsRangeConstantOperatorExpression(rightExpr, out rangRef))
                {      
                    return true;
                }
            }

            return false;
        }

        public static bool IsNameExpression(GrapeCity.CalcEngine.Expression expr, out string name)
        {
            // On a miss name is string.Empty, not null.
            name = string.Empty;
            if (expr is DefinedNameExpression dExpr)
            {
                name = dExpr.GetDefinedName().Name;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Searches the tree for a call whose id is in IsExternNameFunction's set; such a call
        /// counts only with at least one argument, and its arguments are not searched further.
        /// Every other function and every non-function node searches its children in order and
        /// stops at the first hit.
        /// </summary>
        public static bool ExprHasExternName(GrapeCity.CalcEngine.Expression expression)
        {
            if (expression is FunctionExpression funExpr)
            {
                var function = funExpr.Function;
                if (IsExternNameFunction(function._functionId))
                {
                    return ((expression as FunctionExpression).ExpressionCount > 0);
                }

                for (int i = 0, o = expression.ExpressionCount; i < o ; ++i )
                {
                    if (ExprHasExternName(expression.GetExpression(i)))
                    {
                        return true;
                    }
                }
            }
            else
            {
                for (int i = 0, o = expression.ExpressionCount; i < o; ++i)
                {
                    if (ExprHasExternName(expression.GetExpression(i)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Membership test on the numeric id against fixed single values and inclusive ranges, so
        /// 204 and 211 both match while 212 and 213 do not.
        /// </summary>
        private static bool IsExternNameFunction(BuiltinFunction functionId)
        {
            int id = (int)functionId;
            return id == 57
                || id == 75
                || id == 125
                || id == 148
                || (id >= 204 && id <= 211)
                || id == 214
                || id == 215
                || id == 244
                || id == 261
                || id == 359
                || id == 368
                || id == 379
                || (id >= 384 && id <= 396)
                || (id >= 398 && id <= 412)
                || (id >= 414 && id <= 422)
                || (id >= 424 && id <= 475)
                || (id >= 494 && id <= 604)
                || (id >= 610 && id <= 623)
                || id == 654;
        }

        public static bool IsExternalReference(GrapeCity.CalcEngine.Expression expr)
        {
            // Reads bit 8192 of this node's own _exprFlags.
            return ((long)expr._exprFlags & 8192L) != 0L;
        }

        public static bool IsDirectReferenceExpression(GrapeCity.CalcEngine.Expression expr, bool includeUnionOperator)
        {
            // Delegates to the node's own IsDirectReferenceExpression with the same flag.
            return expr.IsDirectReferenceExpression(includeUnionOperator);
        }

        /// <summary>
        /// True only for references built from cells: a bare cell, a range operator whose two
        /// operands are single cells, or a source operator whose child 1 meets the same rule with
        /// acceptRange passed on. Operands of a range are tested with acceptRange false, so A1:B2
        /// gives true while a range nested inside a range gives false. All other kinds,
        /// RangeReference nodes included, give false.
        /// </summary>
        public static bool IsSingReference(GrapeCity.CalcEngine.Expression expression, bool acceptRange = true)
        {
            GrapeCity.CalcEngine.ExpressionTypes exprType = expression._exprType;
            switch (exprType)
            {
                case GrapeCity.CalcEngine.ExpressionTypes.RangeOperator:

                    if (!acceptRange)
                    {
                        return false;
                    }
                    var rangeExpr = expression as RangeOperatorExpression;
                    return IsSingReference(rangeExpr.LeftExpression, false) && IsSingReference(rangeExpr.RightExpression, false);
                case GrapeCity.CalcEngine.ExpressionTypes.SourceConstantOperator:

                    return IsSingReference(expression.GetExpression(1), acceptRange);
                case GrapeCity.CalcEngine.ExpressionTypes.CellReference:

                    return true;
                case GrapeCity.CalcEngine.ExpressionTypes.Empty:

                case GrapeCity.CalcEngine.ExpressionTypes.Bool:

                case GrapeCity.CalcEngine.ExpressionTypes.Error:

                case GrapeCity.CalcEngine.ExpressionTypes.Integer:

                case GrapeCity.CalcEngine.ExpressionTypes.String:

                case GrapeCity.CalcEngine.ExpressionTypes.Double:

                case GrapeCity.CalcEngine.ExpressionTypes.CellRelation:

                    return false;
                case GrapeCity.CalcEngine.ExpressionTypes.UnionOperator:

                case GrapeCity.CalcEngine.ExpressionTypes.IntersectOperator:

                case GrapeCity.CalcEngine.ExpressionTypes.List:

                case GrapeCity.CalcEngine.ExpressionTypes.ConstantArray:

                case GrapeCity.CalcEngine.ExpressionTypes.Array:

                case GrapeCity.CalcEngine.ExpressionTypes.ArrayRowNumber:

                case GrapeCity.CalcEngine.ExpressionTypes.ReferenceSource:

                case GrapeCity.CalcEngine.ExpressionTypes.StructuredReference:

                case GrapeCity.CalcEngine.ExpressionTypes.Table:

                    return false;
                default:

                    return false;
            }
        }

        public static void IncreaseRefCount(GrapeCity.CalcEngine.Expression expr)
        {
            // A null expression is ignored instead of being dereferenced.
            if (expr != null)
            {
                expr.IncreaseRefCount();
            }
        }

        public static string UnparseFormula(GrapeCity.CalcEngine.Expression expression, int baseRow, int baseColumn, bool isR1C1, Worksheet worksheet)
        {
            var formulaEngine = worksheet.Workbook.FormulaEngine;
            // The context supplies worksheet, base cell and notation, with !isR1C1 as the last
            // argument, so relative references unparse against baseRow and baseColumn; each
            // EnterContext is paired with one ExitContext after Unparse.
            formulaEngine.EnterContext(worksheet, baseRow, baseColumn, !isR1C1);
            string result = formulaEngine.Unparse(expression);
            formulaEngine.ExitContext();

            return result;
        }

        /// <summary>
        /// Builds SUBTOTAL(aggType, ref1, ref2, ...), one source operator per row index in rows.
        /// aggType 0 or less returns null before rows is read, so rows may then be null. For
        /// aggType 9 and rows {3,7} the call gets three arguments: the integer 9 and source-range
        /// expressions built from rows 3 and 7.
        /// </summary>
        public static GrapeCity.CalcEngine.Expression CreateAggregationExpression(Worksheet worksheet, int aggType, ArrayList rows, CellRelation position = CellRelation.Absolute)
        {
            if (aggType <= 0)
            {
                return null;
            }

            var sub = BuiltInDatas.BuiltInFunctions.GetFunction("SUBTOTAL", true);
            int num = rows.Count;
            // One slot more than the row count, because slot 0 holds the aggregation type.
            GrapeCity.CalcEngine.Expression[] exps = new GrapeCity.CalcEngine.Expression[num + 1];
            exps[0] = IntegerExpression.Create(aggType);

            for (int i = 0; i < num; ++i)
            {
                // Each element must be a boxed int; unboxing any other boxed type throws
                // InvalidCastException.
                int row = (int)rows[i];
                RangeReference rangeRef = new RangeReference(row, 0, position);
                GrapeCity.CalcEngine.Expression rightExpr = RangeReferenceExpression.Create(ref rangeRef, null);
                // The same rangeRef is given both inside the right operand and directly to the
                // operator, with a ReferenceSourceExpression for the worksheet on the left.
                SourceConstantOperatorExpression expr = new SourceConstantOperatorExpression(new ReferenceSourceExpression(worksheet), rightExpr, worksheet, rangeRef);
                exps[i + 1] = expr;
            }

            var expression = new GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression(sub, exps);
            return expression;
        }

        public static GrapeCity.CalcEngine.Expression CreateAggregationExpression(Worksheet worksheet, int aggType)
        {
            // A one-element list holding -1 is passed with CellRelation.Row instead of the default
            // Absolute.
            return CreateAggregationExpression(worksheet, aggType, new ArrayList() { -1 }, CellRelation.Row);
        }

        internal static bool IsPrintAreaRef(DefinedName definedName)
        {
            // Needs a non-null name with bit 32 of _flags set and an expression that is a source
            // operator or a structured reference; anything else gives false.
            if (definedName != null && ((int)definedName._flags & 32) != 0)
            {
                var expr = definedName._expression;
                if (expr is SourceConstantOperatorExpression ||
                    expr is StructuredReferenceExpression)
                {
                    return true;
                }
            }

            return false;
        }

        internal static object CreateEmptyPrimitiveValue()
        {
            // Returns PrimitiveValue.EMPTY typed as object.
            return PrimitiveValue.EMPTY;
        }
    }
}
