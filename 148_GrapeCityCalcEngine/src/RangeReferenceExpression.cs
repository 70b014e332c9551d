using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A range reference such as A1:B3, $A:$A or 2:4 with at least one relative part; relative parts
    /// are kept as offsets from the formula's cell. Fully absolute ranges use
    /// <see cref="RangeAbsoluteReferenceExpression"/>; <see cref="Create(ref RangeReference, Expression)"/>
    /// picks the class.
    /// </summary>
    internal class RangeReferenceExpression : ConstantExpression<RangeReference>
    {
        internal RangeReferenceExpression(ref RangeReference rangeRef, ExpressionFlags flags)
            : base(ref rangeRef, ExpressionTypes.RangeReference, flags)
        {
        }

        private RangeReferenceExpression(ref RangeReference rangeRef)
            : this(ref rangeRef, GetFlags(ref rangeRef) | ExpressionFlags.Reference)
        {
        }

        private static ExpressionFlags GetFlags(ref RangeReference rangeRef)
        {
            if (rangeRef.IsAbsolute())
                return ExpressionFlags.AbsoluteReference;
            return rangeRef.IsRelative() ? ExpressionFlags.RelativeReference : ExpressionFlags.MixedReference;
        }

        /// <summary>
        /// A node for the range; the whitespace of whitespaceExpr, when given, is kept.
        /// </summary>
        public static RangeReferenceExpression Create(ref RangeReference rangeRef, Expression whitespaceExpr = null)
        {
            RangeReferenceExpression result = rangeRef.IsAbsolute()
                ? new RangeAbsoluteReferenceExpression(ref rangeRef)
                : new RangeReferenceExpression(ref rangeRef);
            if (whitespaceExpr != null)
            {
                result._prefixWhitespace = whitespaceExpr._prefixWhitespace;
                result._suffixWhitespace = whitespaceExpr._suffixWhitespace;
            }
            return result;
        }

        public static RangeReferenceExpression Create(RangeReference rangeRef, Expression whitespaceExpr = null)
        {
            return Create(ref rangeRef, whitespaceExpr);
        }

        /// <summary>
        /// When a formula moves to a sheet that is not the one it refers to, the reference keeps
        /// naming that sheet: it is prefixed with the target sheet.
        /// </summary>
        internal static Expression CreateExternalRangeReferenceIfNeeded(ref AdjustExpressionData adjustData, Expression expression, IReferenceSource targetSource = null)
        {
            if (targetSource == null || targetSource == adjustData.CellSource || expression._exprType == ExpressionTypes.SourceOperator)
                return expression;
            Expression sourceExpr = targetSource.GetReferenceExpression(adjustData.Engine) ?? new ReferenceSourceExpression(targetSource);
            return SourceOperatorExpression.Create(adjustData.Engine, ref sourceExpr, expression);
        }

        /// <summary>
        /// Records a range (already resolved against the context cell) as a precedent of the formula
        /// being rebuilt; a single cell by its top-left corner.
        /// </summary>
        internal static void AppendPrecedent(EvaluationContext context, IReferenceSource source, ref RangeReference rangeRef)
        {
            int row = rangeRef._topLeft._row, column = rangeRef._topLeft._column;
            if (rangeRef.IsOneCell())
                context.AppendAdjustableRelativePrecedent__(source, row, column);
            else
                context.AppendAdjustableRelativePrecedent__(source, row, column, rangeRef._bottomRight._row, rangeRef._bottomRight._column);
        }

        /// <summary>
        /// Writes the range; in A1 style its relative corners are placed at the engine's context cell.
        /// </summary>
        internal static void Unparse(FormulaEngine engine, StringBuilder sb, RangeReference rangeRef)
        {
            if (!engine._isA1Reference || rangeRef.IsAbsolute())
            {
                RangeAbsoluteReferenceExpression.Unparse(engine, sb, rangeRef);
                return;
            }
            CellReferenceExpression.Unparse(engine, sb, rangeRef._topLeft);
            sb.Append(':');
            CellReferenceExpression.Unparse(engine, sb, rangeRef._bottomRight);
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            return Create(ref ConstantValue, this);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            SetReference(context, null, ConstantValue, result);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            RangeReference rangeRef = ConstantValue;
            if (SetAdjustableReference(context, null, ref rangeRef, result))
                AppendPrecedent(context, context._contextRefSource, ref rangeRef);
        }

        internal override int GetReferenceCount() => 1;

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (_prefixWhitespace != null)
                sb.Append(_prefixWhitespace);
            Unparse(engine, sb, ConstantValue);
            if (_suffixWhitespace != null)
                sb.Append(_suffixWhitespace);
        }

        public override bool Equals(Expression other)
        {
            if (ReferenceEquals(this, other))
                return true;
            return _exprType == other._exprType && GetType() == other.GetType()
                && ConstantValue.Equals(((RangeReferenceExpression)other).ConstantValue)
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash((int)ExpressionTypes.RangeReference, ConstantValue.GetHashCode());
        }
    }
}
