/*
 * Builds and evaluates formula nodes for the "+" operator. Create looks at both operands. Two
 * numeric literals are folded into a constant node, or into an error node if the sum overflows. A
 * single numeric literal produces a node that stores that number and evaluates only the other
 * operand. Otherwise the general node is used. The general EvaluateAsMultiCells adds date and
 * time-span values itself, first reading arrays and references down to one value. Every other pair
 * of operands goes to EvaluationContext.Add. Clone keeps the node's class, while CloneDeeply and
 * CreateWhenAdjusting pass the operands through Create again.
 */
namespace GrapeCity.CalcEngine
{
    using System;
    using System.Text;

    /// <exclude/>
    internal class AddOperatorExpression : BinaryOperatorExpression
    {
        internal AddOperatorExpression(Expression leftExpr, Expression rightExpr)
        : base(leftExpr, rightExpr, ExpressionTypes.Add, ExpressionFlags.Spillable | ExpressionFlags.Number)
        {
        }

        /// <summary>
        /// Arithmetic Operator "+"
        /// </summary>
        protected internal sealed override string Symbol => "+";

        /// <exclude/>
        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(13, this._leftExpr.GetHashCode(), this._rightExpr.GetHashCode());
        }

        /// <exclude/>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            Expression result = new AddOperatorExpression(this._leftExpr, this._rightExpr);
            result._prefixWhitespace = this._prefixWhitespace;
            result._suffixWhitespace = this._suffixWhitespace;
            return result;
        }

        /// <summary>
        /// Deep copy: clones both operands and sends them through Create, so the copy may come back
        /// as a folded constant, error or one-literal subclass.
        /// </summary>
        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            // Create moves the cloned operands' outer whitespace onto the new node; the two lines
            // after it replace that with this node's own whitespace.
            Expression result = Create(this._leftExpr.CloneDeeply(engine), this._rightExpr.CloneDeeply(engine));
            result._prefixWhitespace = this._prefixWhitespace;
            result._suffixWhitespace = this._suffixWhitespace;
            return result;
        }

        /// <summary>
        /// Rebuilds the node from operands that have been adjusted, choosing the subclass again
        /// through Create while keeping this node's whitespace.
        /// </summary>
        internal override Expression CreateWhenAdjusting(Expression left, Expression right, ref AdjustExpressionData adjustData)
        {
            Expression result = Create(left, right);
            result._prefixWhitespace = this._prefixWhitespace;
            result._suffixWhitespace = this._suffixWhitespace;
            return result;
        }

        /// <summary>
        /// Picks the node class from the operands. Only Double and Integer literal expressions
        /// count as constants; for any other operand the number is set to positive infinity, which
        /// marks "not a constant". A literal whose value is itself positive infinity is therefore
        /// handled as a non-constant.
        /// </summary>
        public static AddOperatorExpression Create(Expression leftExpr, Expression rightExpr)
        {
            double x = leftExpr._exprType == ExpressionTypes.Double
                    ? ((DoubleExpression)leftExpr).ConstantValue
                    : leftExpr._exprType == ExpressionTypes.Integer ? ((IntegerExpression)leftExpr).ConstantValue : double.PositiveInfinity;

            double y = rightExpr._exprType == ExpressionTypes.Double
                    ? ((DoubleExpression)rightExpr).ConstantValue
                    : rightExpr._exprType == ExpressionTypes.Integer ? ((IntegerExpression)rightExpr).ConstantValue : double.PositiveInfinity;

            AddOperatorExpression result;
            // Example: "2+3" gives x=2 and y=3 and builds a constant node holding 5. "A1+3" builds
            // a right-constant node holding 3, and "2+A1" builds a left-constant node holding 2.
            if (x != double.PositiveInfinity)
            {
                if (y != double.PositiveInfinity)
                {
                    x += y;
                    // A finite sum can still overflow, as in 1E308+1E308, which gives infinity.
                    // That case becomes a node evaluating to the Number error instead of a stored
                    // infinite value.
                    if (double.IsInfinity(x))
                        result = new AddErrorOperatorExpression(leftExpr, rightExpr, CalcError.Number);
                    else
                        result = new AddConstantOperatorExpression(leftExpr, rightExpr, x);
                }
                else
                {
                    result = new AddLeftConstantOperatorExpression(leftExpr, rightExpr, x);
                }
            }
            else
            {
                if (y != double.PositiveInfinity)
                {
                    result = new AddRightConstantOperatorExpression(leftExpr, rightExpr, y);
                }
                else
                    result = new AddOperatorExpression(leftExpr, rightExpr);
            }

            // The left operand's leading whitespace and the right operand's trailing whitespace
            // are moved onto the new node. They are cleared on the operands so Unparse writes them
            // once, around the whole sum.
            result._prefixWhitespace = leftExpr._prefixWhitespace;
            result._suffixWhitespace = rightExpr._suffixWhitespace;
            leftExpr._prefixWhitespace = rightExpr._suffixWhitespace = null;

            return result;
        }

        /// <summary>
        /// Each loop turns an array, reference or adjustable-reference operand into a value with
        /// ReadValueFromNonPrimitive, then switches again on that new value. Only date plus time
        /// span, time span plus date and time span plus time span are added here. Any other pair,
        /// including two dates, goes to context.Add, which writes into result.
        /// </summary>
        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            while (true)
            {
                switch (operand1._valueType)
                {
                    case ValueType.DateTime:
                        // operand1 is a date here, so only operand2 can still need reading; the
                        // inner loop switches again on operand2 alone.
                        while (true)
                        {
                            switch (operand2._valueType)
                            {
                                case ValueType.TimeSpan:
                                    // Date plus time span gives a date.
                                    result.SetValue(operand1._date + operand2._timeSpan);
                                    return;

                                case ValueType.ValuesArray:
                                case ValueType.Reference:
                                case ValueType.AdjustableReference:
                                    operand2.ReadValueFromNonPrimitive(context, true);
                                    break;

                                default:
                                    context.Add(operand1, operand2, ref result);
                                    return;
                            }
                        }

                    case ValueType.TimeSpan:
                        while (true)
                        {
                            switch (operand2._valueType)
                            {
                                case ValueType.DateTime:
                                    // Addition commutes, so time span plus date is computed as
                                    // date plus time span and also gives a date.
                                    result.SetValue(operand2._date + operand1._timeSpan);
                                    return;

                                case ValueType.TimeSpan:
                                    // Time span plus time span gives a time span.
                                    result.SetValue(operand1._timeSpan + operand2._timeSpan);
                                    return;

                                case ValueType.ValuesArray:
                                case ValueType.Reference:
                                case ValueType.AdjustableReference:
                                    operand2.ReadValueFromNonPrimitive(context, true);
                                    break;

                                default:
                                    context.Add(operand1, operand2, ref result);
                                    return;
                            }
                        }

                    case ValueType.ValuesArray:
                    case ValueType.Reference:
                    case ValueType.AdjustableReference:
                        // Once operand1 has been read, break leaves the switch and the outer loop
                        // tests the value read.
                        operand1.ReadValueFromNonPrimitive(context, true);
                        break;

                    default:
                        context.Add(operand1, operand2, ref result);
                        return;
                }
            }
        }

        /// <exclude/>
        protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            string space = this._prefixWhitespace;
            if (space != null)
                sb.Append(space);

            this._leftExpr.Unparse(engine, sb);
            sb.Append('+');
            this._rightExpr.Unparse(engine, sb);

            space = this._suffixWhitespace;
            if (space != null)
                sb.Append(space);
        }

        /// <summary>
        /// Subtraction and addition share one auto-formatting helper, so both report a result
        /// format from the same two operands.
        /// </summary>
        internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            return SubtractOperatorExpression.GetAutoFormatting4SubtractAdd(this._leftExpr, this._rightExpr
                , worksheet, row, column, out isFromCell);
        }

        internal override ExpressionFlags ReturnedType()
        {
            return this.ReturnArrayOrOtherType();
        }

        internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
        {
            return this.AddImplicitIntersectionToThis(engine);
        }

        internal override Expression AddImplicitIntersectionOperator()
        {
            return this.AddImplicitIntersectionToChildren();
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return this.BinaryShouldWrapBySingleFunction(expressionIndex);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return this.BinaryIsAppliedImplicitIntersection(expressionIndex);
        }

        internal override bool BreakNewLineAutoIndent => false;

        /// <summary>
        /// Node for "literal + expression", built by Create. _value holds the left literal's
        /// number, so only the right operand is evaluated at run time.
        /// </summary>
        internal sealed class AddLeftConstantOperatorExpression : AddOperatorExpression
        {
            private double _value;

            public AddLeftConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
            : base(leftExpr, rightExpr)
            {
                this._value = value;
            }

            /// <summary>
            /// operand1 holds only the stored literal, so it is ignored. The result is that number
            /// plus operand2 read as a number, and it is no longer limited to date and time-span
            /// handling.
            /// </summary>
            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                result.SetValue(context, this._value + operand2.GetNumber(context, true));
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression result = new AddLeftConstantOperatorExpression(this._leftExpr, this._rightExpr, this._value);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression result = new AddLeftConstantOperatorExpression(this._leftExpr.CloneDeeply(engine), this._rightExpr.CloneDeeply(engine), this._value);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                this.EvaluateCoreInternal(context, result, false);
            }

            /// <summary>
            /// Evaluates the right operand into the second of two stack slots it reserves, then
            /// puts the stored literal into the first slot. The caller's pending error is saved and
            /// cleared, so only errors from the right operand count here; it is put back before the
            /// sum is computed. When the right operand fails and the context's FullStack is set, no
            /// result is written and that error is left in the context.
            /// </summary>
            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                CalcError calcError = context._calcError;
                // Special handling applies only while an array formula is being calculated and the
                // right operand is flagged as returning an array.
                bool isArrayOperand = context.IsCalculatingArrayFormula && (this._rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                bool necessarySingleCell = isArrayOperand && context.RequestSingleCellEvaluating();

                context._calcError = CalcError.None;

                // Reserves two stack slots: index holds the left operand and index + 1 the right
                // one. They are released at the end on every path.
                int index = context.AllocValue(2);

                Value operandValue2 = context.GetValue(index + 1);
                if (rebuild)
                    this._rightExpr.EvaluateRebuild(context, operandValue2);
                else
                    this._rightExpr.EvaluateCore(context, operandValue2, true);

                if (context._calcError == CalcError.None || !context.FullStack)
                {
                    // If evaluation is going on despite an error, the error becomes the right
                    // operand's value, so the addition passes it on.
                    if (context._calcError != CalcError.None)
                        operandValue2.SetValue(context._calcError);

                    context._calcError = calcError;

                    Value operandValue1 = context.GetValue(index);
                    operandValue1.SetValue(this._value);

                    // Position 1 means the right operand. When it needs cell-by-cell evaluation,
                    // the inherited single-cell path uses the two filled slots instead of adding
                    // them at once.
                    if (IsRequiredSingleCell(context, this._rightExpr, 1, index))
                    {
                        this.EvaluateAsSingleCells(context, index, result);
                    }
                    else
                    {
                        // While rebuilding, a right operand that is a direct reference is recorded
                        // as a precedent, so later changes to those cells recompute this formula.
                        if (rebuild && operandValue2.IsDirectReferenceType())
                            this.AppendPrecedent(context, 1, index, operandValue2, context.PrecedentNodeLength);

                        CellValue calcResult = new CellValue();
                        this.EvaluateAsMultiCells(context, operandValue1, operandValue2, ref calcResult);
                        result.SetValue(ref calcResult);
                    }
                }

                context.DeallocValue(2);

                // Writes the value that RequestSingleCellEvaluating returned back into the
                // context's single-cell flag, ending the request made for an array operand.
                if (isArrayOperand)
                    context._isCalculatingSingleCellFormula = necessarySingleCell;
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                this.EvaluateCoreInternal(context, result, true);
            }
        }

        /// <summary>
        /// Node for "expression + literal", the mirror of the left-constant node. _value holds the
        /// right literal, and only the left operand is evaluated.
        /// </summary>
        internal sealed class AddRightConstantOperatorExpression : AddOperatorExpression
        {
            private double _value;

            public AddRightConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
            : base(leftExpr, rightExpr)
            {
                this._value = value;
            }

            /// <summary>
            /// operand2 holds only the stored literal. The result is that number plus operand1 read
            /// as a number.
            /// </summary>
            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                result.SetValue(context, this._value + operand1.GetNumber(context, true));
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression result = new AddRightConstantOperatorExpression(this._leftExpr, this._rightExpr, this._value);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression result = new AddRightConstantOperatorExpression(this._leftExpr.CloneDeeply(engine), this._rightExpr.CloneDeeply(engine), this._value);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                this.EvaluateCoreInternal(context, result, false);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                this.EvaluateCoreInternal(context, result, true);
            }

            /// <summary>
            /// Same steps as the left-constant version with the sides swapped. The left operand is
            /// evaluated into slot index, the stored literal goes into index + 1, and operand
            /// position 0 is used for the single-cell test and for precedent tracking.
            /// </summary>
            private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
            {
                CalcError calcError = context._calcError;
                bool isArrayOperand = context.IsCalculatingArrayFormula && (this._leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
                bool necessarySingleCell = isArrayOperand && context.RequestSingleCellEvaluating();

                context._calcError = CalcError.None;

                int index = context.AllocValue(2);

                Value operandValue1 = context.GetValue(index);
                if (rebuild)
                    this._leftExpr.EvaluateRebuild(context, operandValue1);
                else
                    this._leftExpr.EvaluateCore(context, operandValue1, true);

                if (context._calcError == CalcError.None || !context.FullStack)
                {
                    if (context._calcError != CalcError.None)
                        operandValue1.SetValue(context._calcError);

                    context._calcError = calcError;

                    Value operandValue2 = context.GetValue(index + 1);
                    operandValue2.SetValue(this._value);

                    if (IsRequiredSingleCell(context, this._leftExpr, 0, index))
                    {
                        this.EvaluateAsSingleCells(context, index, result);
                    }
                    else
                    {
                        if (rebuild && operandValue1.IsDirectReferenceType())
                            this.AppendPrecedent(context, 0, index, operandValue1, context.PrecedentNodeLength);

                        CellValue calcResult = new CellValue();
                        this.EvaluateAsMultiCells(context, operandValue1, operandValue2, ref calcResult);
                        result.SetValue(ref calcResult);
                    }
                }

                context.DeallocValue(2);

                if (isArrayOperand)
                    context._isCalculatingSingleCellFormula = necessarySingleCell;
            }
        }

        /// <summary>
        /// Node for two numeric literals whose sum is finite. It holds the sum, is flagged
        /// Constant, and evaluates to that number in every context.
        /// </summary>
        internal sealed class AddConstantOperatorExpression : AddOperatorExpression
        {
            private double _value;

            public AddConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
            : base(leftExpr, rightExpr)
            {
                this._value = value;
                this.AddFlags(ExpressionFlags.Constant);
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                result.SetValue(this._value);
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                result.SetValue(this._value);
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression result = new AddConstantOperatorExpression(this._leftExpr, this._rightExpr, this._value);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                Expression result = new AddConstantOperatorExpression(this._leftExpr.CloneDeeply(engine), this._rightExpr.CloneDeeply(engine), this._value);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }

            /// <summary>
            /// Create builds this node only from two numeric literals, which hold no reference, so
            /// reference adjustments leave it unchanged.
            /// </summary>
            internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
            {
                return this;
            }

            internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
            {
                return this;
            }
        }

        /// <summary>
        /// Node for two numeric literals whose sum overflowed. It holds the error that Create
        /// passed in, which is CalcError.Number, and is flagged Constant.
        /// </summary>
        internal sealed class AddErrorOperatorExpression : AddOperatorExpression
        {
            private CalcError _error;

            public AddErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error)
            : base(leftExpr, rightExpr)
            {
                this._error = error;
                this.AddFlags(ExpressionFlags.Constant);
            }

            /// <summary>
            /// In an array formula, any operand whose value type comes at or after ValuesArray in
            /// the enum is read first, and then the stored error is raised. Neither operand's value
            /// changes the outcome.
            /// </summary>
            internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
            {
                if (context.IsCalculatingArrayFormula)
                {
                    if (operand1._valueType >= ValueType.ValuesArray)
                        operand1.ReadValueFromNonPrimitive(context, true);

                    if (operand2._valueType >= ValueType.ValuesArray)
                        operand2.ReadValueFromNonPrimitive(context, true);
                }

                context.Error = this._error;
            }

            /// <summary>
            /// Outside single-cell and array-formula evaluation, the error is raised directly
            /// without evaluating either operand. Otherwise the inherited binary evaluation runs,
            /// which still walks the operands per cell.
            /// </summary>
            internal sealed override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
                {
                    base.EvaluateCore(context, result, allowSpilling);
                }
                else
                {
                    context.Error = this._error;
                }
            }

            internal override void EvaluateRebuild(EvaluationContext context, Value result)
            {
                if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
                {
                    base.EvaluateRebuild(context, result);
                }
                else
                {
                    // Even though the result is the fixed error, both operands are walked for
                    // precedents, so the formula's dependencies are still recorded when it is
                    // rebuilt.
                    context.Error = this._error;
                    this._leftExpr.EvaluatePrecedents(context, result);
                    this._rightExpr.EvaluatePrecedents(context, result);
                }
            }

            protected internal override Expression Clone(FormulaEngine engine)
            {
                Expression result = new AddErrorOperatorExpression(this._leftExpr, this._rightExpr, this._error);
                result._prefixWhitespace = this._prefixWhitespace;
                result._suffixWhitespace = this._suffixWhitespace;
                return result;
            }

            /// <summary>
            /// Only removing a worksheet goes through the inherited adjustment; any other change to
            /// reference positions keeps this node as it is.
            /// </summary>
            internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
            {
                if (adjustData.Type == AdjustType.RemoveWorksheet)
                    return base.OnReferenceSourcePositionChanged(ref adjustData);
                else
                    return this;
            }
        }
    }
}
