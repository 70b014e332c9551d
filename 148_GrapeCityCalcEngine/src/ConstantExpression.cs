/*
 * Represents fixed operands in a formula tree as leaf nodes whose value never changes.
 * ConstantExpression<T> stores the value and has no child expressions. It returns the node itself
 * from cloning and from every row, column, move, swap and defined-name adjustment, so a clone is
 * the same object as the original. ObjectExpression wraps an arbitrary object and writes it, with
 * its direct flag, into the result Value on both normal and rebuild evaluation.
 */
using System;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    internal sealed class ObjectExpression : ConstantExpression<object>
    {
        /// <summary>
        /// Holds the same object passed to the base constructor; evaluation reads this field rather
        /// than ConstantValue.
        /// </summary>
        object _value;
        /// <summary>
        /// Forwarded unchanged to Value.SetValue on each evaluation; it defaults to false.
        /// </summary>
        bool _direct;

        public ObjectExpression(object value, bool direct = false)
            : base(value, ExpressionTypes.Constant, ExpressionFlags.None)
        {
            _value = value;
            _direct = direct;
        }

        /// <summary>
        /// Ignores the context and allowSpilling and writes the stored object into result on every
        /// call.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling = true)
        {
            result.SetValue(_value, _direct);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            result.SetValue(_value, _direct);
        }
    }

    internal abstract class ConstantExpression<T> : Expression
    {
        internal T ConstantValue;

        /// <summary>
        /// ExpressionFlags.Constant is OR-ed onto whatever flags the caller passes, so every
        /// constant node is marked constant whatever the argument.
        /// </summary>
        internal ConstantExpression(T value, ExpressionTypes exprType, ExpressionFlags flags) : base(exprType, flags | ExpressionFlags.Constant)
        {
            ConstantValue = value;
        }

        /// <summary>
        /// Behaves like the by-value constructor: the argument is taken by reference and its value
        /// is copied into ConstantValue.
        /// </summary>
        internal ConstantExpression(ref T value, ExpressionTypes exprType, ExpressionFlags flags) : base(exprType, flags | ExpressionFlags.Constant)
        {
            ConstantValue = value;
        }

        /// <summary>
        /// A constant is a leaf: SetExpression ignores writes and GetExpression returns null for
        /// any index.
        /// </summary>
        protected internal sealed override int ExpressionCount => 0;

        protected internal sealed override void SetExpression(int i, Expression expression) { }

        protected internal sealed override Expression GetExpression(int index)
        {
            return null;
        }

        /// <summary>
        /// Mixes the expression type with the value's own hash, so equal constants of one node type
        /// hash alike; whitespace is left out of the hash even though Equals compares it.
        /// </summary>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash((int)_exprType, ConstantValue.GetHashCode());
        }

        /// <summary>
        /// True only when other is a ConstantExpression of the same T with an equal value and
        /// ordinally identical leading and trailing whitespace; for any other node type the cast
        /// yields null and the result is false.
        /// </summary>
        public override bool Equals(Expression other)
        {
            var obj = other as ConstantExpression<T>;
            return (obj != null) && (obj.ConstantValue.Equals(ConstantValue) && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal));
        }

        protected internal override bool IsImplicitIntersectionOperatorAdded()
        {
            return false;
        }

        internal sealed override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
        {
            return this;
        }

        protected internal sealed override Expression Clone(FormulaEngine engine)
        {
            return this;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            return this;
        }

        /// <summary>
        /// A constant holds no cell or range position, so inserting or removing rows and columns,
        /// translating, moving and swapping all leave it unchanged.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal override Expression Translate(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal override Expression Swap(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            return this;
        }

        internal sealed override Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
        {
            return this;
        }

        /// <summary>
        /// The only adjustment here that looks at adjustData: when the node carries the
        /// ExternalReference flag, an external book has just been opened, and the constant is a
        /// worksheet of that workbook, it sets NeedAddToUntouchCalNode. The node is still returned
        /// unchanged.
        /// </summary>
        internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
        {
            if((_exprFlags & ExpressionFlags.ExternalReference) != 0 &&
                adjustData.StructuredObjectAction == StructuredObjectAction.ExternalBookOpened)
            {
                var worksheet = ConstantValue as ICalcWorksheet;
                if(worksheet != null && worksheet.Workbook == adjustData.ChangingSourceWorkbook)
                {
                    adjustData.NeedAddToUntouchCalNode = true;
                }
            }

            return this;
        }

        /// <summary>
        /// Unlike Clone and CloneDeeply, this does not return the node itself but the result of
        /// Duplicate().
        /// </summary>
        internal override Expression CreateNewIndentExpression(FormulaEngine engine)
        {
            return Duplicate();
        }
    }
}
