/*
 * Implements the postfix '#' spilled-range operator. Its operand must evaluate to a reference to
 * one cell on a worksheet, and the worksheet replaces that value with the spilled array range
 * anchored at the cell. The standard and rebuild evaluation paths both run through
 * EvaluateCoreInternal, and the rebuild path also records anchor and spill precedents. Create
 * places the operator on the right side of a range operator, and Unparse writes it as a trailing
 * '#' or, when exporting, as _xlfn.ANCHORARRAY(...).
 */
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Represents a postfix operatorInfo that takes a range/cell reference expression as
    /// its operand.
    /// </summary>
    internal sealed class SpilledAnchorOperatorExpression : UnaryOperatorExpression
    {
        public SpilledAnchorOperatorExpression(Expression expr)
            : base(expr, ExpressionTypes.SpilledAnchor, ExpressionFlags.Spillable | ExpressionFlags.Number | ExpressionFlags.Text | ExpressionFlags.Variant)
        {
            // AutoFormatting is removed, which matches GetAutoFormatting returning no format for
            // this node.
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        protected internal override string Symbol
        {
            get { return "#"; }
        }

        public override int GetHashCode()
        {
            // Seed 26 separates this node type from others that are built over the same operand
            // hash.
            return MathOptimizer.ComputeHash(26,
                _expr.GetCachableHashCode());
        }

        protected internal override Expression Clone(FormulaEngine engine)
        {
            var result = new SpilledAnchorOperatorExpression(_expr);
            result._prefixWhitespace = _prefixWhitespace;
            result._suffixWhitespace = _suffixWhitespace;
            return result;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var result = new SpilledAnchorOperatorExpression(_expr.CloneDeeply(engine));
            result._prefixWhitespace = _prefixWhitespace;
            result._suffixWhitespace = _suffixWhitespace;
            return result;
        }

        internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
        {
            return this;
        }

        /// <summary>
        /// Wraps this node in an implicit-intersection node, whereas
        /// AddImplicitIntersectionOperatorIfNeeded leaves the node as it is.
        /// </summary>
        internal override Expression AddImplicitIntersectionOperator()
        {
            return new ImplicitIntersectionOperatorExpression(this);
        }

        /// <summary>
        /// Steps through sheet-qualifying source operators to reach the inner operand. A 3D
        /// sheet-span left side stops the walk with false, and range, intersect, array-formula or
        /// nested anchor operands give true.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            var expr = _expr;
            while (true)
            {
                switch (expr._exprType)
                {
                    case ExpressionTypes.RangeOperator:
                    case ExpressionTypes.IntersectOperator:
                    case ExpressionTypes.ArrayFormula:
                    case ExpressionTypes.SpilledAnchor:
                        return true;
                    case ExpressionTypes.SourceOperator:
                        var sourceOperator = (BinaryOperatorExpression)expr;
                        if (sourceOperator._leftExpr._exprType == ExpressionTypes.Reference3DOperator)
                            return false;
                        expr = sourceOperator._rightExpr;
                        break;
                    default:
                        return IsAppliedImplicitIntersection(expr);
                }
            }
        }

        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return false;
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// In rebuild mode, the precedent count is recorded before the operand is evaluated, so the
        /// precedents that evaluation adds can later be marked AnchorCell. The standard path always
        /// evaluates its operand with spilling allowed.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            int initialIndex;
            if (rebuild)
            {
                initialIndex = context.PrecedentNodeLength;
                _expr.EvaluateRebuild(context, result);
            }
            else
            {
                initialIndex = 0;
                _expr.EvaluateCore(context, result, true);
            }

            if (context._calcError == CalcError.None)
            {
                switch (result._valueType)
                {
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // Only a single-cell reference can act as an anchor; every other value
                        // type or shape falls through to the #REF! error below.
                        if (context._calcError == CalcError.None && result.IsReferredOneCell())
                        {
                            // The result's own source is used when it has one; otherwise the
                            // context sheet is used. Either way it must be a worksheet for the
                            // spill lookup.
                            var worksheet = (result._refSource ?? context._contextRefSource) as ICalcWorksheet;
                            if (worksheet != null)
                            {
                                if (rebuild && initialIndex != context.PrecedentNodeLength)
                                    context.MarkPrecedents(initialIndex, PrecedentFlags.AnchorCell);

                                var row = result._row;
                                var column = result._column;
                                // The row and column are read before this call, because the call
                                // overwrites result with the spilled range.
                                worksheet.GetSpilledArrayReference(context, row, column, result);
                                if (rebuild)
                                {
                                    if (context.RequireTrackingSpilledValues)
                                    {
                                        // When spilled values are tracked and the lookup still
                                        // gave a plain Reference, the whole spilled area is
                                        // appended as a relative precedent flagged SpilledArray.
                                        if (result._valueType == ValueType.Reference)
                                            context.AppendPrecedent(result.ReferenceSource, result._row, result._column, result._row2, result._column2,
                                                PrecedentFlags.RelativeReference | PrecedentFlags.SpilledArray);
                                    }
                                }

                                return;
                            }
                        }

                        break;
                    default:
                        break;
                }

                context.Error = CalcError.Reference;
            }
        }

        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand, ref CellValue result)
        {
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            var prefixWhitespace = _prefixWhitespace;
            if (prefixWhitespace != null)
                sb.Append(prefixWhitespace);
            if (engine.IsExporting)
            {
                sb.Append("_xlfn.ANCHORARRAY(");
                _expr.Unparse(engine, sb);
                sb.Append(')');
            }
            else
            {
                _expr.Unparse(engine, sb);
                sb.Append('#');
            }

            var suffixWhitespace = _suffixWhitespace;
            if (suffixWhitespace != null)
                sb.Append(suffixWhitespace);
        }

        /// <summary>
        /// When the operand is a range operator, the '#' is attached to the range's right operand
        /// in place, and that same range is returned. In any other case a new node wraps the
        /// operand and takes over its leading whitespace, so the whitespace is written only once.
        /// </summary>
        internal static Expression Create(Expression expr)
        {
            switch (expr._exprType)
            {
                case ExpressionTypes.RangeOperator:
                    var rangeRef = (RangeOperatorExpression)expr;
                    rangeRef._rightExpr = new SpilledAnchorOperatorExpression(rangeRef._rightExpr);
                    return expr;
                default:
                    var result = new SpilledAnchorOperatorExpression(expr);
                    result._prefixWhitespace = expr._prefixWhitespace;
                    expr._prefixWhitespace = null;
                    return result;
            }
        }

        internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 0;
        }
    }
}
